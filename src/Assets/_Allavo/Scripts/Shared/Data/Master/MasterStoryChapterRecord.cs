/*
 * Holds one chapter row: part ID, chapter ID, title and symbol character ID from columns 0 to 3;
 * the numeric columns throw on non-numeric text.
 */
using System;


namespace Allavo.Data.Master
{
	public class MasterStoryChapterRecord
	{
		public MasterStoryChapterRecord( String[] data )
		{
			PartId = Int32.Parse( data[0] );
			ChapterId = Int32.Parse( data[1] );
			Title = data[2];
			SymbolCharacterId = Int32.Parse( data[3] );
		}
		
		// パートID
		public Int32 PartId { get; private set; }
		// チャプターID
		public Int32 ChapterId { get; private set; }
		// タイトル
		public String Title { get; private set; }
		// シンボルになるキャラID
		public Int32 SymbolCharacterId { get; private set; }
	}
}
