/*
 * Loads SE cue rows the same way as the BGM master. A dictionary keyed by Number serves direct
 * lookups, and a list in file order serves sheet-name searches. Both are filled together in Parse.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	/** CRIのSEのマスター */
	public class MasterCueDataSE
	{
		private Dictionary<int, MasterCueDataSERecord> _records = new Dictionary<int, MasterCueDataSERecord>();
		
		/// <summary>
		/// Holds the same records as _records, but in row order, for FindFromCueSheetName.
		/// </summary>
		private List<MasterCueDataSERecord> _recordList = new List<MasterCueDataSERecord>();

		/// コンストラクタ
		public MasterCueDataSE (string text)
		{
			this.Parse(text);
			return;
		}

		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Each line after the header must be a complete row, because blank lines are not
			// skipped here. A duplicate Number throws on Add.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');
				
				MasterCueDataSERecord record = new MasterCueDataSERecord(data);
				
				this._records.Add(record.Number, record);

				this._recordList.Add(record);
			}
			return;
		}
		
		/// ナンバーから取得
		public MasterCueDataSERecord	Find(int number)
        {
			// Throws KeyNotFoundException when the number is absent.
			return this._records[number];
		}

		/// キューシート名からハマるキューリスト取得
		public List<MasterCueDataSERecord>	FindFromCueSheetName(string name)
		{
			List<MasterCueDataSERecord> list = new List<MasterCueDataSERecord>();

			// Exact string equality on CueSheetName; results keep file order and may be empty.
			for(int i=0;i<_recordList.Count;i++){
				if(_recordList[i].CueSheetName == name){
					list.Add(_recordList[i]);
				}
			}

			return list;
		}

		/// 全レコードをディクショナリ形式で取得
		public Dictionary<int, MasterCueDataSERecord> GetDictionary()
		{
			return this._records;
		}
	}
}
