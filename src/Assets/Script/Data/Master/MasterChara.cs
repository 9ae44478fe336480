/*
 * Builds a character table from tab-separated master text. The constructor parses each non-empty
 * line after the header into a MasterCharaRecord keyed by CharaId. Records whose ID is at or above
 * the mob start ID also go into a second list, kept in file order. Both collections are filled
 * once, and the lookup methods hand back the same instances rather than copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Allavo.Domain.Core;
using Allavo.Core;

namespace Allavo.Data.Master
{
	/** キャラ情報 */
	public class MasterChara
	{
		public const int CHARA_ID_NONE = 0;
		private Dictionary<int, MasterCharaRecord> _records = new Dictionary<int, MasterCharaRecord>();
		private List<MasterCharaRecord> _mobCharacterList = new List<MasterCharaRecord>();

		public MasterChara(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Index 0 is the header row, so it is skipped. Blank lines are skipped below,
			// including the empty element that Split leaves after a trailing newline.
			for(int i = 1; i < lineList.Length; i++)
			{
				if(lineList[i] == string.Empty)
				{
					continue;
				}
				
				string[] data = lineList[i].Split('\t');
				MasterCharaRecord record = new MasterCharaRecord(data);
				
				// Dictionary.Add throws if two rows share a CharaId, so IDs must be unique in the
				// text.
				this._records.Add(record.CharaId, record);
				
				// A record can be in both _records and _mobCharacterList. Whether it counts as a
				// mob depends only on its ID.
				if(record.CharaId >= Core.Define.MOB_CHARACTER_START_ID){
					this._mobCharacterList.Add(record);
				}
			}
		}

		public MasterCharaRecord Find(int charaId)
        {
			// The dictionary indexer throws KeyNotFoundException for an unknown charaId; it does
			// not return null.
			return this._records[charaId];
		}
		
		public Dictionary<int, MasterCharaRecord> FindAll()
        {
			return this._records;
		}
		
		public List<MasterCharaRecord> GetMobCharacterIdList()
        {
			return this._mobCharacterList;
		}
		
		/**
		 * PlayableCharaListを返す
		 */
		public List<MasterCharaRecord> FindPlayableCharaList() {
			List<MasterCharaRecord> list = new List<MasterCharaRecord>();
			
			foreach(KeyValuePair<int, MasterCharaRecord> chara in _records)
			{
				// A character counts as playable when PositionId is above zero. The result follows
				// dictionary enumeration order, not a sort.
				if(chara.Value.PositionId > 0)
				{
					list.Add(chara.Value);
				}
			}

			return list;
		}
	}
}
