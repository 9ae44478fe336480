/*
 * Posts a viewId to friend/greet and returns one user record and one greet record through the
 * callback that Request keeps. The User namespace is imported for UserResponse. The reply text
 * reaches OnCompleted, which parses it with JsonUtility and calls the stored callback.
 */
using System;
using Allavo.Infrastructure.WebAPI.User;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendGreetAPI : BaseAPI
    {
        public const string path = "friend/greet";

        private System.Action<FriendGreetAPIResponse> _callback = null;

        public FriendGreetAPI():base(){}

        public void Request(FriendGreetAPIRequest param, System.Action<FriendGreetAPIResponse> callback)
        {
            // Saved before RequestPost, so it exists when the reply is handled; calling Request
            // again on this instance swaps it.
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendGreetAPIResponse();
            response = JsonUtility.FromJson<FriendGreetAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
            
        }
    }

    [System.Serializable]
    public class FriendGreetAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendGreetAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public UserResponse user;
        public GreetResponse greet;
    }
}
