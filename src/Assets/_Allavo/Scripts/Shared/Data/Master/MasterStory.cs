/*
 * Parses tab-separated story text, skipping the header line, into records keyed by StoryId, then
 * serves lookup by ID or all records copied into a new list.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterStory 
	{
		private Dictionary<Int32,MasterStoryRecord> _records = new Dictionary<Int32, MasterStoryRecord>();

		public MasterStory( String text )
		{
			Parse( text );
		}

		private void Parse(String text)
		{
			// Trimming trailing newlines keeps the last split element from being an empty row that
			// the record constructor would reject.
			text = text.TrimEnd( '\n' );
		
			String[] arg = text.Split(new String[]{"\n"}, System.StringSplitOptions.None);
			for (Int32 i = 1; i < arg.Length; i++) 
			{
				String[] datas = arg[i].Split ('\t');
				MasterStoryRecord record = new MasterStoryRecord (datas);
				_records.Add (record.StoryId, record);
			}
		}
		
		public MasterStoryRecord Find( Int32 storyId )
		{
			return _records[storyId];
		}

		public List<MasterStoryRecord> GetRecordList()
		{
			Dictionary<Int32,MasterStoryRecord>.ValueCollection valueCollection = _records.Values;
			List<MasterStoryRecord> records = new List<MasterStoryRecord>(valueCollection);

			return records;
		}

	}
}
