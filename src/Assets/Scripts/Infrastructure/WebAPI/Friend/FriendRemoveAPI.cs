/*
 * Posts a viewId to friend/remove and hands the JsonUtility-parsed result string and friend arrays
 * to the callback captured by Request. Request stores the callback before the POST, because
 * OnCompleted reads it when the reply text arrives.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendRemoveAPI : BaseAPI
    {
        public const string path = "friend/remove";

        private System.Action<FriendRemoveAPIResponse> _callback = null;

        public FriendRemoveAPI() : base() { }

        public void Request(FriendRemoveAPIRequest param, System.Action<FriendRemoveAPIResponse> callback)
        {
            _callback = callback;
            // This is plain string concatenation and path is relative, so a base URL without a
            // trailing slash would run the two together.
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendRemoveAPIResponse();
            response = JsonUtility.FromJson<FriendRemoveAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendRemoveAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendRemoveAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public string result;
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
    }
}
