/*
 * Loads a tab-separated part table, skipping the header and blank lines, into records keyed by
 * PartId. Find throws for an unknown ID while IsExist only reports presence, and a repeated PartId
 * makes Dictionary.Add throw during construction.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterStoryPart 
	{
		private Dictionary<Int32,MasterStoryPartRecord> _records = new Dictionary<Int32, MasterStoryPartRecord>();
		
		public MasterStoryPart( String text )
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
				MasterStoryPartRecord record = new MasterStoryPartRecord (datas);
				_records.Add ( record.PartId , record );
			}
		}
		
		public MasterStoryPartRecord Find( Int32 partId )
		{
			return _records[partId];
		}
		
		public Boolean IsExist( Int32 partId )
		{
			return _records.ContainsKey( partId );
		}
	}
}
