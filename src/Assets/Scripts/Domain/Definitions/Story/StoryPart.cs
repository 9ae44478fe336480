/*
 * Holds one part master record, its chapters, a current-chapter pointer and an open flag. The
 * factory adds the chapters. SetIsNowOpen first recomputes each chapter's flag and then closes the
 * part when it has no chapters or its first chapter is closed. NowChapter starts at a placeholder
 * chapter and changes only through SetNowChapter. Failed chapter lookups return that same
 * placeholder instead of null.
 */
using System.Collections.Generic;

using Allavo.Data.Master;

namespace Allavo.Domain.Story
{
    /// <summary>パート</summary>
    public class StoryPart
    {
        /* ========== //
        //  参照型  //
        // ========== */
        private MasterStoryPartRecord _part;                                    // ストーリーのマスターデータ
        /// <summary>
        /// Shared placeholder that serves both as the starting NowChapter and as the result of
        /// failed lookups.
        /// </summary>
        private StoryChapter _nullChapter = new StoryChapter();                 // 空のチャプター
        private List<StoryChapter> _chapterList = new List<StoryChapter>();     // チャプターのリスト

        /* ========== //
        //  値型    //
        // ========== */
        private bool _isNowOpen;                                                // 現在出現中のストーリーか

        /// <summary>コンストラクタ</summary>
        /// <param name="part">ストーリーのマスターデータ</param>
        public StoryPart(MasterStoryPartRecord part)
        {
            _part = part;

            // 空のデータをセットしておく
            NowChapter = _nullChapter;
            // A part built from master data counts as open until SetIsNowOpen decides otherwise.
            _isNowOpen = true;  // マスタに保持しているか
        }

        /// <summary>コンストラクタ</summary>
        public StoryPart()
        {
            // Fixed field values for the placeholder part's record. A part built this way starts
            // closed.
            string[] records = new string[]{"-1", string.Empty};
            MasterStoryPartRecord part = new MasterStoryPartRecord(records);

            _part = part;
            NowChapter = _nullChapter;
            _isNowOpen = false;
        }

        /// <summary>パートId</summary>
        public int PartId { get { return _part.PartId; } }

        /// <summary>タイトル</summary>
        public string Title { get { return _part.Title; } }

        /// <summary>現在出現中のストーリーか</summary>
        public bool IsNowOpen { get { return _isNowOpen; } }

        /// <summary>現在のチャプター</summary>
        public StoryChapter NowChapter { get; private set; }

        /// <summary>チャプターを追加する</summary>
        /// <param name="addChapter">追加するチャプター</param>
        public void AddChapter(StoryChapter addChapter)
        {
            // No duplicate check. GetChapter and GetIndexChapter return the first chapter with a
            // matching ID.
            _chapterList.Add(addChapter);
        }

        /// <summary>チャプターを取得する</summary>
        /// <param name="chapterId">チャプターId</param>
        public StoryChapter GetChapter(int chapterId)
        {
            for (int i = 0; i < _chapterList.Count; i++)
            {
                if (_chapterList[i].ChapterId == chapterId)
                {
                    return _chapterList[i];
                }
            }

            // An unknown chapter ID gives the placeholder chapter, whose own lookups then return
            // placeholder episodes.
            return _nullChapter;
        }

        /// <summary>チャプターのリストを取得する</summary>
        public List<StoryChapter> GetChapterList()
        {
            // Returns the live list, so callers that modify it change this part.
            return _chapterList;
        }

        /// <summary>現在のチャプターを設定</summary>
        /// <param name="chapterId">チャプターID</param>
        public void SetNowChapter(int chapterId)
        {
            // The loop has no break, so the last chapter with a matching ID wins. With no match,
            // NowChapter keeps its previous value.
            for (int i = 0; i < _chapterList.Count; i++)
            {
                if (_chapterList[i].ChapterId == chapterId)
                {
                    NowChapter = _chapterList[i];
                }
            }
        }

        /// <summary>指定チャプターのindexを取得する</summary>
        /// <param name="chapterId">チャプターId</param>
        public int GetIndexChapter(int chapterId)
        {
            // The factory uses -1 as the signal to create and add the chapter.
            for (int i = 0; i < _chapterList.Count; i++)
            {
                if (_chapterList[i].ChapterId == chapterId) return i;
            }

            return -1;
        }

        /// <summary>現在出現中のパートかどうかを設定</summary>
        public void SetIsNowOpen()
        {
            // Chapters are evaluated first, because otherwise the first chapter's flag would still
            // hold its constructor value of true.
            for (int i = 0; i < _chapterList.Count; i++)
            {
                _chapterList[i].SetIsNowOpen();
            }

            // Only the first chapter is checked. Chapters [closed, open] make the part closed, and
            // a part with no chapters is closed as well. The flag can only go from true to false.
            if (_chapterList.Count >= 1)
            {
                if (!_chapterList[0].IsNowOpen) _isNowOpen = false;
            }
            else
            {
                _isNowOpen = false;
            }
        }
    }
}
