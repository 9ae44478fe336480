/*
 * Posts a viewId to friend/request_cancel and returns the parsed result string and friend arrays
 * to the caller's callback. Request must run before OnCompleted, because it is the only place
 * _callback is set. JsonUtility.FromJson converts the reply text before the callback receives it.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendRequestCancelAPI : BaseAPI
    {
        public const string path = "friend/request_cancel";

        private System.Action<FriendRequestCancelAPIResponse> _callback = null;

        public FriendRequestCancelAPI() : base() { }

        public void Request(FriendRequestCancelAPIRequest param, System.Action<FriendRequestCancelAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendRequestCancelAPIResponse();
            response = JsonUtility.FromJson<FriendRequestCancelAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendRequestCancelAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendRequestCancelAPIResponse : Allavo.Domain.Core.JsonModel
    {
        /// <summary>
        /// Kept as the raw string from the reply; nothing here interprets it.
        /// </summary>
        public string result;
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
    }
}
