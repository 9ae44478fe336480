/*
 * Groups room character lines from tab-separated text into two levels. The outer dictionary maps
 * CharaId to a RecordsData, whose own dictionary maps each record's Index to the record. Parse
 * skips the header and blank lines, creates a group on a character's first row and adds later rows
 * to it. Find walks both levels, and FindByCharaId returns a character's inner dictionary itself.
 */
using System.Collections.Generic;

namespace Allavo.Data.Master
{
    public class MasterRoomCharaSerif
    {
		/// <summary>
		/// Per-character bucket that is never empty, because its constructor already adds the first
		/// record.
		/// </summary>
		private class RecordsData
		{
			private Dictionary<int,MasterRoomCharaSerifRecord> _records = new Dictionary<int,MasterRoomCharaSerifRecord>();

			//---------------------------------------------
			// functions
			//---------------------------------------------
			public RecordsData(MasterRoomCharaSerifRecord record)
			{
				_records.Add(record.Index, record);
			}
			
			//---------------------------------------------
			// accessor
			//---------------------------------------------
			public Dictionary<int,MasterRoomCharaSerifRecord> records
			{
				get
				{
					return _records;
				}
			}
			//---------------------------------------------
			public int Count
			{
				get
				{
					return _records.Count;
				}
			}
			//---------------------------------------------
			public void Add(MasterRoomCharaSerifRecord record)
			{
				// Two rows with the same CharaId and Index make Add throw ArgumentException.
				_records.Add(record.Index, record);
			}
		}
		
		//---------------------------------------------
		// valuables
		//---------------------------------------------
		private Dictionary<int, RecordsData> _records = new Dictionary<int, RecordsData>();
		
		
		//---------------------------------------------
		// functions
		//---------------------------------------------
		public MasterRoomCharaSerif(string text)
		{
			Parse(text);
		}

		private void Parse(string text)
		{
			string[] lines = text.Split(new string[]{"\n"},System.StringSplitOptions.None);
			for(int index = 1; index < lines.Length;index++)
			{
				// Blank lines, such as the one a trailing newline leaves, are skipped rather than
				// ending the loop.
				if(lines[index] == string.Empty)
				{
					continue;
				}
				string[] data = lines[index].Split('\t');

				MasterRoomCharaSerifRecord record = new MasterRoomCharaSerifRecord(data);
				if(!_records.ContainsKey(record.CharaId))
				{	
					RecordsData recordsData = new RecordsData(record);
					this._records.Add(record.CharaId, recordsData);
				}
				else
				{
					this._records[record.CharaId].Add(record);
				}
			}
		}

		public MasterRoomCharaSerifRecord Find(int charaId, int index)
		{
			string key = charaId + "-" + index;
			// An unknown charaId or index throws KeyNotFoundException; there is no null fallback.
			return this._records[charaId].records[index];
		}

		public Dictionary<int, MasterRoomCharaSerifRecord> FindByCharaId(int charaId)
		{
			return this._records[charaId].records;
		}
    }
}
