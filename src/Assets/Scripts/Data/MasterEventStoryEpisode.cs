/*
 * Loads episode rows from tab-separated text, keyed by event, chapter and episode packed into one
 * int. Find throws for an absent key, so IsExist, which uses the same packing, is the check that
 * does not throw.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEventStoryEpisode
	{
		Dictionary<int, MasterEventStoryEpisodeRecord> _records = new Dictionary<int, MasterEventStoryEpisodeRecord>();
		public MasterEventStoryEpisode(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				// Blank rows are skipped rather than parsed.
				if (lines[i] == string.Empty) {
					continue;
				}
				
				string[] token = lines[i].Split('\t');
				MasterEventStoryEpisodeRecord record = new MasterEventStoryEpisodeRecord(token);
				int key = GetIndex(record.EventId, record.ChapterId, record.EpisodeId);
				// Add throws when two rows pack to the same key.
				_records.Add(key, record);
			}
		}
		
		public MasterEventStoryEpisodeRecord Find(int eventId, int chapterId, int episodeId)
		{
			int key = GetIndex(eventId, chapterId, episodeId);
			return _records[key];
		}
		
		public bool IsExist(int eventId, int chapterId, int episodeId)
		{
			int key = GetIndex(eventId, chapterId, episodeId);
			return _records.ContainsKey(key);
		}

		int GetIndex(int eventId, int chapterId, int episodeId)
		{
			// Widths 2+2+2: (1, 4, 10) gives "010410", parsed as 10410. Parts must be non-negative
			// and fit two digits to stay distinct.
			string str = string.Format("{0:D2}{1:D2}{2:D2}", eventId, chapterId, episodeId);
			int index = int.Parse(str);
			return index;
		}
	}
}
