/*
 * Loads tutorial messages from a tab-separated table, skipping the header and blank lines, and
 * stores each under a key combining its tutorial progress and message index through GetKey. Find
 * logs an error through Unity's Debug.LogError and returns null for a missing key. FindMessage
 * turns that null into an empty string, so its callers never receive null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Data.Master
{
	public class MasterTutorialMessage
	{
		private Dictionary<Int32, MasterTutorialMessageRecord> _records = new Dictionary<Int32, MasterTutorialMessageRecord>();
		
		public MasterTutorialMessage( String text )
		{
			Parse( text );
		}
		
		private void Parse(String text)
		{
			String[] arg = text.Split(new String[]{"\n"}, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++) 
			{
				if( arg[i] == string.Empty )
				{
					continue;
				}
				
				String[] datas = arg[i].Split ('\t');
				MasterTutorialMessageRecord record = new MasterTutorialMessageRecord (datas);
				Int32 key = GetKey(record.tutorial_progress, record.message_index);
				
				_records.Add ( key, record );
			}
		}

		/// <summary>
		/// レコードの検索.
		/// </summary>
		public MasterTutorialMessageRecord Find( Int32 tutorialProgress, Int32 messageIndex)
		{
			Int32 key = GetKey( tutorialProgress, messageIndex );

			MasterTutorialMessageRecord masterTutorialMessageRecord;
			// TryGetValue avoids the KeyNotFoundException that a direct indexer lookup would raise
			// for a missing key.
			if( ! _records.TryGetValue(key, out masterTutorialMessageRecord) )
			{
				Debug.LogError("MasterTutorialMessageRecord error: key=" + key );
				return null;
			}

			return masterTutorialMessageRecord;
		}

		/// <summary>
		/// チュートリアルメッセージの探索.
		/// </summary>
		/// <param name="tutorialProgress">チュートリアル進捗.</param>
		/// <param name="messageIndex">メッセージインデックス.</param>
		public String FindMessage( Int32 tutorialProgress, Int32 messageIndex)
		{
			MasterTutorialMessageRecord record = this.Find( tutorialProgress, messageIndex );
			if( record == null )
			{
				return string.Empty;
			}

			return record.message;
		}

		public Int32 GetKey( Int32 tutorialProgress, Int32 messageIndex )
		{
			// Progress 4 with message index 3 formats as "0403" and parses to the key 403.
			String text = String.Format("{0:D2}{1:D2}", tutorialProgress, messageIndex);
			Int32 key = Int32.Parse(text);
			
			return key;
		}
	}
}
