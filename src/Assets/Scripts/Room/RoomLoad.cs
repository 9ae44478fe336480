/*
 * Builds the room layout model from a load response: how many of each item is owned, each room
 * with its base floor, wall and window items, and the items placed in each room. While rooms and
 * placements are read, it calls Use on the shared RoomLoadItemDataList, so each item's use count
 * equals how often it appears across rooms. UpdateData releases a room's counts with UnUse before
 * applying the replacement. The constructor's order is required: the item list must exist before
 * rooms call Use, and rooms must exist before placements can be matched to them.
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
	public class RoomLoad
	{
		private RoomLoadItemDataList _roomLoadItemDataList;
		private RoomLoadData[] _roomLoadDataArray;

		public RoomLoad(RoomLoadAPIResponse response)
		{
			ParseRoomItemData (response.roomItems);
			ParseRoomData (response.rooms);
			ParseRoomPlaceData (response.roomPlaces);
		}

		public RoomLoadItemDataList RoomLoadItemDataList {
			get {
				return _roomLoadItemDataList;
			}
		}

		public RoomLoadData[] RoomLoadDataArray {
			get {
				return _roomLoadDataArray;
			}
		}

		// 設置するアイテムのデータのパース
		void ParseRoomItemData(RoomItemResponse[] roomItems)
		{
			_roomLoadItemDataList = new RoomLoadItemDataList (roomItems);
		}

		// 設置するアイテムの情報を持った部屋のデータのパース
		void ParseRoomData(RoomResponse[] rooms)
		{
			// Throws if rooms is null. An empty array gives no rooms, and then ParseRoomPlaceData
			// skips every placement.
			int length = rooms.Length;
			_roomLoadDataArray = new RoomLoadData[length];

			for(int i=0; i<length; i++)
			{
				RoomResponse res = rooms[i];
				RoomLoadData roomLoadData = new RoomLoadData (res);
				_roomLoadDataArray [i] = roomLoadData;

				// 初期配置を使用
				_roomLoadItemDataList.Use (roomLoadData.FloorRoomItemId);
				_roomLoadItemDataList.Use (roomLoadData.WallRoomItemId);
				_roomLoadItemDataList.Use (roomLoadData.WindowRoomItemId);
			}
		}

		// 設置するアイテムの情報を持った設置アイテム配置情報のデータのパース
		void ParseRoomPlaceData(RoomPlaceResponse[] roomPlaces)
		{
			int length = roomPlaces.Length;
			for(int i=0; i<length; i++)
			{
				RoomPlaceResponse res = roomPlaces [i];
				// A placement must match a room on both user id and room id. One with no matching
				// room is dropped and is not counted as a use.
				int index = GetMatchRoomLoadDataIndex (res.userId, res.roomId);
				if (index != -1) {
					// アイテム情報を格納
					RoomLoadPlaceData roomLoadPlaceData = _roomLoadDataArray [index].AddRoomPlaceResponse (res);
					// 配置アイテムを使用
					_roomLoadItemDataList.Use (roomLoadPlaceData.RoomItemId);
				}
			}
		}

		// 部屋データの更新
		private RoomLoadData UpdateRoomData(RoomResponse room)
		{
			RoomLoadData roomLoadData = new RoomLoadData (room);
			// Matching here is on RoomId only. When a room matches, its old base items and all its
			// placed items are released before the new RoomLoadData replaces it, so counts are not
			// doubled.
			for (int i = _roomLoadDataArray.Length, j = 0; j < i; j++) {
				if (_roomLoadDataArray [j].RoomId == roomLoadData.RoomId) {

					// 初期配置を未使用に
					_roomLoadItemDataList.UnUse (_roomLoadDataArray [j].FloorRoomItemId);
					_roomLoadItemDataList.UnUse (_roomLoadDataArray [j].WallRoomItemId);
					_roomLoadItemDataList.UnUse (_roomLoadDataArray [j].WindowRoomItemId);
					// 配置アイテムを全て未使用にする
					_roomLoadDataArray [j].DeleteRoomPlace ((roomItemId) => {
						_roomLoadItemDataList.UnUse (roomItemId);
					});

					// 部屋情報を上書き
					_roomLoadDataArray [j] = roomLoadData;
					break;
				}
			}

			// 初期配置を使用
			_roomLoadItemDataList.Use (roomLoadData.FloorRoomItemId);
			_roomLoadItemDataList.Use (roomLoadData.WallRoomItemId);
			_roomLoadItemDataList.Use (roomLoadData.WindowRoomItemId);


			// When a room matched, the returned object is the one now stored in the array, so
			// UpdateRoomPlaceData adds placements to the stored room.
			return roomLoadData;
		}

		// 部屋データの配置アイテム部分の更新
		private void UpdateRoomPlaceData(RoomLoadData roomLoadData, RoomPlaceResponse[] roomPlaces)
		{
			int length = roomPlaces.Length;
			// Unlike ParseRoomPlaceData, these placements are not matched by user or room id;
			// every one goes into the given room.
			for (int i = 0; i < length; i++) {
				RoomPlaceResponse res = roomPlaces [i];

				// アイテム情報を格納
				RoomLoadPlaceData roomPlaceInfo = roomLoadData.AddRoomPlaceResponse (res);

				// 配置アイテムを使用
				_roomLoadItemDataList.Use (roomPlaceInfo.RoomItemId);
			}
		}

		// userIdとroomIdが一致するRoomLoadDataのインデックスを返す
		private int GetMatchRoomLoadDataIndex(int userId, int roomId)
		{
			// Returns the first index whose room matches both ids, or -1 if none does.
			int length = _roomLoadDataArray.Length;

			// データと一致する部屋IDを探し、あればインデックスを返し、なければ-1を返す
			for (int i = 0; i < length; i++) {
				bool isMatch = _roomLoadDataArray [i].IsMatchRoom (userId, roomId);
				if (isMatch) {
					return i;
				}
			}
			return -1;
		}

		// 部屋Idから部屋情報を取得
		public RoomLoadData FindByRoomId(int roomId)
		{
			int length = _roomLoadDataArray.Length;
			for (int i = 0; i < length; i++) {
				if (_roomLoadDataArray [i].RoomId == roomId) {
					return _roomLoadDataArray [i];
				}
			}
			return null;
		}

		// キャラIdから部屋情報を取得
		public RoomLoadData FindByCharaId(int charaId)
		{
			// Returns the first room with this chara id, or null. If several rooms share the id,
			// only the earliest one can be reached here.
			int length = _roomLoadDataArray.Length;
			for (int i = 0; i < length; i++) {
				if (_roomLoadDataArray [i].CharaId == charaId) {
					return _roomLoadDataArray [i];
				}
			}
			return null;
		}

		// 個別の部屋のデータを更新
		public void UpdateData(RoomUpdateAPIResponse response)
		{
			// The room must be updated first: UpdateRoomData empties the old room and returns the
			// new one, which the placements are then added to.
			RoomLoadData roomLoadData = UpdateRoomData (response.room);
			UpdateRoomPlaceData (roomLoadData, response.roomPlaces);
			ShowDebugData ();
		}


		public void ShowDebugData()
		{
			// Builds text that lists each item's owned, used and remaining counts, then each
			// room's id and name with every placement's item id, serial id and position.
			string textItem = "アイテムデータ" + "\n";
			string textRoom = "部屋データ" + "\n";

			// 置くことができるアイテム
			for(int i=0; i<_roomLoadItemDataList.DataArray.Length; i++)
			{
				textItem += "アイテムID:" + _roomLoadItemDataList.DataArray[i].RoomItemId + "\n";

				// アイテムのおける上限数
				textItem += "所持数:" + _roomLoadItemDataList.DataArray[i].RoomItemNum + "\n";

				// アイテムの使用済み数
				textItem += "使用数:" + _roomLoadItemDataList.DataArray[i].RoomItemUseNum + "\n";

				// 残り使用可能数
				textItem += "残数:" + (_roomLoadItemDataList.DataArray[i].RoomItemNum -  _roomLoadItemDataList.DataArray[i].RoomItemUseNum) + "\n";
			}

			// 各部屋
			for (int i = 0; i < _roomLoadDataArray.Length; i++) {
				textRoom += "部屋ID:" + _roomLoadDataArray[i].RoomId + "\n";
				textRoom += "部屋名:" + _roomLoadDataArray[i].RoomName + "\n";

				textRoom +="-----------------------------------------------------\n";

				List<RoomLoadPlaceData> list = _roomLoadDataArray [i].RoomPlaceList;
				foreach (var v in list) {
					// 置かれているアイテムID(初期床等は除く)
					textRoom += "　設置物ID:" + v.RoomItemId + "\n";
					// アイテムのシリアルID
					textRoom += "　シリアルID:" + v.SerialId + "\n";
					textRoom += "　X:" + v.X + "\n";
					textRoom += "　Y:" + v.Y + "\n";
				}
				textRoom +="-----------------------------------------------------\n";
			}
		}
	}
}   
