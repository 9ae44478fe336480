/*
 * Read-only view of one placed room item: its owner, room, serial id, surface, position, rotation,
 * item id and parent serial id. It also carries an update flag that starts false and changes only
 * through SetUpdateFlg.
 */
using UnityEngine;

using Allavo;
using Allavo.Domain;
using Allavo.Infrastructure;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Room;



namespace Allavo.Domain.Room
{
	public class RoomLoadPlaceData
	{
		private RoomPlaceResponse _response;

		public RoomLoadPlaceData(RoomPlaceResponse response)
		{
			_response = response;
			//　更新フラグ
			IsUpdate = false;
		}

		public int UserId {
			get{ 
				return _response.userId;
			}
		}

		// roomId
		public int RoomId {
			get{ 
				return _response.roomId;
			}
		}

		public int SerialId {
			get{ 
				return _response.serialId;
			}
		}

		// 置く場所(0:床、1:壁、2:窓、3:机の物、4:棚の物、5:展示物)
		// setRoom.surfaceType
		public int SurfaceType {
			get{ 
				return _response.surfaceType;
			}
		}

		public float X {
			get{ 
				return _response.x;
			}
		}

		public float Y {
			get{ 
				return _response.y;
			}
		}

		// 回転方向
		// -1 : 反転
		// 0 : 正位置(C4が正面)
		public int Dir {
			get{ 
				return _response.dir;
			}
		}

		public int RoomItemId {
			get{ 
				return _response.roomItemId;
			}
		}

		public int ParentSerialId {
			get{ 
				return _response.parentSerialId;
			}
		}

		// 更新フラグ
		public bool IsUpdate { 
			get; 
			private set;
		}

		/// <summary>
		/// The only way to change IsUpdate; nothing in this class resets it afterwards.
		/// </summary>
		public void SetUpdateFlg(bool isUpdate)
		{
			IsUpdate = isUpdate;
		}
	}
}
