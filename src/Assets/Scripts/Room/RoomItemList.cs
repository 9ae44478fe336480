/*
 * Keeps the player's room items in a list sorted by ascending RoomItemId. The list is built from
 * server responses, and later responses are merged into it by id. Lookups scan the list in order
 * and report a missing id as null, 0 or false.
 */
using UnityEngine;

using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Room;

namespace Allavo.Domain.Room
{
	public class RoomItemList
	{
		List<RoomItem> _roomItems;

		public RoomItemList(RoomItemResponse[] responses)
		{
			_roomItems = new List<RoomItem>();

			// A null response array leaves the list empty instead of throwing.
			if (responses != null) {
				for (int i = 0; i < responses.Length; i++) {
					RoomItem RoomItem = new RoomItem(responses[i]);
					_roomItems.Add(RoomItem);
				}

				_roomItems.Sort((a, b) => a.RoomItemId - b.RoomItemId);
			}
		}

		//一つだけ更新
		public void UpdateRoomItem(RoomItemResponse response)
		{
			//対象のアイテムがあったら書き換える
			for (int i = 0; i < _roomItems.Count; i++) {
				if (_roomItems[i].RoomItemId == response.roomItemId) {
					// An existing entry stays where it is, since its id, and so the sort order,
					// does not change.
					_roomItems[i].UpdateResponse(response);
					return;
				}
			}

			//対象のアイテムが見つからなかったら追加する
			_roomItems.Add(new RoomItem(response));

			//ソートしておく
			_roomItems.Sort((a, b) => a.RoomItemId - b.RoomItemId);
		}

		//全部更新
		public void UpdateRoomItems(RoomItemResponse[] responses)
		{
			if (responses == null) {
				return;
			}

			int resLength = responses.Length;

			for (int i = 0; i < resLength; i++) {
				//一つずつ更新
				UpdateRoomItem(responses[i]);
			}
		}

		public RoomItem GetRoomItem(int roomItemId)
		{
			for (int i = 0; i < _roomItems.Count; i++) {
				if (_roomItems[i].RoomItemId == roomItemId) {
					return _roomItems[i];
				}
			}

			return null;
		}

		public int GetNum(int roomItemId)
		{
			for (int i = 0; i < _roomItems.Count; i++) {
				if (_roomItems[i].RoomItemId == roomItemId) {
					return _roomItems[i].RoomItemNum;
				}
			}
			// Returns 0 for an id that is not in the list, the same as an item owned zero times.
			return 0;
		}

		public List<RoomItem> GetRoomItems()
		{
			// Returns the live list, so changes made by the caller alter this object.
			return _roomItems;
		}

		public bool IsRoomItem(int roomItemId)
		{
			for (int i = 0; i < _roomItems.Count; i++) {
				if (_roomItems[i].RoomItemId == roomItemId) {
					return true;
				}
			}
			return false;
		}
	}
}
