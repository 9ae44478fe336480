/*
 * Posts a viewId to friend/reject and gives the callback a result string with friend and
 * friend-user arrays. Its request and response shapes match those of accept, remove, request and
 * request_cancel, and only the path and type names differ.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendRejectAPI : BaseAPI
    {
        public const string path = "friend/reject";

        private System.Action<FriendRejectAPIResponse> _callback = null;

        public FriendRejectAPI() : base() { }

        public void Request(FriendRejectAPIRequest param, System.Action<FriendRejectAPIResponse> callback)
        {
            // There is one callback slot per instance, so a second Request replaces the first
            // callback.
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendRejectAPIResponse();
            response = JsonUtility.FromJson<FriendRejectAPIResponse>(json);
            // Throws NullReferenceException if Request was given a null callback.
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendRejectAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendRejectAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public string result;
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
    }
}
