/*
 * Keeps strategy rows in file order and finds the row whose strategy matches and whose inclusive
 * value range covers a given value.
 */
using System;
using System.Collections.Generic;



namespace Allavo.Data.Master
{
	public class MasterStrategy
	{
		private List<MasterStrategyRecord> _records = new List<MasterStrategyRecord>();
		
		public MasterStrategy( String text )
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
				MasterStrategyRecord record = new MasterStrategyRecord (datas);
				_records.Add (record);
			}
		}
		
		/// <summary>
		/// Returns the first match in file order, so the earlier of two overlapping rows wins; a 0
		/// to 10 row matches 10 but not 11. Returns null if none match.
		/// </summary>
		public MasterStrategyRecord Find( Int32 strategy, Int32 value )
		{
			foreach( MasterStrategyRecord record in _records)
			{
				if( record.strategy == strategy 
				   && record.start_value <= value 
				   && record.end_value >= value
					)
				{
					return record;
				}
			}
			return null;
		}
		public List<MasterStrategyRecord> FindAll ()
		{
			return _records;
		}
	}
}
