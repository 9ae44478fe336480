/*
 * Loads item rows from tab-separated text into a dictionary keyed by item_id. It offers lookup by
 * id, a time-filtered book list with optional sorting, and access to the whole dictionary.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterItem
	{
		Dictionary<int, MasterItemRecord> _records = new Dictionary<int, MasterItemRecord>();
		public MasterItem(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterItemRecord record = new MasterItemRecord(token);
				_records.Add(record.item_id, record);
			}
		}
		
		public MasterItemRecord Find(int itemId)
		{
			// Throws KeyNotFoundException for an unknown id.
			return _records[itemId];
		}

		public List<MasterItemRecord> FindBook(bool isSort)
		{
			List<MasterItemRecord> list = new List<MasterItemRecord>();
			foreach (var record in _records.Values) {
				// Keeps only records for which Amazing.TimeUtil.IsTimeOfBetween accepts
				// book_open_time with both other arguments passed as -1.
				if (Amazing.TimeUtil.IsTimeOfBetween(record.book_open_time, -1, -1)) {
					list.Add(record);
				}
			}
			
			if (isSort) {
				// Orders by book_open_time ascending, then by item_id ascending on ties. Times 200
				// and 100 put the 100 record first; equal times with ids 7 and 3 put id 3 first.
				list.Sort(delegate(MasterItemRecord a, MasterItemRecord b) {
					if (a.book_open_time != b.book_open_time)
						return (int)(a.book_open_time - b.book_open_time);

					return (a.item_id - b.item_id);
				});
			}
			return list;
		}

		public Dictionary<int, MasterItemRecord> FindAll()
		{
			// Returns the internal dictionary itself, so changes made through it alter later
			// lookups.
			return _records;
		}
	}
}
