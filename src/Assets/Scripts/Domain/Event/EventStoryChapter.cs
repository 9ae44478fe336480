/*
 * Wraps a master chapter record and the episodes assigned to it. Real chapters start open, and
 * SetIsNowOpen can only close them, when they have no episodes or their first episode is closed.
 * GetEpisode returns a placeholder episode instead of null when the id is missing.
 */
using Allavo.Data.Master;
using System.Collections.Generic;

namespace Allavo.Domain.Event
{
	public class EventStoryChapter
	{
		private MasterEventStoryChapterRecord _chapter;
		private bool _isNowOpen;

        private EventStoryEpisode _nullEpisode = new EventStoryEpisode();
		private List<EventStoryEpisode> _episodeList = new List<EventStoryEpisode>();

		public EventStoryChapter(MasterEventStoryChapterRecord chapter)
		{
            _chapter = chapter;
            _isNowOpen = true;
		}

		/// <summary>
		/// Placeholder chapter built from fixed CSV fields so its getters work without null checks;
		/// it starts closed.
		/// </summary>
		public EventStoryChapter()
		{
			string[] null_csv = {"-1", "-1", string.Empty, "0"};
			MasterEventStoryChapterRecord nullRecord = new MasterEventStoryChapterRecord(null_csv);
			_chapter = nullRecord;
			_isNowOpen = false;
		}

        public int EventId
        {
            get { return _chapter.EventId; }
        }

        public int ChapterId
        {
            get { return _chapter.ChapterId; }
        }

        public string Title
        {
            get { return _chapter.Title; }
        }

		public int SymbolCharacterId
		{
			get { return _chapter.SymbolCharacterId; }
		}

		public bool IsNowOpen
		{
			get { return _isNowOpen; }
		}

		/// <summary>
		/// エピソードを追加：Storyから振り分け
		/// </summary>
		public void AddEpisode(EventStoryEpisode addEpisode)
		{
			// Episodes keep the order they are added in, and SetIsNowOpen treats index 0 as the
			// first.
			_episodeList.Add(addEpisode);
		}

		/// <summary>
		/// エピソード取得
		/// </summary>
		public EventStoryEpisode GetEpisode(int episodeId)
		{
			int count = _episodeList.Count;
            for(int index = 0; index < count; ++index)
			{
				EventStoryEpisode temp = _episodeList[index];
				if(temp.EpisodeId == episodeId)
				{
					return temp;
				}
			}
			return _nullEpisode;
		}

		/// <summary>
		/// エピソードリスト取得
		/// </summary>
		public List<EventStoryEpisode> GetEpisodeList()
		{
			return _episodeList;
		}

		/// <summary>
		/// 解放設定
		/// </summary>
		public void SetIsNowOpen()
		{
			// Call after all episodes are added; this never sets the flag back to true.
			if(_episodeList.Count >= 1)
			{
				if(!_episodeList[0].IsNowOpen)
				{
					_isNowOpen = false;
				}
			}
			else
			{
				_isNowOpen = false;
			}
		}
    }
}
