/*
 * Holds one part row: column 0 parsed as the part ID, column 1 as the title.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterStoryPartRecord
	{
		public MasterStoryPartRecord( String[] data )
		{
			PartId = Int32.Parse( data[0] );
			Title = data[1];
		}
		
		// パートID
		public Int32 PartId { get; private set; }
		// タイトル
		public String Title { get; private set; }
	}
}
