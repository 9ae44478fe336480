/*
 * Keeps the room's floor, wall, window and background ids twice: a working set that edits change,
 * and a baseline set. The constructor copies the loaded room data into both. SetInteriorInfo
 * changes only the working set. Save commits it to the baseline, and Revert copies the baseline
 * back over it.
 */
using UnityEngine;
using Amazing;

namespace Allavo.View.Room.Object
{
	[System.Serializable]
	internal class EntryInteriorInfo
	{
		public int BaseFloorRoomItemId{ get; private set; }
		public int BaseWallRoomItemId{ get; private set; }
		public int BaseWindowRoomItemId{ get; private set; }
		public int BaseBgId{ get; private set; }

		public int FloorRoomItemId{ get; private set; }
		public int WallRoomItemId{ get; private set; }
		public int WindowRoomItemId{ get; private set; }
		public int BgId{ get; private set; }

		/// <summary>
		/// Save runs right after the working set is filled, so a new instance starts with the
		/// baseline equal to the loaded data.
		/// </summary>
		public EntryInteriorInfo(Allavo.Domain.Room.RoomLoadData roomLoadData)
		{
			SetInteriorInfo(roomLoadData.FloorRoomItemId,roomLoadData.WallRoomItemId,roomLoadData.WindowRoomItemId,roomLoadData.BgId);
			Save();
		}

		/// <summary>
		/// Writes the working set only; the change is undone by Revert until Save commits it.
		/// </summary>
		public void SetInteriorInfo(int floorRoomItemId, int wallRoomItemId, int windowRoomItemId, int bgId)
		{
			FloorRoomItemId = floorRoomItemId;
			WallRoomItemId = wallRoomItemId;
			WindowRoomItemId = windowRoomItemId;
			BgId = bgId;
		}

		public void Save()
		{
			BaseFloorRoomItemId = FloorRoomItemId;
			BaseWallRoomItemId = WallRoomItemId;
			BaseWindowRoomItemId = WindowRoomItemId;
			BaseBgId = BgId;
		}

		public void Revert()
		{
			FloorRoomItemId = BaseFloorRoomItemId;
			WallRoomItemId = BaseWallRoomItemId;
			WindowRoomItemId = BaseWindowRoomItemId;
			BgId = BaseBgId;
		}
	}
}
