/*
 * Wraps one chapter master record together with its episodes and an open flag. A chapter built
 * from master data starts open. SetIsNowOpen later closes it when it has no episodes or when its
 * first episode is not open, and it never reopens it. The parameterless constructor builds a
 * closed placeholder from fixed record values, and lookups return this placeholder when they miss.
 */
using System.Collections.Generic;

using Allavo.Data.Master;

namespace Allavo.Domain.Story
{
    /// <summary>チャプター</summary>
    public class StoryChapter
    {
        /* ========== //
        //  参照型  //
        // ========== */
        private MasterStoryChapterRecord _chapter;                              // ストーリーのマスターデータ
        /// <summary>
        /// Placeholder that GetEpisode returns when no ID matches, so episode lookups never return
        /// null.
        /// </summary>
        private StoryEpisode _nullEpisode = new StoryEpisode();                 // 空のエピソード
        private List<StoryEpisode> _episodeList = new List<StoryEpisode>();     // エピソードのリスト

        /* ========== //
        //  値型    //
        // ========== */
        private bool _isNowOpen;                                                // 現在出現中のストーリーか

        /// <summary>コンストラクタ</summary>
        /// <param name="chapter">ストーリーのマスターデータ</param>
        public StoryChapter(MasterStoryChapterRecord chapter)
        {
            _chapter = chapter;
            // A chapter built from master data counts as open until SetIsNowOpen decides
            // otherwise.
            _isNowOpen = true;  // マスタに保持しているか
        }

        /// <summary>コンストラクタ</summary>
        public StoryChapter()
        {
            // Fixed field values handed to the record constructor to form the placeholder
            // chapter's record.
            string[] records = new string[]{"-1", "-1", string.Empty, "0"};
            MasterStoryChapterRecord chapter = new MasterStoryChapterRecord(records);

            _chapter = chapter;
            _isNowOpen = false;
        }

        /// <summary>パートId</summary>
        public int PartId { get { return _chapter.PartId; } }

        /// <summary>チャプターId</summary>
        public int ChapterId { get { return _chapter.ChapterId; } }

        /// <summary>タイトル</summary>
        public string Title { get { return _chapter.Title; } }

        /// <summary>シンボルキャラクターのID</summary>
        public int SymbolCharacterId { get { return _chapter.SymbolCharacterId; } }

        /// <summary>現在出現中のストーリーか</summary>
        public bool IsNowOpen { get { return _isNowOpen; } }

        /// <summary>エピソードを追加する</summary>
        /// <param name="addEpisode">追加するエピソード</param>
        public void AddEpisode(StoryEpisode addEpisode)
        {
            // Episodes are kept in insertion order with no duplicate check. The first one added
            // decides the chapter's open state in SetIsNowOpen.
            _episodeList.Add(addEpisode);
        }

        /// <summary>エピソードを取得する</summary>
        /// <param name="episodeId">エピソードId</param>
        public StoryEpisode GetEpisode(int episodeId)
        {
            for (int i = 0; i < _episodeList.Count; i++)
            {
                if (_episodeList[i].EpisodeId == episodeId)
                {
                    return _episodeList[i];
                }
            }

            // No matching episode ID gives this chapter's closed placeholder episode.
            return _nullEpisode;
        }

        /// <summary>エピソードのリストを取得する</summary>
        public List<StoryEpisode> GetEpisodeList()
        {
            // Returns the live list, so callers that modify it change this chapter.
            return _episodeList;
        }

        /// <summary>現在出現中のストーリーかどうかを設定</summary>
        public void SetIsNowOpen()
        {
            // Only the first episode is checked. Episodes [closed, open] make the chapter closed,
            // while [open, closed] leave it open. The flag can only go from true to false here.
            if (_episodeList.Count >= 1)
            {
                if (!_episodeList[0].IsNowOpen) _isNowOpen = false;
            }
            else
            {
                _isNowOpen = false;
            }
        }
    }
}
