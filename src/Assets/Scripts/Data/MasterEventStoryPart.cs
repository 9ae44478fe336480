/*
 * Loads event part rows from tab-separated text into a dictionary keyed by EventId, skipping the
 * header and blank rows. Find throws for an unknown id, so IsExist is the check that does not
 * throw.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEventStoryPart
	{
		Dictionary<int, MasterEventStoryPartRecord> _records = new Dictionary<int, MasterEventStoryPartRecord>();
		public MasterEventStoryPart(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				if (lines[i] == string.Empty) {
					continue;
				}
				
				string[] token = lines[i].Split('\t');
				MasterEventStoryPartRecord record = new MasterEventStoryPartRecord(token);
				// A repeated EventId makes Add throw.
				_records.Add(record.EventId, record);
			}
		}
		
		public MasterEventStoryPartRecord Find(int eventId)
		{
			return _records[eventId];
		}

		public bool IsExist(int eventId)
		{
			return _records.ContainsKey(eventId);
		}
	}
}
