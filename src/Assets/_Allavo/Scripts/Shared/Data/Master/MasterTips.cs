/*
 * Loads a tab-separated tips table, skipping the header and blank lines, into records keyed by
 * TipsId, and offers lookup by ID, the whole dictionary, or a randomly chosen tip's message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Allavo.Data.Master
{
	public class MasterTips
	{
		private Dictionary<Int32, MasterTipsRecord> _records = new Dictionary<Int32, MasterTipsRecord>();

		public MasterTips(String text)
		{
			Parse(text);
		}

		private void Parse(String text)
		{
			String[] arg = text.Split(new String[] { "\n" }, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++)
			{
				if (arg[i] == string.Empty)
				{
					continue;
				}
				
				String[] datas = arg[i].Split('\t');
				MasterTipsRecord record = new MasterTipsRecord(datas);
				_records.Add(record.TipsId, record);
			}
		}

		/// <summary>
		/// レコードの検索.
		/// </summary>
		public MasterTipsRecord Find(Int32 tipsId)
		{
			return _records[tipsId];
		}

		/// <summary>
		/// ランダムメッセージ取得
		/// </summary>
		public String GetMessageRandom()
		{
			// The integer overload of Random.Range excludes its upper bound, so the index runs
			// from 0 to Count - 1 and each tip is equally likely.
			MasterTipsRecord record = _records.ElementAt(UnityEngine.Random.Range(0, _records.Count)).Value;
			if (record != null)
			{
				return record.Message;
			}
			return string.Empty;
		}

		/// <summary>
		/// レコード全件取得.
		/// </summary>
		public Dictionary<Int32, MasterTipsRecord> FindAll()
		{
			return _records;
		}
		
	}
}
