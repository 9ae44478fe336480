/*
 * Loads event story rows from tab-separated text, after the header, into a dictionary keyed by
 * EventStoryId. Lookups go by that id directly or by a scan over event, chapter and episode.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEventStory
	{
		Dictionary<int, MasterEventStoryRecord> _records = new Dictionary<int, MasterEventStoryRecord>();
		public MasterEventStory(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterEventStoryRecord record = new MasterEventStoryRecord(token);
				// A repeated EventStoryId makes Add throw.
				_records.Add(record.EventStoryId, record);
			}
		}
		
		public MasterEventStoryRecord Find(int eventStoryId)
		{
			// The indexer throws KeyNotFoundException for an unknown id.
			return _records[eventStoryId];
		}

		public MasterEventStoryRecord Find(int eventId, int chapterId, int episodeId)
		{
			// Linear scan that returns the first row matching all three ids, or null.
			foreach (var record in _records.Values) {
				if (record.EventId == eventId && record.ChapterId == chapterId && record.EpisodeId == episodeId) {
					return record;
				}
			}
			return null;
		}
		
		public List<MasterEventStoryRecord> GetRecordList()
		{
			var numerator = _records.Values;
			// Copies the values into a new list, so adding to or removing from it leaves the
			// dictionary unchanged. The records themselves are shared.
			List<MasterEventStoryRecord> list = new List<MasterEventStoryRecord>(numerator);
			return list;
		}
	}
}
