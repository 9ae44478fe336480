/*
 * Holds one strategy row: strategy number and the inclusive start and end of its range from
 * columns 0 to 2, then the name.
 */
using System;


namespace Allavo.Data.Master
{
	public class MasterStrategyRecord
	{
		public MasterStrategyRecord( String[] data )
		{
			strategy = Int32.Parse( data[0] );
			start_value = Int32.Parse( data[1] );
			end_value = Int32.Parse( data[2] );
			name = data[3];
		}
		
		public Int32 strategy { get; private set; }

		public Int32 start_value { get; private set; }

		public Int32 end_value { get; private set; }

		public String name { get; private set; }
	}
}
