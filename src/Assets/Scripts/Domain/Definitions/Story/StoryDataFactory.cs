/*
 * Turns flat story master rows into a tree of parts, chapters and episodes, with one variant for
 * main stories and one for event stories. Each Init method loads only its own master tables from
 * MasterDataManager, so it must run before the matching Generate method. Each row is filtered, its
 * part and chapter are created the first time they are seen, and an episode is appended with clear
 * and time-window flags. A final pass pushes open flags up from episodes to chapters to parts. For
 * event stories, filtering can also add new user story entries as a side effect.
 */
using System;
using System.Collections.Generic;

using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Domain.Story
{
    /// <summary>ストーリーデータを生成するファクトリークラス</summary>
    public class StoryDataFactory
    {
        /* ========== //
        //  参照型  //
        // ========== */
        private MasterStory _masterStory;                       // ストーリーのマスターデータ
        private MasterStoryPart _masterPart;                    // パートのマスターデータ
        private MasterStoryChapter _masterChapter;              // チャプターのマスターデータ
        private MasterStoryEpisode _masterEpisode;              // エピソードのマスターデータ

        private MasterEventStory _masterEventStory;             // イベントストーリーのマスターデータ
        private MasterEventStoryPart _masterEventPart;          // イベントパートのマスターデータ
        private MasterEventStoryChapter _masterEventChapter;    // イベントチャプターのマスターデータ
        private MasterEventStoryEpisode _masterEventEpisode;    // イベントエピソードのマスターデータ

        /* ========== //
        //  値型    //
        // ========== */
        private bool _isRemovalStory;                           // 過去のストーリーかどうか

        /// <summary>
        /// Read only by the event path, to decide which rows the user has not yet seen may still be
        /// shown.
        /// </summary>
        private EventStoryType _eventStoryType;                 // イベントストーリーのタイプ
        private int _eventId;                                   // イベントのID

        /// <summary>コンストラクタ</summary>
        public StoryDataFactory()
        {
        }

        /// <summary>ストーリーデータの取得準備</summary>
        public void InitStoryDataFactory(bool isRemoveStory = false)
        {
            MasterDataManager dataManager = Singleton<MasterDataManager>.Instance;

            _masterStory = dataManager.MasterStory;
            _masterPart = dataManager.MasterStoryPart;
            _masterChapter = dataManager.MasterStoryChapter;
            _masterEpisode = dataManager.MasterStoryEpisode;

            // Read by CheckStoryData. The event init stores it too, but CheckEventStoryData never
            // reads it.
            _isRemovalStory = isRemoveStory;
        }

        /// <summary>イベントストーリーデータの取得準備</summary>
        public void InitEventStoryDataFactory(EventStoryType evStoryType, int eventId, bool isRemoveStory = false)
        {
            // マスターデータマネージャの取得
            MasterDataManager dataManager = Singleton<MasterDataManager>.Instance;

            _masterEventStory = dataManager.MasterEventStory;
            _masterEventPart = dataManager.MasterEventStoryPart;
            _masterEventChapter = dataManager.MasterEventStoryChapter;
            _masterEventEpisode = dataManager.MasterEventStoryEpisode;

            _isRemovalStory = isRemoveStory;

            _eventStoryType = evStoryType;
            _eventId = eventId;
        }

        /// <summary>ストーリーデータを生成する</summary>
        public List<StoryPart> GenerateStoryDataList()
        {
            List<MasterStoryRecord> storyRecords = _masterStory.GetRecordList();
            List<StoryPart> partList = new List<StoryPart>();

            // Rows are processed in master order, so parts, chapters and episodes appear in the
            // order their first rows occur.
            for (int currentNum = 0; currentNum < storyRecords.Count; currentNum++)
            {
                MasterStoryRecord masterStory = storyRecords[currentNum];

                // 条件を満たしていないならスキップ
                if (!CheckStoryData(masterStory))
                {
                    continue;
                }

                // 配列に格納されていなかったら、新たに作成して格納、indexを上書きする
                int indexPart = GetIndexPart(partList, masterStory.PartId);

                // The first row of a new part creates it. IndexOf then gives its position, which
                // is the last index of the list.
                if (indexPart < 0)
                {
                    MasterStoryPartRecord tblPart = _masterPart.Find(masterStory.PartId);
                    StoryPart part = new StoryPart(tblPart);
                    partList.Add(part);
                    indexPart = partList.IndexOf(part);
                }

                // indexChapter only tests whether the chapter exists yet; the chapter itself is
                // fetched again by ID below.
                int indexChapter = partList[indexPart].GetIndexChapter(masterStory.ChapterId);

                if (indexChapter < 0)
                {
                    MasterStoryChapterRecord tblChapter = _masterChapter.Find(masterStory.PartId, masterStory.ChapterId);
                    StoryChapter chapter = new StoryChapter(tblChapter);
                    partList[indexPart].AddChapter(chapter);
                    indexChapter = partList[indexPart].GetIndexChapter(masterStory.ChapterId);
                }

                MasterStoryEpisodeRecord tblEpisode = _masterEpisode.Find(masterStory.PartId, masterStory.ChapterId, masterStory.EpisodeId);

                // Clear state is read from the user store, keyed by the story ID.
                bool isClear = GlobalData.Instance.StoryUser.IsClearStory(masterStory.StoryId);
                // True only while the current time falls inside the row's start and end times.
                bool isNowOpen = IsNowOpenDate(masterStory.StartTime, masterStory.EndTime);
                StoryEpisode episode = new StoryEpisode(masterStory, tblEpisode, isNowOpen, isClear);

                StoryChapter nowChapter = partList[indexPart].GetChapter(masterStory.ChapterId);
                nowChapter.AddEpisode(episode);
            }

            // Must run after every episode has been added, because a chapter's open state depends
            // on its first episode and a part's on its first chapter.
            for (int currentNum = 0; currentNum < partList.Count; currentNum++)
            {
                partList[currentNum].SetIsNowOpen();
            }

            return partList;
        }

        /// <summary>イベントストーリーデータを生成する</summary>
        public List<EventStoryPart> GenerateEventStoryDataList()
        {
            // Same build as the main path, but parts are keyed by EventId instead of PartId.
            List<MasterEventStoryRecord> storyRecords = _masterEventStory.GetRecordList();
            List<EventStoryPart> partList = new List<EventStoryPart>();

            for (int currentNum = 0; currentNum < storyRecords.Count; currentNum++)
            {
                MasterEventStoryRecord masterStory = storyRecords[currentNum];

                // 条件を満たしていないならスキップ
                if (!CheckEventStoryData(masterStory))
                {
                    continue;
                }

                // 配列に格納されていなかったら、新たに作成して格納、indexを上書きする
                int indexPart = GetIndexEventPart(partList, masterStory.EventId);

                if (indexPart < 0)
                {
                    MasterEventStoryPartRecord tblPart = _masterEventPart.Find(masterStory.EventId);
                    EventStoryPart part = new EventStoryPart(tblPart);
                    partList.Add(part);
                    indexPart = partList.IndexOf(part);
                }

                int indexChapter = partList[indexPart].GetIndexChapter(masterStory.ChapterId);

                if (indexChapter < 0)
                {
                    MasterEventStoryChapterRecord tblChapter = _masterEventChapter.Find(masterStory.EventId, masterStory.ChapterId);
                    EventStoryChapter chapter = new EventStoryChapter(tblChapter);
                    partList[indexPart].AddChapter(chapter);
                    indexChapter = partList[indexPart].GetIndexChapter(masterStory.ChapterId);
                }

                MasterEventStoryEpisodeRecord tblEpisode = _masterEventEpisode.Find(masterStory.EventId, masterStory.ChapterId, masterStory.EpisodeId);

                // Clear state for event stories uses EventStoryId against the same user store that
                // main stories use.
                bool isClear = GlobalData.Instance.StoryUser.IsClearStory(masterStory.EventStoryId);
                bool isNowOpen = IsNowOpenDate(masterStory.StartTime, masterStory.EndTime);
                EventStoryEpisode episode = new EventStoryEpisode(masterStory, tblEpisode, isNowOpen, isClear);

                EventStoryChapter nowChapter = partList[indexPart].GetChapter(masterStory.ChapterId);
                nowChapter.AddEpisode(episode);
            }

            for (int currentNum = 0; currentNum < partList.Count; currentNum++)
            {
                partList[currentNum].SetIsNowOpen();
            }

            return partList;
        }

        /// <summary>取得する各種ストーリーデータが適正か調べる</summary>
        private bool CheckStoryData(MasterStoryRecord data)
        {
            // Every check runs, and any one that fails sets the result to false. For example, when
            // viewing past stories, a row with StoryId 0 is dropped once story 0 is cleared, even
            // if it has appeared.
            bool isCorrect = true;

            // 過去のストーリー表示時、0番のストーリーをクリア済みなら表示しない
            if (_isRemovalStory && data.StoryId == 0)
            {
                bool isClear = GlobalData.Instance.StoryUser.IsClearStory(0);
                if (isClear) isCorrect = false;
            }

            // そのストーリーが現れているか確認
            bool isAppear = GlobalData.Instance.StoryUser.IsAppearStory(data.StoryId);
            if (!isAppear) isCorrect = false;

            // 各テーブルに存在しているか確認
            if (!_masterPart.IsExist(data.PartId)) isCorrect = false;
            if (!_masterChapter.IsExist(data.PartId, data.ChapterId)) isCorrect = false;
            if (!_masterEpisode.IsExist(data.PartId, data.ChapterId, data.EpisodeId)) isCorrect = false;

            return isCorrect;
        }

        /// <summary>取得する各種ストーリーデータが適正か調べる</summary>
        private bool CheckEventStoryData(MasterEventStoryRecord data)
        {
            bool isCorrect = true;

            // そのストーリーが現れているか確認
            bool isAppear = GlobalData.Instance.StoryUser.IsAppearStory(data.EventStoryId);
            // A row the user has not seen may still be accepted by CheckNonAppearEvent, which can
            // also register a user entry for it. The table checks below can still reject the row
            // afterwards, and in that case the entry stays registered.
            if (!isAppear) isCorrect = CheckNonAppearEvent(data);

            // 各テーブルに存在しているか確認
            if (!_masterEventPart.IsExist(data.EventId)) isCorrect = false;
            if (!_masterEventChapter.IsExist(data.EventId, data.ChapterId)) isCorrect = false;
            if (!_masterEventEpisode.IsExist(data.EventId, data.ChapterId, data.EpisodeId)) isCorrect = false;

            return isCorrect;
        }

        /// <summary>指定された時間帯が現在の時間かどうかを判定する</summary>
        private bool IsNowOpenDate(string startTime, string endTime)
        {
            // Returns true only when the current time is between the two times.
            bool isStoryTime = TimeUtil.IsTimeOfBetween(startTime, endTime, null);
            if (!isStoryTime) return false;

            return true;
        }

        /// <summary>まだ現れていないイベントかどうかチェックする</summary>
        private bool CheckNonAppearEvent(MasterEventStoryRecord data)
        {
            bool isCorrect = true;

            // Only rows of the event this factory was initialised with can be accepted this way;
            // unseen rows from any other event stay hidden.
            if (_eventId == data.EventId)
            {
                switch (_eventStoryType)
                {
                    // For the event map type, every unseen episode of the event is shown and
                    // registered for the user.
                    case EventStoryType.EventMap:
                        CreateNewStory(data.EventStoryId);
                        break;

                    // For the birthday type, only episode 1 is registered and shown; later unseen
                    // episodes are dropped.
                    case EventStoryType.Birthday:
                        // バースデーイベントは最初のエピソードだけ表示させる
                        if (data.EpisodeId == 1) CreateNewStory(data.EventStoryId);
                        else isCorrect = false;
                        break;

                    default:
                        // Any other event story type hides unseen rows.
                        isCorrect = false;
                        break;
                }
            }
            else
            {
                isCorrect = false;
            }

            return isCorrect;
        }

        /// <summary>まだAPIから受け取っていないストーリーの新規ユーザーに作る</summary>
        private void CreateNewStory(int storyId)
        {
            // Registers a fresh user entry for the story with both its clear flag and its unlock
            // flag off.
            StoryResponse response = new StoryResponse();
            response.storyId = storyId;
            response.clearFlag = FlagState.OFF;
            response.unlockFlag = FlagState.OFF;
            GlobalData.Instance.StoryUser.UpdateStoryUser(response);
        }

        /// <summary>指定partIdのindexを取得する</summary>
        private int GetIndexPart(List<StoryPart> part, int partId)
        {
            // Linear search by part ID. -1 tells the generator that the part still has to be
            // created.
            for (int i = 0; i < part.Count; i++)
            {
                if (part[i].PartId == partId) return i;
            }

            return -1;
        }

        /// <summary>指定partIdのindexを取得する</summary>
        private int GetIndexEventPart(List<EventStoryPart> part, int partId)
        {
            for (int i = 0; i < part.Count; i++)
            {
                // Matches on EventId, which plays the role of the part ID for event stories.
                if (part[i].EventId == partId) return i;
            }

            return -1;
        }
    }
}
