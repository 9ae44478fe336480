/*
 * Posts to gacha/execute_pay with the same three request fields as gacha/execute and parses the
 * reply into GachaExecuteAPIResponse, so both calls give their callers one result type. Request
 * stores the callback, and OnCompleted invokes it after JsonUtility parsing.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Gacha
{
    public class GachaExecutePayAPI : BaseAPI
    {
        public const string path = "gacha/execute_pay";
        /// <summary>
        /// Typed for GachaExecuteAPIResponse, the type declared with GachaExecuteAPI, not a
        /// separate pay type.
        /// </summary>
        private System.Action<GachaExecuteAPIResponse> _callback = null;


        public GachaExecutePayAPI() : base() { }

        public void Request(GachaExecutePayAPIRequest param, System.Action<GachaExecuteAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new GachaExecuteAPIResponse();
            response = JsonUtility.FromJson<GachaExecuteAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class GachaExecutePayAPIRequest : RequestParameter
    {
        public int gachaId;
        public int rollCount;
        public int selectIndex;
    }
}
