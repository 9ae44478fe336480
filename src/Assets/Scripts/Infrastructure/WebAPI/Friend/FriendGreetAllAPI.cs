/*
 * Posts friend/greet_all with a request type that declares no fields, then delivers a user record
 * and an array of greet records to the stored callback. The flow matches the single greet call and
 * differs only in the path, the empty request and the array in the reply.
 */
using System;
using Allavo.Infrastructure.WebAPI.User;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendGreetAllAPI : BaseAPI
    {
        public const string path = "friend/greet_all";

        private System.Action<FriendGreetAllAPIResponse> _callback = null;

        public FriendGreetAllAPI() : base() { }

        public void Request(FriendGreetAllAPIRequest param, System.Action<FriendGreetAllAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendGreetAllAPIResponse();
            response = JsonUtility.FromJson<FriendGreetAllAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    /// <summary>
    /// Declares no fields, yet an instance still goes through CreatePostData like every other
    /// request.
    /// </summary>
    [System.Serializable]
    public class FriendGreetAllAPIRequest : RequestParameter
    {
    }

    [System.Serializable]
    public class FriendGreetAllAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public UserResponse user;
        public GreetResponse[] greets;
    }
}
