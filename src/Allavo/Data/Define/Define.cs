/*
 * Room decoration kinds take their values directly from MasterRoomItem.INSTALL_TYPE, so they
 * always equal the master's install types. SE holds the effect cue IDs 1 and 2.
 */
using Allavo.Data.Master;

namespace Allavo.Data.Define
{
	/// <summary>
	/// 部屋の内装まわりの定義
	/// </summary>
	public static class Define
	{
		/// <summary>内装の種類（マスターの設置種別）</summary>
		public enum OBJECT_TYPE
		{
			ROOM_FLOOR = (int)MasterRoomItem.INSTALL_TYPE.FLOOR,
			ROOM_WALL = (int)MasterRoomItem.INSTALL_TYPE.WALL,
			ROOM_WALL_PAPAER = (int)MasterRoomItem.INSTALL_TYPE.BG,
		}

		/// <summary>効果音のキューID</summary>
		public enum SE
		{
			COMMON_OK = 1,
			COMMON_GAMEN_MOVE_BACK = 2,
		}
	}
}
