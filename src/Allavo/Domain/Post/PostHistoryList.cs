/*
 * Keeps the local list of post receipt histories, matched by HistoryId. The constructor seeds it
 * from an initial array. CoroutinePostHistoryAPI fetches histories and merges each one through
 * UpdatePostHistory, and AllLoaded becomes true once that callback has run. Lookups and removals
 * scan the list linearly and stop at the first matching HistoryId.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Post;



namespace Allavo.Domain.Post
{
    /// <summary>
    /// 受取履歴管理クラス
    /// </summary>
    public class PostHistoryList
    {
        private List<PostHistory> _postHistories = new List<PostHistory>();

        public PostHistoryList(PostHistoryResponse[] postHistoriyResponses)
        {
            // Set before the null check, so a list built from null still reports not loaded and
            // stays empty.
            AllLoaded = false;

            if (postHistoriyResponses == null)
            {
                return;
            }

            // Entries are added as given, without checking for repeated HistoryIds.
            foreach (PostHistoryResponse postHistoriyResponse in postHistoriyResponses)
            {
                PostHistory newPostHistory = new PostHistory(postHistoriyResponse);
                _postHistories.Add(newPostHistory);
            }
        }

        public bool AllLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// 受取履歴取得
        /// </summary>
        public IEnumerator CoroutinePostHistoryAPI()
        {
            // The request carries no parameters. The callback merges rather than replaces, so
            // local entries absent from the response stay in the list.
            PostHistoryAPIRequest requestParam = new PostHistoryAPIRequest();
            PostHistoryAPI api = new PostHistoryAPI();
            api.Request(
                requestParam,
                (response) =>
                {
                    // 受取履歴を更新
                    foreach (PostHistoryResponse postHistoryResponse in response.postHistoryResponses)
                    {
                        UpdatePostHistory(postHistoryResponse);
                    }

                    AllLoaded = true;
                }
            );
            // Yields a frame at a time until the API reports completion, so a caller that yields
            // on this coroutine resumes only after that point.
            while (!api.IsCompleted)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// 受取履歴取得
        /// </summary>
        /// <param name="historyId">お知らせボックスID</param>
        public PostHistory GetPostHistory(int historyId)
        {
            // Returns the first entry whose HistoryId matches, or null when none does.
            int num = _postHistories.Count;
            for (int i = 0; i < num; i++)
            {
                PostHistory get = _postHistories[i];
                if (get.HistoryId == historyId)
                {
                    return get;
                }
            }

            return null;
        }

        /// <summary>
        /// 受取履歴リスト取得
        /// </summary>
        public List<PostHistory> GetPostHistories()
        {
            return _postHistories;
        }

        /// <summary>
        /// 受取履歴を上書き
        /// </summary>
        public void UpdatePostHistory(PostHistoryResponse postHistoryResponse)
        {
            // 存在すれば更新
            int num = _postHistories.Count;
            // An existing entry is updated in place through Constructor, so the same PostHistory
            // object stays referenced. Only an unknown HistoryId appends a new entry.
            for (int i = 0; i < num; i++)
            {
                PostHistory edit = _postHistories[i];
                if (edit.HistoryId == postHistoryResponse.historyId)
                {
                    edit.Constructor(postHistoryResponse);
                    return;
                }
            }

            PostHistory addHistory = new PostHistory(postHistoryResponse);
            _postHistories.Add(addHistory);
        }

        /// <summary>
        /// 受取履歴を上書き
        /// </summary>
        public void UpdatePostHistory(PostHistory newPostHistory)
        {
            // Unlike the overload above, this puts the given object into the slot, so anyone
            // holding the old PostHistory keeps the old data.
            for (int i = 0; i < _postHistories.Count; ++i)
            {
                if (_postHistories[i].HistoryId == newPostHistory.HistoryId)
                {
                    _postHistories[i] = newPostHistory;
                    return;
                }
            }

            _postHistories.Add(newPostHistory);
        }

        /// <summary>
        /// お知らせローカルボックスからお知らせ履歴データを削除
        /// </summary>
        /// <param name="historyId">お知らせ履歴ボックスID</param>
        public void RemovePostHistory(int historyId)
        {
            // Removes only the first match. Returning at once also stops the loop from running on
            // after the list has shrunk.
            int num = _postHistories.Count;
            for (int i = 0; i < num; i++)
            {
                PostHistory delete = _postHistories[i];
                if (delete.HistoryId == historyId)
                {
                    _postHistories.Remove(delete);
                    return;
                }
            }
        }
    }
}
