/*
 * Loads user rank rows from a tab-separated table, skipping the header and empty lines, into
 * records keyed by rank. Find returns null for an absent rank instead of throwing, and
 * GetCountRecords reports how many ranks were loaded.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterUserRank
	{
		private Dictionary<Int32, MasterUserRankRecord> _records = new Dictionary<Int32, MasterUserRankRecord>();

		public MasterUserRank(String text)
		{
			Parse(text);
		}

		private void Parse(String text)
		{
			String[] arg = text.Split(new String[] { "\n" }, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++) 
			{
				// This check also drops the empty element left by a trailing newline, since the
				// text is not trimmed first.
				if (String.IsNullOrEmpty (arg[i])) 
				{
					continue;
				}
				
				String[] datas = arg[i].Split('\t');
				MasterUserRankRecord record = new MasterUserRankRecord(datas);
				_records.Add(record.user_rank, record);
			}
		}

		/// <summary>
		/// レコードの検索.
		/// </summary>
		public MasterUserRankRecord Find(Int32 userRank)
		{
			if (_records.ContainsKey(userRank))
			{
				return _records[userRank];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 件数取得.
		/// </summary>
		public Int32 GetCountRecords()
		{
			return _records.Count;
		}
	}
}
