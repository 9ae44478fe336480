/*
 * Holds one episode row built from five tab-separated columns; the title is stored raw and
 * expanded on read.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterStoryEpisodeRecord
	{
		private String _title;

		public MasterStoryEpisodeRecord( String[] data )
		{
			PartId = Int32.Parse( data[0] );
			ChapterId = Int32.Parse( data[1] );
			EpisodeId = Int32.Parse( data[2] );
			Title = data[3];
			SymbolCharacterId = Int32.Parse( data[4] );
		}
		
		// パートID
		public Int32 PartId { get; private set; }
		// チャプターID
		public Int32 ChapterId { get; private set; }
		// エピソードID
		public Int32 EpisodeId { get; private set; }
		// タイトル
		public String Title
		{ 
			get
			{
				// Literal backslash-n sequences from the table become real line breaks each time
				// the title is read.
				return _title.Replace("\\n", "\n");
			}
			private set
			{
				_title = value;
			}
		}
		// シンボルになるキャラID
		public Int32 SymbolCharacterId { get; private set; }
	}
}
