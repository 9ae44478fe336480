/*
 * Wraps a master part record and its chapters, with a current chapter that starts as a
 * placeholder. Chapters are looked up by id, returning a placeholder or -1 on a miss. SetIsNowOpen
 * updates every chapter's open state before deciding the part's own. It closes the part when the
 * part has no chapters or its first chapter is closed.
 */
using UnityEngine;
using System.Collections.Generic;
using Allavo.Data.Master;

namespace Allavo.Domain.Event
{
	public class EventStoryPart
	{
		private MasterEventStoryPartRecord _part;
		private bool _isNowOpen;

		private EventStoryChapter _nullChapter = new EventStoryChapter();
		private List<EventStoryChapter> _chapterList = new List<EventStoryChapter>();

		public EventStoryPart(MasterEventStoryPartRecord part)
		{
            _part = part;
			NowChapter = _nullChapter;
			_isNowOpen = true;
		}

		/// <summary>
		/// Placeholder part built from fixed CSV fields; it starts closed.
		/// </summary>
		public EventStoryPart()
		{
			string[] null_csv ={"-1", string.Empty};
			MasterEventStoryPartRecord nullRecord = new MasterEventStoryPartRecord(null_csv);
			_part = nullRecord;
			NowChapter = _nullChapter;
			_isNowOpen = false;
        }

        public int EventId
        {
            get { return _part.EventId; }
        }

        public string Title
        {
            get { return _part.Title; }
        }

		public bool IsNowOpen
		{
			get { return _isNowOpen; }
		}

		public EventStoryChapter NowChapter { get; private set; }

		/// <summary>
		/// チャプター追加
		/// </summary>
		public void AddChapter(EventStoryChapter addChapter)
		{
			_chapterList.Add(addChapter);
		}

		/// <summary>
		/// チャプター取得
		/// </summary>
		public EventStoryChapter GetChapter(int chapterId)
		{
			int count = _chapterList.Count;
			for(int index = 0; index < count; ++index)
			{
				EventStoryChapter temp = _chapterList[index];
				if(temp.ChapterId == chapterId)
				{
					return temp;
				}
			}
			return _nullChapter;
		}

		/// <summary>
		/// チャプターリスト取得
		/// </summary>
		public List<EventStoryChapter> GetChapterList()
		{
			return _chapterList;
		}

		/// <summary>
		/// 現在のチャプター
		/// </summary>
		public void SetNowChapter(int chapterId)
		{
			int count = _chapterList.Count;
			for(int index = 0; index < count; ++index)
			{
				EventStoryChapter temp = _chapterList[index];
				if(temp.ChapterId == chapterId)
				{
					// No break, so a duplicate id resolves to the last match; no match leaves
					// NowChapter as it was.
					NowChapter = temp;
				}
			}
		}

		/// <summary>
		/// 配列番号取得
		/// </summary>
		public int GetIndexChapter(int chapterId)
		{
			int count = _chapterList.Count;
			for(int index = 0; index < count; ++index)
			{
				EventStoryChapter temp = _chapterList[index];
				if(temp.ChapterId == chapterId)
				{
					return index;
				}
			}
			// -1 means the id is not in the list.
			return -1;
		}

		/// <summary>
		/// 解放設定
		/// </summary>
		public void SetIsNowOpen()
		{
			int count = _chapterList.Count;
			for(int i = 0; i < count; ++i)
			{
				// Chapters must be updated first, because the check below reads the first
				// chapter's result.
				_chapterList[i].SetIsNowOpen();
			}
			// As in the chapter version, this only ever closes the part.
			if(_chapterList.Count >= 1)
			{
				if(!_chapterList[0].IsNowOpen)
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
