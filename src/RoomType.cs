/*
 * Eight room kinds, implicitly numbered 0 to 7 in declaration order.
 */
using UnityEngine;
public enum RoomType
{
	Floor,
	Lift,
	None,
	PlaceForLift,
	/// <summary>
	/// Combined kinds are separate values, not bit flags: Floor (0) | PlaceForLift (3) gives 3, not
	/// FloorAndPlaceForLift (4).
	/// </summary>
	FloorAndPlaceForLift,
	LiftNotStop,
    LiftAndFloor,
    Empty
}
