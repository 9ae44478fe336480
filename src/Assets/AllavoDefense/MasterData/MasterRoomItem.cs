/*
 * Loads room item rows from tab-separated text into a dictionary keyed by the item id written as a
 * decimal string. Find, GetInstallType and FindBook all read that one dictionary. FindBook keeps
 * the rows that pass TimeUtil.IsTimeOfBetween on their BookOpenTime and can sort them.
 */
using System.Collections.Generic;
using Amazing;

namespace Allavo.Data.Master
{
    public class MasterRoomItem
    {
        private Dictionary<string,MasterRoomItemRecord> _records = new Dictionary<string, MasterRoomItemRecord>();
        public MasterRoomItem(string text)
        {
            Parse(text);
        }

        protected void Parse(string text)
        {
            string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
            for (int index = 1; index < lines.Length; index++)
            {
                if (lines[index] == string.Empty)
                {
                    // The loop ends at the first empty line, so rows after a blank line are never
                    // read.
                    break;
                }
                string[] data = lines[index].Split('\t');
                MasterRoomItemRecord record = new MasterRoomItemRecord(data);
                string key = string.Format("{0}",record.RoomItemId);
				_records.Add(key,record);
            }
        }
        public MasterRoomItemRecord Find(int collectionItemId)
        {
			// Formatted the same way as in Parse so the string keys match; a missing id throws
			// KeyNotFoundException.
			string key = string.Format("{0}",collectionItemId);
            return this._records[key];
        }

		public enum INSTALL_TYPE : int
		{
			NONE = 0,
			/// <summary>
			/// INSTALL_NONE shares 0 with NONE, so FLOOR_OBJECT continues from it as 1 and the rest
			/// count up to 7.
			/// </summary>
			INSTALL_NONE = NONE,
			FLOOR_OBJECT,
			WALL_OBJECT,
			FLOOR,
			WALL,
			BG,
            CG,
            FLOOR_OBJECT_NO_SD_HIT
		}

        public Dictionary<string,MasterRoomItemRecord> GetRecords()
        {
			return this._records;
        }

		public int GetInstallType(int itemId)
		{
			MasterRoomItemRecord record = Find (itemId);
			return record.InstallType;
		}

		public List<MasterRoomItemRecord> FindBook(bool isSort)
		{
			List<MasterRoomItemRecord> list = new List<MasterRoomItemRecord>();
			foreach(MasterRoomItemRecord record in this._records.Values)
			{
				if(! TimeUtil.IsTimeOfBetween(record.BookOpenTime, -1, -1))
				{
					continue;
				}
				list.Add(record);
			}
			if(isSort)
			{
				// Orders by CharaId, then BookOpenTime, then RoomItemId, all ascending. For
				// example, two items of CharaId 4 with equal open times put the smaller RoomItemId
				// first.
				list.Sort((MasterRoomItemRecord a, MasterRoomItemRecord b) => {
					if(a.CharaId != b.CharaId)
					{	
						return a.CharaId - b.CharaId;
					}	
					if(a.BookOpenTime != b.BookOpenTime)
					{	
						return (int)(a.BookOpenTime - b.BookOpenTime);
					}	
					return a.RoomItemId - b.RoomItemId;
				});
			}
			return list;
		}
		
		public Dictionary<string,MasterRoomItemRecord> FindAll()
        {
			return this._records;
        }
    }
}
