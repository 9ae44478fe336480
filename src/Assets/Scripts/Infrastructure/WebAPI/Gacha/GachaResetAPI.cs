/*
 * Posts a gachaId to gacha/reset and returns a single GachaResponse, wrapped in
 * GachaResetAPIResponse, to the callback saved by Request. OnCompleted parses the reply text with
 * JsonUtility before invoking that callback.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Gacha
{
    public class GachaResetAPI : BaseAPI
    {
        public const string path = "gacha/reset";
        private System.Action<GachaResetAPIResponse> _callback = null;


        public GachaResetAPI() : base() { }

        public void Request(GachaResetAPIRequest param, System.Action<GachaResetAPIResponse> callback)
        {
            _callback = callback;
            // The relative path is joined by plain concatenation, so the base URL needs its
            // trailing slash.
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new GachaResetAPIResponse();
            response = JsonUtility.FromJson<GachaResetAPIResponse>(json);
            // Reads the _callback set in Request; a null callback throws NullReferenceException
            // here.
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class GachaResetAPIRequest : RequestParameter
    {
        public int gachaId;
    }

    [System.Serializable]
    public class GachaResetAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public GachaResponse gachaResponse;
    }
}
