/*
 * Keeps the player's emblems in a main list and a second list of emblems to announce, both built
 * from EmblemResponse records. The constructor and UpdateEmblem(s) fill the main list by emblem
 * id, refreshing an existing entry or appending a new one. UpdateNoticeEmblem looks ids up in that
 * main list and appends the matches to the notice list. EmblemNotice later filters the notice list
 * by condition id, and DeleteNoticeEmblemList empties it after the popup closes. Emblems must
 * already be in the main list before their ids are passed to UpdateNoticeEmblem.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Emblem;

namespace Allavo.Domain.Emblem
{
	public class EmblemList
	{
        // エンブレムリスト
        private List<Emblem> _emblemList;
        // 獲得したエンブレムリスト
        private List<Emblem> _noticeEmblemList;

        public EmblemList(EmblemResponse[] responses)
        {
            // The notice list starts empty; only UpdateNoticeEmblem fills it.
            _noticeEmblemList = new List<Emblem>();
            _emblemList = new List<Emblem>();
            for(int i = 0; i < responses.Length; ++i)
            {
                Emblem emblem = new Emblem(responses[i]);
                _emblemList.Add(emblem);
            }
        }

        /// <summary>
        /// エンブレムアップデート
        /// </summary>
        public void UpdateEmblem(EmblemResponse response)
        {
            // Upsert by id: the first entry with the same id has its response replaced and the
            // method returns, so no duplicate is added; an unknown id is appended as a new Emblem.
            int count = _emblemList.Count;
            for(int i = 0; i < count; ++i)
            {
                if(_emblemList[i].EmblemId == response.emblemId)
                {
                    _emblemList[i].UpdateResponse(response);
                    return;
                }
            }
            _emblemList.Add(new Emblem(response));
        }

        /// <summary>
        /// エンブレムアップデート
        /// </summary>
        public void UpdateEmblems(EmblemResponse[] responses)
        {
            int responseSize = responses.Length;
            for(int i = 0; i < responseSize; ++i)
            {
                UpdateEmblem(responses[i]);
            }
        }

        /// <summary>
        /// True when any stored emblem has the id; this only tests presence in the list.
        /// </summary>
        public bool IsGetEmblem(int emblemId)
        {
            int count = _emblemList.Count;
            for(int i = 0; i < count; ++i)
            {
                if(_emblemList[i].EmblemId == emblemId)
                {
                    return true;
                }
            }
            return false;
        }

        public Emblem GetEmblem(int emblemId)
        {
            int count = _emblemList.Count;
            for(int i = 0; i < count; ++i)
            {
                if(_emblemList[i].EmblemId == emblemId)
                {
                    return _emblemList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// エンブレムIdを指定する
        /// </summary>
        public void UpdateNoticeEmblem(int emblemId)
        {
            Emblem emblem = GetEmblem(emblemId);
            _noticeEmblemList.Add(emblem);
        }

        /// <summary>
        /// Each response contributes only its emblemId, and the Emblem already stored in the main
        /// list is what gets queued.
        /// </summary>
        public void UpdateNoticeEmblem(EmblemResponse[] responses)
        {
            int size = responses.Length;
            for (int i = 0; i < size; ++i)
            {
                UpdateNoticeEmblem(responses[i].emblemId);
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later additions and the Clear from
        /// DeleteNoticeEmblemList.
        /// </summary>
        public List<Emblem> GetNoticeEmblemList()
        {
            return _noticeEmblemList;
        }

        /// <summary>
        /// Returns the first queued emblem whose condition id matches, or null when none does.
        /// </summary>
        public Emblem GetNoticeEmblem(int conditionId)
        {
            int count = _noticeEmblemList.Count;
            for(int i = 0; i < count; ++i)
            {
                if (_noticeEmblemList[i].EmblemConditionId == conditionId)
                {
                    return _noticeEmblemList[i];
                }
            }
            return null;
        }

        public void DeleteNoticeEmblemList()
        {
            _noticeEmblemList.Clear();
        }
	}
}
