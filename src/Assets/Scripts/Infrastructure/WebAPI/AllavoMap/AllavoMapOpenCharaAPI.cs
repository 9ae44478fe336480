/*
 * Sends the allavo_map/open_chara POST and returns the parsed reply through a callback. Request
 * must run first, since it stores the callback that OnCompleted invokes once JsonUtility has
 * turned the reply text into AllavoMapOpenCharaAPIResponse; the request and response shapes are
 * declared alongside.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.AllavoMap
{
    public class AllavoMapOpenCharaAPI : BaseAPI
    {
        public const string path = "allavo_map/open_chara";

        /// <summary>
        /// Each instance holds one callback, so calling Request again replaces the earlier one.
        /// </summary>
        private System.Action<AllavoMapOpenCharaAPIResponse> _callback = null;

        public AllavoMapOpenCharaAPI() : base() { }

        public void Request(AllavoMapOpenCharaAPIRequest param, System.Action<AllavoMapOpenCharaAPIResponse> callback)
        {
            _callback = callback;
            // path has no leading slash, so the configured base must end with one for the two to
            // join correctly.
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new AllavoMapOpenCharaAPIResponse();
            response = JsonUtility.FromJson<AllavoMapOpenCharaAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class AllavoMapOpenCharaAPIRequest : RequestParameter
    {
        public int charaId;
        public int targetCharaId;
        public int depthIndex;
        public int heightIndex;
    }

    [System.Serializable]
    public class AllavoMapOpenCharaAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public int mp;
        public AllavoMapCharaResponse allavoMapChara;
        public string[] scenarios;
        public int[] voiceIds;
        public AllavoMapCharaStatusResponse[] allavoMapCharaStatuses;
    }
}
