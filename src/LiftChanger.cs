/*
 * Moves lifts within one room's cell grid when switched on. For each lift, the target cell from
 * LiftsCoords becomes a Lift cell with that lift as its Root, and the cell on the lift's current
 * floor becomes PlaceForLift. iTween then slides the lift to the target floor's height over one
 * second. The room is the detective's when IsLeftRoom and the girl's otherwise, and it is looked
 * up on first use. Off and PermoDeath do nothing, and IsOnNow always reports true.
 */
using UnityEngine;
using System.Collections.Generic;

public class LiftChanger : MonoBehaviour,ISwitch{
	public List<Transform> LiftsToMove;
	/// <summary>
	/// Target cell for each lift, x as column and y as floor row, parallel to LiftsToMove.
	/// </summary>
	public List<Vector2> LiftsCoords;
	public bool IsLeftRoom;

	private Room curRoom;

	public Room CurrentRoom{
		get{
			if (curRoom == null){
				curRoom = IsLeftRoom ? GameManager.Instance.Detective.MyRoom : GameManager.Instance.Girl.MyRoom;
			}
			return curRoom;
		}
		set{
			curRoom = value;
		}
	}
	private float roomH = 1.65f;

	/// <summary>
	/// Возвращает статус лифтов (вкл/выкл)
	/// </summary>
	public bool IsOnNow(){
		return true;
	}
	
	public void On(){
		if (LiftsToMove != null && LiftsToMove.Count > 0 && LiftsToMove[0] != null){
			for (int k = 0; k < LiftsToMove.Count; k++){
				int xCoord = (int)LiftsCoords[k].x;
				int yCoord = (int)LiftsCoords[k].y;
				int currentFloor = CalculateFloor(LiftsToMove[k].position.y);

				// Skips a lift whose target cell already holds a lift, or that is already on the
				// target floor.
				if (CurrentRoom.RoomCells[yCoord].FloorCell[xCoord].TypeCell == RoomType.Lift || currentFloor == yCoord) continue;
				// curRoom has already been filled by the CurrentRoom getter in the check above.
				curRoom.RoomCells[yCoord].FloorCell[xCoord].TypeCell = RoomType.Lift;
				curRoom.RoomCells[yCoord].FloorCell[xCoord].Root = LiftsToMove[k];
				curRoom.RoomCells[currentFloor].FloorCell[xCoord].TypeCell = RoomType.PlaceForLift;

				// For floor 2 and a lift scale y of 0.5: 3.33 - 3.3 - 0.825 + 0.25 + 0.0045 =
				// -0.5405.
				float y = 3.33f - yCoord * roomH - roomH/2 + LiftsToMove[k].localScale.y/2 + 0.0045f;
				iTween.MoveTo(LiftsToMove[k].gameObject, iTween.Hash("y", y, "islocal", false, "time", 1));
				
			}
		}
	}
	
	public void Off(){
		
	}

    public void PermoDeath()
    {

    }

	private int CalculateFloor(float y){
		float floorY = 4.155f;
		for (int i = 0; i < 5; i++){
			// Bands are 1.65 high, counting down from 4.155, with the upper edge excluded. For
			// example, y = 2.0 misses [2.505, 4.155) and falls in [0.855, 2.505), giving floor 1.
			// Below the fifth band the result is -1.
			if (floorY > y && y >= (floorY - roomH)){
				return i;
			}
			floorY -= roomH;
		}

		return -1;
	}
	
}
