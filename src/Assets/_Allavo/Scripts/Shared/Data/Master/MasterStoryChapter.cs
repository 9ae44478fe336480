/*
 * Loads a tab-separated chapter table, skipping the header and blank lines, and stores each row
 * under a key built from its part and chapter IDs. Find and IsExist rebuild the same key with
 * GetIndex, so keys must always be formed through it.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterStoryChapter 
	{
		private Dictionary<Int32,MasterStoryChapterRecord> _records = new Dictionary<Int32, MasterStoryChapterRecord>();
		
		public MasterStoryChapter( String text )
		{
			Parse( text );
		}
		
		private void Parse(String text)
		{
			text = text.TrimEnd( '\n' );
			
			String[] arg = text.Split(new String[]{"\n"}, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++) 
			{
				if( arg[i] == string.Empty )
				{
					continue;
				}
				
				String[] datas = arg[i].Split ('\t');
				MasterStoryChapterRecord record = new MasterStoryChapterRecord (datas);
				Int32 index = GetIndex( record.PartId, record.ChapterId );
				_records.Add ( index , record );
			}
		}
		
		public MasterStoryChapterRecord Find( Int32 partId, Int32 chapterId )
		{
			Int32 index = GetIndex( partId, chapterId );
			return _records[index];
		}
	
		public Boolean IsExist(Int32 partId, Int32 chapterId )
		{
			Int32 index = GetIndex( partId, chapterId );
			return _records.ContainsKey( index );
		}

		public Int32 GetIndex( Int32 partId, Int32 chapterId )
		{
			// Each ID is zero-padded to two digits and concatenated, so part 3 chapter 7 gives
			// "0307" and the key 307.
			String text = String.Format("{0:D2}{1:D2}", partId, chapterId);
			Int32 index = Int32.Parse(text);
			
			return index;
		}
	}
}
