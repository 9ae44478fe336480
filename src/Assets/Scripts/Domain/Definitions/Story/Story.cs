/*
 * Builds the whole story tree once, at construction, by having StoryDataFactory turn the master
 * data into a list of parts, and then answers lookups over that list. A current part is tracked.
 * Chapter and episode lookups go through that part and its current chapter, so SetNowPart (and the
 * part's SetNowChapter) must run first. Otherwise the lookups land on empty placeholder objects. A
 * missing part ID never yields null, because GetPart falls back to a placeholder part.
 */
using System.Collections.Generic;

using Amazing;
using Allavo;
using Allavo.Data.Master;

namespace Allavo.Domain.Story
{
    /// <summary>ストーリー全体を表すクラス</summary>
    public class Story
    {
        /* ========== //
        //  参照型  //
        // ========== */
        private StoryPart _nullPart = new StoryPart();      // 空のパート

        /* ========== //
        //  値型    //
        // ========== */
        /// <summary>パートのリスト</summary>
        private List<StoryPart> _partList = new List<StoryPart>();

        /// <summary>コンストラクタ</summary>
        /// <param name="isRemoveStory">過去のストーリーかどうか</param>
        public Story(bool isRemoveStory = false)
        {
            // ストーリーデータの生成
            StoryDataFactory factory = new StoryDataFactory();
            // The factory has to be initialised before generating, because generation reads the
            // master tables that InitStoryDataFactory stores.
            factory.InitStoryDataFactory(isRemoveStory);
            _partList = factory.GenerateStoryDataList();

            // 空のデータをセットしておく
            NowPart = _nullPart;
        }

        /// <summary>現在のパート</summary>
        public StoryPart NowPart { get; private set; }

        /// <summary>パートを取得する</summary>
        /// <param name="partId">パートID</param>
        public StoryPart GetPart(int partId)
        {
            for (int i = 0; i < _partList.Count; i++)
            {
                if (_partList[i].PartId == partId)
                {
                    return _partList[i];
                }
            }

            // An unknown ID returns the shared placeholder part instead of null, so callers can
            // read properties without a null check.
            return _nullPart;
        }

        /// <summary>パートのリストを取得する</summary>
        public List<StoryPart> GetPartList()
        {
            // Returns the internal list itself, so any change a caller makes affects this Story.
            return _partList;
        }

        /// <summary>現在のパートを設定</summary>
        /// <param name="partId">パートID</param>
        public void SetNowPart(int partId)
        {
            // The loop has no break, so if two parts share an ID the last one wins. With no match,
            // NowPart keeps its previous value.
            for (int i = 0; i < _partList.Count; i++)
            {
                if (_partList[i].PartId == partId)
                {
                    NowPart = _partList[i];
                }
            }
        }

        /// <summary>現在のチャプターを取得する</summary>
        /// <param name="chapterId">チャプターID</param>
        public StoryChapter GetChapter(int chapterId)
        {
            return NowPart.GetChapter(chapterId);
        }

        /// <summary>現在のエピソードを取得する</summary>
        /// <param name="episodeId">エピソードID</param>
        public StoryEpisode GetEpisode(int episodeId)
        {
            // Depends on both NowPart and its NowChapter. Until they are set, this searches the
            // empty placeholder chapter and gets back its placeholder episode.
            return NowPart.NowChapter.GetEpisode(episodeId);
        }
    }
}
