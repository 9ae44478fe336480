/*
 * Posts a viewId to friend/accept and hands the parsed FriendAcceptAPIResponse, a result string
 * plus the friend and friend-user arrays, to the callback saved by Request. OnCompleted parses the
 * reply text with JsonUtility and invokes that callback, so Request has to be called first.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendAcceptAPI : BaseAPI
    {
        public const string path = "friend/accept";

        private System.Action<FriendAcceptAPIResponse> _callback = null;

        public FriendAcceptAPI() : base() { }

        public void Request(FriendAcceptAPIRequest param, System.Action<FriendAcceptAPIResponse> callback)
        {
            _callback = callback;
            // Base URL plus relative path; because path has no leading slash, the base must end in
            // one.
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendAcceptAPIResponse();
            response = JsonUtility.FromJson<FriendAcceptAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendAcceptAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendAcceptAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public string result;
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
    }
}
