/*
 * Holds one room's server data plus the placements added to it at load or update time. RoomLoad
 * adds placements through AddRoomPlaceResponse and clears them through DeleteRoomPlace.
 * DeleteRoomPlace passes each item id back, which RoomLoad uses to keep the shared use counts in
 * step.
 */
using UnityEngine;

using Allavo;
using Allavo.Domain;
using Allavo.Infrastructure;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Room;

using System.Collections.Generic;

namespace Allavo.Domain.Room
{
	public class RoomLoadData
	{
		private RoomResponse _response;
		private List<RoomLoadPlaceData> _roomPlaceList;

		public RoomLoadData(RoomResponse response)
		{
			_response = response;
			// Starts empty; placements are added only after construction.
			_roomPlaceList = new List<RoomLoadPlaceData>();
		}

		// userId
		public int UserId {
			get {
				return _response.userId;
			}
		}

		// roomId
		public int RoomId {
			get {
				return _response.roomId;
			}
		}

		// charaId
		public int CharaId {
			get {
				return _response.charaId;
			}
		}

		// roomName
		public string RoomName {
			get {
				return _response.roomName;
			}
		}

		// 床 roomItemId
		public int FloorRoomItemId {
			get {
				return _response.floorRoomItemId;
			}
		}

		// 壁 roomItemId
		public int WallRoomItemId {
			get {
				return _response.wallRoomItemId;
			}
		}

		// 窓 roomItemId
		public int WindowRoomItemId {
			get {
				return _response.windowRoomItemId;
			}
		}

		// 背景 bgId
		public int BgId {
			get {
				return _response.bgId;
			}
		}

		// 部屋のアイテム配置情報
		public List<RoomLoadPlaceData> RoomPlaceList {
			// Returns the live list, so code iterating it sees later adds and the clear done by
			// DeleteRoomPlace.
			get {
				return _roomPlaceList;
			}
		}

		// 配置アイテムの追加
		public RoomLoadPlaceData AddRoomPlaceResponse(RoomPlaceResponse response)
		{
			// Each call adds a new entry, even when the same placement was added before.
			RoomLoadPlaceData roomLoadPlaceData = new RoomLoadPlaceData (response);
			_roomPlaceList.Add (roomLoadPlaceData);
			return roomLoadPlaceData;
		}

		public void DeleteRoomPlace(System.Action<int> deleteCallback)
		{
			// The callback gets every placement's item id before the list is cleared, so the
			// caller can release each one. An empty list calls it zero times.
			for (int i = _roomPlaceList.Count, j = 0; j < i; j++) {
				deleteCallback(_roomPlaceList [j].RoomItemId);
			}
			_roomPlaceList.Clear ();
		}

		// ユーザーIDと部屋IDが一致するのか
		public bool IsMatchRoom(int userId, int roomId)
		{
			// Both ids must match, so the same room id under another user is a different room.
			return UserId == userId && RoomId == roomId;
		}
	}
}
