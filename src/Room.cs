/*
 * Serializable room template: RoomCells is a nested array of FloorCell arrays, and each cell holds
 * a RoomType plus optional Root, Trap, Star and LiftBack transforms.
 */
using System;
using UnityEngine;

/// <summary>
/// Template script attachet to room presets.
/// </summary>
[Serializable]
public class Room : MonoBehaviour
{
	public SerealizedCells[] RoomCells;

	[Serializable]
	public class Cell
	{
		public RoomType TypeCell;

		public Transform Root = null;
		public Transform Trap = null;
		public Transform Star = null;
		public Transform LiftBack = null;
	}

	[Serializable]
	public class SerealizedCells
	{
		public Cell[] FloorCell;
	}
}
