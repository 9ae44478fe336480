/*
 * Holds the parts of one event story, built by StoryDataFactory, and tracks which part is current.
 * Lookups that miss return a placeholder part instead of null. GetChapter and GetEpisode walk down
 * through NowPart and its NowChapter, so SetNowPart and the part's SetNowChapter must be called
 * first to reach real data.
 */
using System.Collections.Generic;
using Allavo.Domain.Story;
using UnityEngine;

namespace Allavo.Domain.Event
{
	public class EventStory
	{
		/// <summary>
		/// Placeholder returned on failed lookups and used as NowPart until SetNowPart finds a
		/// match.
		/// </summary>
		private EventStoryPart _nullPart = new EventStoryPart();
		private List<EventStoryPart> _partList = new List<EventStoryPart>();

		public EventStory(EventStoryType storyType, int eventId, bool isRemoveStory = false)
		{
			// 現在のイベントストーリーを生成
			StoryDataFactory eventStoryDataFactory = new StoryDataFactory();
			eventStoryDataFactory.InitEventStoryDataFactory(storyType, eventId, isRemoveStory);
			_partList = eventStoryDataFactory.GenerateEventStoryDataList();
			NowPart = _nullPart;
		}

		/// <summary>
		/// 現在のエピソード
		/// </summary>
		public EventStoryPart NowPart { get; private set; }

		/// <summary>
		/// パートデータを返却
		/// </summary>
		public EventStoryPart GetPart(int partId)
		{
			int count = _partList.Count;
			for(int i = 0; i < count; ++i)
			{
				if(_partList[i].EventId == partId)
				{
					return _partList[i];
				}
			}
			return _nullPart;
		}

		/// <summary>
		/// パートデータリストを返却
		/// </summary>
		public List<EventStoryPart> GetPartList()
		{
			return _partList;
		}

		/// <summary>
		/// 現在のパートデータを指定
		/// </summary>
		public void SetNowPart(int partId)
		{
			int count = _partList.Count;
			for(int i = 0; i < count; ++i)
			{
				// The loop does not stop at a match, so with duplicate ids the last one wins; no
				// match leaves NowPart unchanged.
				if(_partList[i].EventId == partId)
				{
					NowPart = _partList[i];
				}
			}
		}

		/// <summary>
		/// チャプターデータ：パート内から取得
		/// </summary>
		public EventStoryChapter GetChapter(int chapterId)
		{
			return NowPart.GetChapter(chapterId);
		}

		/// <summary>
		/// エピソードデータ：チャプター内から取得
		/// </summary>
		public EventStoryEpisode GetEpisode(int episodeId)
		{
			return NowPart.NowChapter.GetEpisode(episodeId);
		}
	}
}
