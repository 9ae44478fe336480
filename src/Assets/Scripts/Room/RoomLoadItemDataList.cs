/*
 * Holds one RoomLoadItemData per owned item, in response order. Use and UnUse find an item by id
 * and act on the first entry with that id.
 */
using UnityEngine;

using Allavo;
using Allavo.Domain;
using Allavo.Infrastructure;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Room;


namespace Allavo.Domain.Room
{
	public class RoomLoadItemDataList
	{
		private RoomLoadItemData[] _dataArray;

		public RoomLoadItemDataList(RoomItemResponse[] roomItems)
		{
			// A null array throws here. An empty one gives a list where every Use and UnUse is
			// ignored.
			int length = roomItems.Length;
			_dataArray = new RoomLoadItemData[length];
			for(int i=0; i<length; i++)
			{
				RoomLoadItemData roomLoadItemData = new RoomLoadItemData (roomItems[i]);
				_dataArray [i] = roomLoadItemData;
			}
		}

		public RoomLoadItemData[] DataArray {
			get {
				return _dataArray;
			}
		}

		public void Use(int roomItemId)
		{
			// Ids not in the array are ignored silently, so counting a base item that is not owned
			// changes nothing.
			for (int i = _dataArray.Length, j = 0; j < i; j++) {

				if (_dataArray [j].RoomItemId == roomItemId) {
					_dataArray [j].Use ();
					break;
				}
			}
		}

		/// <summary>
		/// Pairs with Use. Calling it for an id that was never used drives that entry's use count
		/// below zero.
		/// </summary>
		public void UnUse(int roomItemId)
		{
			for (int i = _dataArray.Length, j = 0; j < i; j++) {

				if (_dataArray [j].RoomItemId == roomItemId) {
					_dataArray [j].UnUse ();
					break;
				}
			}
		}
	}
}
