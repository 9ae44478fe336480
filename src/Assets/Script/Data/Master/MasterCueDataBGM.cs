/*
 * Loads BGM cue rows from tab-separated text into two collections. One is a dictionary keyed by
 * Number for direct lookup. The other is a list in file order, which FindFromCueSheetName scans.
 * Both hold the same record instances.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	/** CRIのBGMのマスター */
	public class MasterCueDataBGM
	{
		private Dictionary<int, MasterCueDataBGMRecord> _records = new Dictionary<int, MasterCueDataBGMRecord>();

		/// <summary>
		/// Keeps file order, which the dictionary does not promise, so sheet-name results come back
		/// in row order.
		/// </summary>
		private List<MasterCueDataBGMRecord> _recordList = new List<MasterCueDataBGMRecord>();

		/// コンストラクタ
		public MasterCueDataBGM (string text)
		{
			this.Parse(text);
			return;
		}

		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');

			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Trailing newlines were trimmed, so each line after the header must be a full row. A
			// repeated Number makes Add throw before the record reaches the list.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');

				MasterCueDataBGMRecord record = new MasterCueDataBGMRecord(data);

				this._records.Add(record.Number, record);
	
				this._recordList.Add(record);
			}
			return;
		}

		/// ナンバーから取得
		public MasterCueDataBGMRecord	Find(int number)
        {
			// Throws KeyNotFoundException for an unknown number.
			return this._records[number];
		}

		/// キューシート名からハマるキューリスト取得
		public List<MasterCueDataBGMRecord>	FindFromCueSheetName(string name)
		{
			List<MasterCueDataBGMRecord> list = new List<MasterCueDataBGMRecord>();

			// Uses an exact, case-sensitive string comparison. It returns an empty list when no
			// cue uses that sheet name.
			for(int i=0;i<_recordList.Count;i++){
				if(_recordList[i].CueSheetName == name){
					list.Add(_recordList[i]);
				}
			}

			return list;
		}

		/// 全レコードをディクショナリ形式で取得
		public Dictionary<int, MasterCueDataBGMRecord> GetDictionary()
		{
			return this._records;
		}
	}
}
