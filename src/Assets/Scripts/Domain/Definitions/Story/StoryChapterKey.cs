/*
 * Holds chapter key responses identified by part ID and chapter ID, and reports whether a given
 * chapter's key counts as unlocked. Entries are found by linear search. UpdateStoryChapterKey
 * inserts a new entry or replaces an existing one, while UpdateStoryChapterKeys swaps out the
 * whole list.
 */
using System;
using System.Collections.Generic;

using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Domain.Story
{
    /// <summary>ストーリーチャプターキー情報</summary>
    public class StoryChapterKey
    {
        /// <summary>ストーリーチャプターキー</summary>
        private List<StoryChapterKeyResponse> _storyKeys;

        /// <summary>コンストラクタ</summary>
        /// <param name="storyKeys">ストーリーチャプターキー中間テーブル</param>
        public StoryChapterKey(StoryChapterKeyResponse[] storyKeys)
        {
            // Copies the array into a fresh list so later single-entry updates can add to it.
            _storyKeys = new List<StoryChapterKeyResponse>();
            for (int i = 0; i < storyKeys.Length; i++)
            {
                _storyKeys.Add(storyKeys[i]);
            }
        }

        /// <summary>ストーリーチャプターキー中間テーブルを設定する</summary>
        /// <param name="storyKey">ストーリーチャプターキー中間テーブル</param>
        public void UpdateStoryChapterKey(StoryChapterKeyResponse storyKey)
        {
            // Insert-or-replace: an existing entry for the same part and chapter is looked up
            // first.
            StoryChapterKeyResponse response = GetStoryChapterKey(storyKey.partId, storyKey.chapterId);

            if (response == null)
            {
                _storyKeys.Add(storyKey);
            }
            else
            {
                // IndexOf finds the position of the same reference the search just returned, and
                // the new response takes its place.
                int idx = _storyKeys.IndexOf(response);
                _storyKeys[idx] = storyKey;
            }
        }

        /// <summary>ストーリーチャプターキー中間テーブルを更新する</summary>
        /// <param name="storyKeys">ストーリーチャプターキー中間テーブル</param>
        public void UpdateStoryChapterKeys(List<StoryChapterKeyResponse> storyKeys)
        {
            // Adopts the caller's list directly rather than copying it, so later updates here also
            // change that list.
            _storyKeys = storyKeys;
        }

        /// <summary>指定ストーリーを解除できるかどうかを確認する処理</summary>
        /// <param name="partId">パート番号</param>
        /// <param name="chapterId">チャプター番号</param>
        /// <returns>指定ストーリーを解除できるかどうか</returns>
        public bool IsLockStory(int partId, int chapterId)
        {
            // Returns true only when an entry exists and its unlockFlag is 1 or more. No entry, or
            // an unlockFlag of 0, both give false.
            StoryChapterKeyResponse storyKey = GetStoryChapterKey(partId, chapterId);

            // ストーリー解除情報データが存在しない場合はロックしている
            if (storyKey == null) return false;

            // ストーリーキー数値が1以上でなければ、ロック状態がfalseを返す
            bool isUnlock = (storyKey.unlockFlag >= 1) ? true : false;
            return isUnlock;
        }

        /// <summary>ストーリーチャプターキー中間テーブルを取得する</summary>
        /// <param name="partId">パートId番号</param>
        /// <param name="chapterId">チャプターId番号</param>
        public StoryChapterKeyResponse GetStoryChapterKey(int partId, int chapterId)
        {
            // Returns the first match. Null means no entry, and UpdateStoryChapterKey uses that to
            // choose insert over replace.
            for (int i = 0; i < _storyKeys.Count; i++)
            {
                if (_storyKeys[i].partId == partId && _storyKeys[i].chapterId == chapterId)
                {
                    return _storyKeys[i];
                }
            }

            return null;
        }
    }
}
