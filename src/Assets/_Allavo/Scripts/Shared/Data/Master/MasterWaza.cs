/*
 * Loads waza rows from a tab-separated table keyed by WazaId. Find never returns null: an unknown
 * ID yields the shared NullMasterWazaRecord, whose numeric fields are zero and whose description
 * is empty.
 */
using System;
using System.Collections.Generic;

namespace Allavo.Data.Master
{
	public class MasterWaza
	{
		private Dictionary<Int32,MasterWazaRecord> _records = new Dictionary<Int32, MasterWazaRecord>();
		
		public MasterWaza( String text )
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
				MasterWazaRecord record = new MasterWazaRecord (datas);
				_records.Add ( record.WazaId , record );
			}
		}
		
		public MasterWazaRecord Find( Int32 wazaId )
		{
			if( ! _records.ContainsKey(wazaId) )
			{
				return MasterWazaRecord.NullMasterWazaRecord;
			}
			
			return  _records[wazaId];
		}
	}
}
