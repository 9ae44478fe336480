/*
 * Loads chapter rows from tab-separated text, keyed by event and chapter packed into one int by
 * GetIndex. Find and IsExist use the same packing. Find throws on a miss, so IsExist is the check
 * that does not throw.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterEventStoryChapter
	{
		Dictionary<int, MasterEventStoryChapterRecord> _records = new Dictionary<int, MasterEventStoryChapterRecord>();
		public MasterEventStoryChapter(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				// Skips blank rows in the middle of the text, which TrimEnd does not remove.
				if (lines[i] == string.Empty) {
					continue;
				}
				
				string[] token = lines[i].Split('\t');
				MasterEventStoryChapterRecord record = new MasterEventStoryChapterRecord(token);
				int key = GetIndex(record.EventId, record.ChapterId);
				_records.Add(key, record);
			}
		}
		
		public MasterEventStoryChapterRecord Find(int eventId, int chapterId)
		{
			int key = GetIndex(eventId, chapterId);
			// Throws KeyNotFoundException when the pair is absent.
			return _records[key];
		}
		
		public bool IsExist(int eventId, int chapterId)
		{
			int key = GetIndex(eventId, chapterId);
			return _records.ContainsKey(key);
		}

		public int GetIndex(int eventId, int chapterId)
		{
			// (2, 3) gives "0203", parsed as 203.
			string str = string.Format("{0:D2}{1:D2}", eventId, chapterId);
			int index = int.Parse(str);
			return index;
		}
	}
}
