/*
 * Parses one room item row by position, with CharaId and BookOpenTime as optional trailing
 * columns, and derives an install type from the item id itself. It also adds a display-name
 * extension for MasterRoomItem.INSTALL_TYPE.
 */
using UnityEngine;
using System;
using Amazing;

namespace Allavo.Data.Master
{
    public class MasterRoomItemRecord
    {
        public int RoomItemId{ get; private set; }
        public int Rarity{ get; private set; }
        public string Name { get; private set; }
        public string Description{ get; private set; }
        public int RoomItemTypeId{ get; private set; }
		public int ItemAnimationNo{ get; private set; }
		public int SdAnimationNo{ get; private set; }
		public int SurfaceType{ get; private set; }
		public int ReverseType{ get; private set; }
		public int EvolveRoomItemId{ get; private set; }
		public int CharaId{ get; private set; }
		public long BookOpenTime{ get; private set; }
		public int InstallBaseType{ get; private set; }
		public int InstallType{ get; private set; }

        public MasterRoomItemRecord(string[] data)
        {
            this.RoomItemId = int.Parse(data[0]);
            this.Rarity = int.Parse(data[1]);
            this.Name = System.Convert.ToString(data[2]).Replace("\\n", "\n");
            this.Description = System.Convert.ToString(data[3]).Replace("\\n", "\n");
            this.RoomItemTypeId = int.Parse(data[4]);
			this.ItemAnimationNo = int.Parse(data[5]);
			this.SdAnimationNo = int.Parse(data[6]);
			this.SurfaceType = int.Parse(data[7]);
			this.ReverseType = int.Parse(data[8]);
			this.EvolveRoomItemId = int.Parse(data[9]);
			// Ten-column rows leave CharaId at 0, and rows without a twelfth column leave
			// BookOpenTime at 0.
			if(10 < data.Length)
			{	
				this.CharaId = int.Parse(data[10]);
				if(11 < data.Length)
				{	
					this.BookOpenTime = TimeUtil.ToUnixTime(data[11]);
				}
			}	

			// The id is zero-padded to nine digits, and its first two digits become the base type;
			// for example, 10200005 becomes "010200005", giving 1.
			string typeStr = string.Format ("{0:D9}", this.RoomItemId);
			this.InstallBaseType = int.Parse(typeStr.Substring(0,2)); //先頭の２文字

			this.InstallType = this.InstallBaseType;
			
			// Values 6 and 7 (CG and FLOOR_OBJECT_NO_SD_HIT in INSTALL_TYPE) are folded into 2 and
			// 1 (WALL_OBJECT and FLOOR_OBJECT). InstallBaseType keeps the unfolded value.
			if(this.InstallType == 6) this.InstallType = 2;
			if(this.InstallType == 7) this.InstallType = 1;
        }	
    }
	static class INSTALL_TYPEExt
	{

		public static string DisplayName(this MasterRoomItem.INSTALL_TYPE installType)
		{
			string[] names = { 
				"不明" , 
				"床設置用アイテム" ,
				"壁設置用アイテム" ,
				"床タイルアイテム" ,
				"壁紙アイテム" ,
				"背景アイテム" ,
			};
			
			// The enum's numeric value indexes the array, so the name order must follow
			// INSTALL_TYPE from NONE to BG.
			return names[(int)installType];
		}
	}	
}
