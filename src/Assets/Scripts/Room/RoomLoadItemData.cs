/*
 * Pairs an owned room item with a running count of how many times it is placed. RoomItemHaveNum is
 * owned minus used: 3 owned and 2 uses leave 1.
 */
using UnityEngine;

using Allavo;
using Allavo.Domain;
using Allavo.Infrastructure;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Room;


namespace Allavo.Domain.Room
{
	public class RoomLoadItemData
	{
		private RoomItemResponse _response;

		public RoomLoadItemData(RoomItemResponse response)
		{
			_response = response;

			RoomItemUseNum = 0;
		}

		// roomItemId
		public int RoomItemId {
			get {
				return _response.roomItemId;
			}
		}

		// 所持数
		public int RoomItemNum {
			get {
				return _response.roomItemNum;
			}
		}

		// 使用数
		public int RoomItemUseNum {
			get;
			private set;
		}

		// 残り使用可能数
		public int RoomItemHaveNum {
			get{ 
				return RoomItemNum - RoomItemUseNum;
			}
		}

		/// <summary>
		/// Use and UnUse change the count by one with no bounds check. Uses beyond RoomItemNum make
		/// RoomItemHaveNum negative, and extra UnUse calls push the use count below zero.
		/// </summary>
		public void Use()
		{
			RoomItemUseNum ++;
		}

		public void UnUse()
		{
			RoomItemUseNum --;
		}
	}
}
