/*
 * Issues HTTP GET and POST requests with Unity's WWW from a component. GET is a coroutine the
 * caller runs: it waits for completion or an optional real-time limit, then hands the WWW to the
 * callback whether or not it finished. POST starts its own coroutine and splits the outcome into
 * success and failure callbacks. Each new request replaces the one RequestProgress reports on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Amazing.Unity
{
    // HTTP 通信 (WWW)
    public class NetworkManager : SingletonMonoBehaviour<NetworkManager>
    {
        private WWW _www;

        // 最後に開始したリクエストの進捗 (0～1)
        public float RequestProgress
        {
            get { return _www == null ? 0f : _www.progress; }
        }

        // GET。完了するまで待ってから callback を呼ぶ
        public IEnumerator Request(string url, Action<WWW> callback)
        {
            return Request(url, callback, 0f);
        }

        // timeOutSec (0 以下は無制限) を過ぎたら未完了のまま callback を呼ぶ
        public IEnumerator Request(string url, Action<WWW> callback, float timeOutSec)
        {
            WWW www = new WWW(url);
            _www = www;
            // Real time since startup keeps counting when Time.timeScale is zero; timeOutSec 30 at
            // 100 s gives a limit of 130 s.
            float limit = Time.realtimeSinceStartup + timeOutSec;
            while (!www.isDone && (timeOutSec <= 0f || Time.realtimeSinceStartup < limit))
            {
                yield return null;
            }
            // Callers must test isDone and error, since a timed-out request arrives here
            // unfinished.
            callback(www);
        }

        // POST。成功時 onSuccess、エラー時 onFail
        public void RequestPost(string url, byte[] data, Dictionary<string, string> headers, Action<WWW> onSuccess, Action onFail)
        {
            StartCoroutine(RequestPostCoroutine(url, data, headers, onSuccess, onFail));
        }

        private IEnumerator RequestPostCoroutine(string url, byte[] data, Dictionary<string, string> headers, Action<WWW> onSuccess, Action onFail)
        {
            WWW www = new WWW(url, data, headers);
            _www = www;
            // No time limit applies here; the coroutine waits until WWW reports done.
            while (!www.isDone)
            {
                yield return null;
            }
            if (www.error == null)
            {
                onSuccess(www);
            }
            else
            {
                Debug.LogWarning("RequestPost error: " + url + " " + www.error);
                onFail();
            }
        }
    }
}
