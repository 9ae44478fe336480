/*
 * Holds one chapter row parsed from tab-split tokens.
 */
namespace Allavo.Data.Master
{
    public class MasterEventStoryChapterRecord
    {
        /// <summary>
        /// Title stays raw text. The other three columns throw FormatException if not numeric.
        /// </summary>
        public MasterEventStoryChapterRecord(string[] data)
        {
            EventId = int.Parse(data[0]);
            ChapterId = int.Parse(data[1]);
            Title = data[2];
            SymbolCharacterId = int.Parse(data[3]);
        }
        
		public int EventId { get; private set; }		// イベントID
		public int ChapterId { get; private set; }		// チャプターID
		public string Title { get; private set; }		// タイトル
		public int SymbolCharacterId { get; private set; }	// チャプターで使うシンボルキャラクタ
    }
}
