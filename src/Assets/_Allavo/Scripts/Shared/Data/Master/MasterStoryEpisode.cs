/*
 * Loads a tab-separated episode table, skipping the header and blank lines, and stores each record
 * under a key combining its part, chapter and episode IDs. Find and IsExist compute the same key;
 * Find throws KeyNotFoundException for an absent key, so callers can check IsExist first.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterStoryEpisode 
	{
		private Dictionary<Int32,MasterStoryEpisodeRecord> _records = new Dictionary<Int32, MasterStoryEpisodeRecord>();
		
		public MasterStoryEpisode( String text )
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
				MasterStoryEpisodeRecord record = new MasterStoryEpisodeRecord (datas);
				Int32 index = GetIndex( record.PartId, record.ChapterId, record.EpisodeId );
				_records.Add ( index , record );
			}
		}
	
		public MasterStoryEpisodeRecord Find( Int32 partId, Int32 chapterId, Int32 episodeId )
		{
			Int32 index = GetIndex( partId, chapterId, episodeId );
			return _records[index];
		}
		
		public Boolean IsExist(Int32 partId, Int32 chapterId, Int32 episodeId )
		{
			Int32 index = GetIndex( partId, chapterId, episodeId );
			return _records.ContainsKey( index );
		}
		
		private Int32 GetIndex( Int32 partId, Int32 chapterId, Int32 episodeId )
		{
			// Part 1, chapter 2, episode 5 formats as "010205", which parses to 10205.
			String text = String.Format("{0:D2}{1:D2}{2:D2}", partId, chapterId, episodeId);
			Int32 index = Int32.Parse(text);
			
			return index;
		}
	}
}
