/*
 * Holds one episode row parsed from tab-split tokens, turning escaped line breaks in the title
 * into real ones when it is read.
 */
using System;

namespace Allavo.Data.Master
{
    public class MasterEventStoryEpisodeRecord
    {
        public MasterEventStoryEpisodeRecord(string[] data)
        {
            EventId = int.Parse(data[0]);
            ChapterId = int.Parse(data[1]);
			EpisodeId = int.Parse(data[2]);
            Title = data[3];
            SymbolCharacterId = int.Parse(data[4]);
        }

		public int EventId { get; private set; }		// イベントID
		public int ChapterId { get; private set; }		// チャプターID
		public int EpisodeId { get; private set; }		// エピソードID
		string _title;
		public string Title {				// タイトル
			get { 
				// The stored text keeps the two-character sequence backslash-n. Each read replaces
				// it with a newline, so callers never see the raw value.
				return _title.Replace("\\n", "\n");
			}
			private set {
				_title = value;
			}
		}
		public int SymbolCharacterId { get; private set; }	// チャプターで使うシンボルキャラクタ
    }
}
