/*
 * Posts gacha/load with a request type that declares no fields and delivers the parsed
 * GachaLoadAPIResponse, which is declared separately, to the callback kept by Request.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Gacha
{
    public class GachaLoadAPI : BaseAPI
    {
        public const string path = "gacha/load";
        private System.Action<GachaLoadAPIResponse> _callback = null;


        public GachaLoadAPI() : base() { }

        public void Request(GachaLoadAPIRequest param, System.Action<GachaLoadAPIResponse> callback)
        {
            // Replaced by each later Request call on the same instance.
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new GachaLoadAPIResponse();
            // JsonUtility fills the master gacha, per-gacha and daily pay arrays from the matching
            // keys.
            response = JsonUtility.FromJson<GachaLoadAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class GachaLoadAPIRequest : RequestParameter
    {
    }
}
