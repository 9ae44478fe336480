/*
 * Sends a viewId to friend/request by POST and reports the reply's result string and its friend
 * and friend-user arrays through the callback stored in Request. JsonUtility binds JSON keys to
 * these public fields by exact name, so renaming a field changes what it reads.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendRequestAPI : BaseAPI
    {
        public const string path = "friend/request";

        private System.Action<FriendRequestAPIResponse> _callback = null;

        public FriendRequestAPI() : base() { }

        public void Request(FriendRequestAPIRequest param, System.Action<FriendRequestAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            // Starts the request only after the callback, URL, payload and headers are all set.
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendRequestAPIResponse();
            response = JsonUtility.FromJson<FriendRequestAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendRequestAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendRequestAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public string result;
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
    }
}
