/*
 * Loads tutorial progress rows from a tab-separated table, skipping the header and blank lines,
 * keyed by their progress value. Find uses the indexer directly, so an unknown progress throws
 * KeyNotFoundException rather than returning null.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterTutorialProgress
	{
		private Dictionary<Int32, MasterTutorialProgressRecord> _records = new Dictionary<Int32, MasterTutorialProgressRecord>();
		
		public MasterTutorialProgress( String text )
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
				MasterTutorialProgressRecord record = new MasterTutorialProgressRecord (datas);
				_records.Add ( record.tutorial_progress , record );
			}
		}

		/// <summary>
		/// レコードの検索.
		/// </summary>
		public MasterTutorialProgressRecord Find( Int32 tutorialProgress )
		{
			return _records[tutorialProgress];
		}
	}
}
