/*
 * Loads key item rows from tab-separated text into a dictionary keyed by item_id, parsed once
 * after the header row.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterKeyItem
	{
		Dictionary<int, MasterKeyItemRecord> _records = new Dictionary<int, MasterKeyItemRecord>();
		public MasterKeyItem(string text)
		{
			Parse(text);
		}

		void Parse(string text)
		{
			text = text.TrimEnd('\n');
			string[] lines = text.Split(new string[] {"\n"}, StringSplitOptions.None);
			for (int i = 1; i < lines.Length; i++) {
				string[] token = lines[i].Split('\t');
				MasterKeyItemRecord record = new MasterKeyItemRecord(token);
				// A repeated item_id makes Add throw.
				_records.Add(record.item_id, record);
			}
		}
		
		public MasterKeyItemRecord Find(int itemId)
		{
			return _records[itemId];
		}

		/// <summary>
		/// 鍵アイテム一覧を取得する
		/// </summary>
		/// <returns>The list.</returns>
		public List<MasterKeyItemRecord> GetList()
		{
			// Returns a new list over the values, so changes to the list do not touch the
			// dictionary.
			return new List<MasterKeyItemRecord>(_records.Values);
		}

		public Dictionary<int, MasterKeyItemRecord> FindAll()
		{
			// Unlike GetList, returns the internal dictionary itself.
			return _records;
		}
	}
}
