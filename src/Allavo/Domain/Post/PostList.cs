/*
 * Keeps the local mailbox of posts and a count tied to how many posts it holds. The constructor
 * parses raw response strings into posts. CoroutinePostLoadAPI sends the post numbers already held
 * so the server can leave them out, then removes the posts reported as deleted and merges the
 * returned ones through UpdatePost. Every add or remove resets the count to the list size, while
 * refreshing an existing post leaves it unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Post;




namespace Allavo.Domain.Post
{
    public class PostList
    {
        /// <summary>
        /// Set to _posts.Count by the constructor, by UpdatePost when it appends, and by
        /// RemovePost. SetNewCount also accepts any value from callers.
        /// </summary>
        private int _newPostNum = 0;
        private List<Post> _posts = new List<Post>();

        public PostList(string[] responses)
        {
            // Posts are added without checking for repeated numbers, and a null array throws on
            // Length.
            for (int i = 0; i < responses.Length; i++)
            {
                PostResponse res = new PostResponse();
                res.SetFromStrResponse(responses[i]);
                _posts.Add(new Post(res));
            }

            SetNewCount(_posts.Count);
        }

        /// <summary>
        /// メールボックス更新
        /// </summary>
        public IEnumerator CoroutinePostLoadAPI()
        {
            // 通信で取れないデータの除外リスト
            string gotPostNos = string.Empty;
            // Builds a comma-separated list of held post numbers. For posts numbered 3, 7 and 9 it
            // becomes 3,7,9; with no posts it stays empty.
            int num = _posts.Count;
            for (int i = 0; i < num; i++)
            {
                if (gotPostNos != string.Empty)
                {
                    gotPostNos += ",";
                }
                gotPostNos += _posts[i].No;
            }


            // メールボックス読み込み
            PostLoadAPIRequest requestParam = new PostLoadAPIRequest();
            requestParam.exclusionPostNos = gotPostNos;
            PostLoadAPI api = new PostLoadAPI();
            // In the callback, deletions run before updates, so a number that appears in both
            // lists ends up present again.
            api.Request(
                requestParam,
                (response) =>
                {
                    // 削除されたお知らせを削除
                    foreach (int postNo in response.deletedPostNos)
                    {
                        RemovePost(postNo);
                    }
                    // メールボックスを更新
                    UpdatePosts(response.postResponses);
                }
            );
            // Waits a frame at a time until the API reports completion.
            while (!api.IsCompleted)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// オブジェクト数設定
        /// </summary>
        public void SetNewCount(int num)
        {
            _newPostNum = num;
        }

        /// <summary>
        /// オブジェクト数を取得
        /// </summary>
        public int GetNewCount()
        {
            return _newPostNum;
        }

        /// <summary>
        /// メールボックス取得
        /// </summary>
        /// <param name="postNo">メールボックスID</param>
        public Post GetPost(int postNo)
        {
            // Returns the first post with a matching No, or null.
            int num = _posts.Count;
            for (int i = 0; i < num; i++)
            {
                Post get = _posts[i];
                if (get.No == postNo)
                {
                    return get;
                }
            }

            return null;
        }

        /// <summary>
        /// メールボックスリスト取得
        /// </summary>
        public List<Post> GetPosts()
        {
            return _posts;
        }


        /// <summary>
        /// お知らせボックスを上書き
        /// </summary>
        public void UpdatePost(string response)
        {
            // Null or empty strings are ignored and change nothing.
            if (string.IsNullOrEmpty(response) == true)
            {
                return;
            }

            PostResponse noticeResponse = new PostResponse();
            noticeResponse.SetFromStrResponse(response);

            // 存在すれば更新
            int num = _posts.Count;
            // A post with the same number is refreshed in place through Post.Constructor, which
            // also rebuilds its reward. The method then returns before the count is touched.
            for (int i = 0; i < num; i++)
            {
                Post edit = _posts[i];
                if (edit.No == noticeResponse.no)
                {
                    edit.Constructor(noticeResponse);
                    return;
                }
            }

            _posts.Add(new Post(noticeResponse));

            SetNewCount(_posts.Count);
        }

        /// <summary>
        /// お知らせボックスを上書き
        /// </summary>
        public void UpdatePosts(string[] responses)
        {
            // A null array is ignored. Each entry goes through UpdatePost, so empty strings are
            // skipped one by one.
            if (null == responses)
            {
                return;
            }

            for (int i = 0; i < responses.Length; ++i)
            {
                UpdatePost(responses[i]);
            }
        }

        /// <summary>
        /// メールボックスから削除する
        /// </summary>
        /// <param name="postNo">メールボックスID</param>
        public void RemovePost(int postNo)
        {
            int num = _posts.Count;
            for (int i = 0; i < num; i++)
            {
                Post delete = _posts[i];
                // Only the first match is removed before the count is reset. Returning right away
                // also keeps the loop from reading past the shortened list.
                if (delete.No == postNo)
                {
                    _posts.Remove(delete);
                    SetNewCount(_posts.Count);
                    return;
                }
            }
        }
    }
}
