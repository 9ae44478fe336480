/*
 * Shows the history of received posts in a scroll list inside a panel. `Initialize` sets up the
 * scroll manager once and hides the panel. `Open` shows the panel with its contents hidden and
 * starts a coroutine. The coroutine loads the history from the API when it is not fully loaded,
 * rebuilds the sorted list, scrolls to the top and then reveals the contents. Each row is filled
 * by PostReceiveLogView from its PostHistory.
 */
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Post;
using Allavo.View.Gadget;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using UnityEngine;

namespace Allavo.View.Post
{
    public class PostReceiveLogListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _postReceiveScrollManager = null;
        public ScrollManager PostReceiveScrollManager {
            get {
                return this._postReceiveScrollManager;
            }
        }

        [SerializeField]
        private GameObject _contentsObject = null;

        [SerializeField]
        private GameObject _postNoneObject = null;


        /// <summary>
        /// ビューの初期化
        /// </summary>
        public void Initialize()
        {
            // The IsInitialize guard keeps repeated calls from setting up the scroll manager
            // again. The panel is still deactivated on every call.
            if (!_postReceiveScrollManager.IsInitialize)
            {
                _postReceiveScrollManager.Initialize(12, 1);
                _postReceiveScrollManager.SetUpdateCallback(
                    (obj, objParam) =>
                    {
                        // objParam is the PostHistory that was passed to UpdateObject in
                        // AddReveiceLog.
                        var postHistory = (PostHistory)objParam;
                        PostReceiveLogView postReceiveLogView = obj.GetComponent<PostReceiveLogView>();
                        postReceiveLogView.SetReceiveLogData(this, postHistory);
                    });
                _postNoneObject.SetActive(true);
            }

            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// 閉じるボタンを押した時の処理
        /// </summary>
        public void OnClickClose()
        {
            Singleton<AudioManager>.Instance.PlaySE((int)SeId.Cancel);

            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            this.gameObject.SetActive(true);

            // The contents stay hidden until the coroutine has rebuilt the list.
            _contentsObject.SetActive(false);

            // Unity cannot start a coroutine on an inactive GameObject, so the panel must be
            // activated first.
            StartCoroutine(CoroutineRequestPostHistoryAPI());
        }


        /// <summary>
        /// ポストの更新API通信を行うコルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator CoroutineRequestPostHistoryAPI()
        {
            // The API is requested only while the history is not fully loaded; otherwise the data
            // already in GlobalData is used.
            if (!GlobalData.Instance.PostHistoryList.AllLoaded)
            {
                yield return GlobalData.Instance.PostHistoryList.CoroutinePostHistoryAPI();
            }

            SortReceiveLog();
            this.PostReceiveScrollManager.SetScrollPos(0);
            this.PostReceiveScrollManager.StartScroll();

            _contentsObject.SetActive(true);
        }


        /// <summary>
        /// 受け取りログを追加する
        /// </summary>
        /// <param name="postHistory">ポスト履歴</param>
        public void AddReveiceLog(PostHistory postHistory)
        {
            // The slot is looked up for this history and the history is written into it.
            var objectIndex = _postReceiveScrollManager.GetObjectIndex(postHistory);
            _postReceiveScrollManager.UpdateObject(objectIndex, postHistory, true, true);

            _postNoneObject.SetActive(false);
        }


        /// <summary>
        /// ポスト履歴のソート
        /// </summary>
        public void SortReceiveLog()
        {
            _postReceiveScrollManager.ClearObject();

            // The histories are copied into a new array so GlobalData's list is not reordered.
            // They are sorted by ReceiveTime, and ties are sorted by HistoryId.
            var sortedPostHistories = new List<PostHistory>(GlobalData.Instance.PostHistoryList.GetPostHistories()).ToArray();
            // 表示のソート
            sortedPostHistories.Sort((c) => c.ReceiveTime, (c) => c.HistoryId, true);

            foreach (var postHistory in sortedPostHistories)
            {
                AddReveiceLog(postHistory);
            }
        }
    }
}
