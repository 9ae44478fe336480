/*
 * Loads voice rows from a tab-separated table keyed by voice_id, and looks them up one at a time
 * or gathers every voice linked to a character.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	// 声のマスタ
	public class MasterVoice
	{
		private Dictionary<Int32,MasterVoiceRecord> _records = new Dictionary<Int32, MasterVoiceRecord>();
		
		public MasterVoice( String text )
		{
			Parse( text );
		}
		
		private void Parse(String text)
		{
			text = text.TrimEnd( '\n' );
			
			String[] arg = text.Split(new String[]{"\n"}, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++) 
			{
				String[] datas = arg[i].Split ('\t');
				MasterVoiceRecord record = new MasterVoiceRecord (datas);
				_records.Add ( record.voice_id , record );
			}
		}
		
		public MasterVoiceRecord Find( Int32 voiceId )
		{
			if( ! _records.ContainsKey(voiceId) )
			{
				return null;
			}
			
			return _records[voiceId];
		}

		/// <summary>
		/// A voice is included when the character is either its speaker or its target, so one
		/// record can appear in the lists of two characters; an empty list comes back when nothing
		/// matches.
		/// </summary>
		public List<MasterVoiceRecord> Finds( Int32 charaId )
		{
			List<MasterVoiceRecord> masterVoiceRecordList = new List<MasterVoiceRecord>();
			foreach (MasterVoiceRecord record in _records.Values) 
			{
				if( record.chara_id == charaId 
				    || record.target_chara_id == charaId )

				{
					masterVoiceRecordList.Add(record);
				}
			}

			return masterVoiceRecordList;
		}
	}
}
