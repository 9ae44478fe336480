/*
 * Stores clubroom character lines keyed by SerifId, parsed once from tab-separated text after a
 * header row. Find looks a line up directly. FindByCharaId scans every entry and collects those
 * belonging to one character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Core;

namespace Allavo.Data.Master
{
	/** 部室キャラのセリフ情報 */
	public class MasterClubroomCharaSerif
	{
		private Dictionary<int, MasterClubroomCharaSerifRecord> _records = new Dictionary<int, MasterClubroomCharaSerifRecord>();
		
		public MasterClubroomCharaSerif(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			for(int i = 1; i < lineList.Length; i++)
			{
				if(lineList[i] == string.Empty)
				{
					continue;
				}
				
				string[] data = lineList[i].Split('\t');
				
				MasterClubroomCharaSerifRecord record = new MasterClubroomCharaSerifRecord(data);
				
				// SerifId must be unique, or Add throws.
				this._records.Add(record.SerifId, record);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown serifId.
		/// </summary>
		public MasterClubroomCharaSerifRecord Find(int serifId)
        {
			return this._records[serifId];
		}
		
		public List<MasterClubroomCharaSerifRecord> FindByCharaId(int charaId)
        {
			List<MasterClubroomCharaSerifRecord> list = new List<MasterClubroomCharaSerifRecord>();
			Dictionary<int, MasterClubroomCharaSerifRecord>.KeyCollection keyColl = this._records.Keys;
			// This is a linear scan over all lines. It returns an empty list when the character
			// has none, and the order follows dictionary enumeration.
			foreach(int key in keyColl)
            {
				if(this._records[key].CharaId == charaId)
                {
					list.Add(this._records[key]);
				}
			}
			return list;
		}
	}
}
