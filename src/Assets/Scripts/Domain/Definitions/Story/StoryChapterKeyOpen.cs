/*
 * Sends an unlock request for one part and chapter. When the reply status is non-zero, it writes
 * the returned key into the global StoryChapterKey store and then runs the optional callback. Call
 * SetCallback before the request in order to be notified. A status of 0 leaves all state untouched
 * and skips the callback.
 */
using System;

using Amazing;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Domain.Story
{
    /// <summary>ストーリーチャプター解除処理</summary>
    public class StoryChapterKeyOpen
    {
        /* ========== //
        //  参照型    //
        // ========== */
        private Action _callback;   // 通信終了時に呼ぶコールバック

        /// <summary>ストーリーチャプター解除APIをリクエストする処理</summary>
        public void RequestStoryChapterKeyOpenAPI(int partId, int chapterId)
        {
            StoryChapterKeyOpenAPIRequest request = new StoryChapterKeyOpenAPIRequest();
            request.part_id = partId;
            request.chapter_id = chapterId;
            StoryChapterKeyOpenAPI api = new StoryChapterKeyOpenAPI();
            // A new API object is made per call, and the reply comes back through
            // CallbackStoryChapterKeyOpenAPI.
            api.Request(request, CallbackStoryChapterKeyOpenAPI);
        }

        /// <summary>ストーリーチャプター解除処理コールバック</summary>
        /// <param name="response">通信結果</param>
        private void CallbackStoryChapterKeyOpenAPI(StoryChapterKeyOpenResponse response)
        {
            // statusが0なら処理しない
            if (response.status == 0)
            {
                // A status of 0 stops here, so no key is stored and the callback is not run.
                return;
            }

            // データの更新
            GlobalData.Instance.StoryChapterKey.UpdateStoryChapterKey(response.storyChapterKeyResponse);

            // ここからが通信成功時の処理
            if (_callback != null)
            {
                // Runs after the global store is updated, so the callback sees the new key state.
                _callback();
            }
        }

        /// <summary>コールバックを設定する処理</summary>
        /// <param name="callback">通信終了時に呼ぶコールバック</param>
        public void SetCallback(Action callback)
        {
            _callback = callback;
        }
    }
}
