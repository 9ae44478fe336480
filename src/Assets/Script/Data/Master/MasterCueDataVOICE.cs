/*
 * Loads voice cue rows into a dictionary keyed by Number and a list in file order. Parse fills
 * both from the same record instances, so Find and FindFromCueSheetName always see the same data.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	/** CRIのVOICEのマスター */
	public class MasterCueDataVOICE
	{
		private Dictionary<int, MasterCueDataVOICERecord> _records = new Dictionary<int, MasterCueDataVOICERecord>();
		
		/// <summary>
		/// The list keeps row order for sheet-name searches, since dictionary order is not
		/// guaranteed.
		/// </summary>
		private List<MasterCueDataVOICERecord> _recordList = new List<MasterCueDataVOICERecord>();

		/// コンストラクタ
		public MasterCueDataVOICE (string text)
		{
			this.Parse(text);
			return;
		}

		private void Parse(string text)
		{
			// Hack: 後ろに改行が二つある
			text = text.TrimEnd('\n');
			
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// No blank-line check is made after trimming, so each line after the header must hold
			// at least three tab-separated columns. A repeated Number throws on Add.
			for(int i = 1; i < lineList.Length; i++)
			{
				string[] data = lineList[i].Split('\t');
				
				MasterCueDataVOICERecord record = new MasterCueDataVOICERecord(data);
				
				this._records.Add(record.Number, record);

				this._recordList.Add(record);
			}
			return;
		}

		/// ナンバーから取得
		public MasterCueDataVOICERecord	Find(int number)
        {
			// Throws KeyNotFoundException for a number that is not loaded.
			return this._records[number];
		}
		
		/// キューシート名からハマるキューリスト取得
		public List<MasterCueDataVOICERecord>	FindFromCueSheetName(string name)
		{
			List<MasterCueDataVOICERecord> list = new List<MasterCueDataVOICERecord>();

			// Matches CueSheetName exactly and case-sensitively, and returns matches in file order
			// or an empty list.
			for(int i=0;i<_recordList.Count;i++){
				if(_recordList[i].CueSheetName == name){
					list.Add(_recordList[i]);
				}
			}

			return list;
		}

		/// 全レコードをディクショナリ形式で取得
		public Dictionary<int, MasterCueDataVOICERecord> GetDictionary()
		{
			return this._records;
		}
	}
}
