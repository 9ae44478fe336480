/*
 * Posts friend/load and returns the friend, friend-user and greet arrays to the callback stored by
 * Request. Unlike the other friend calls, its request carries an int array instead of a single
 * viewId. JsonUtility fills each reply array from the key that matches its field name.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendLoadAPI : BaseAPI
    {
        public const string path = "friend/load";

        private System.Action<FriendLoadAPIResponse> _callback = null;

        public FriendLoadAPI() : base() { }

        public void Request(FriendLoadAPIRequest param, System.Action<FriendLoadAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendLoadAPIResponse();
            response = JsonUtility.FromJson<FriendLoadAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
            
        }
    }

    [System.Serializable]
    public class FriendLoadAPIRequest : RequestParameter
    {
        /// <summary>
        /// An integer array of states; empty or null arrays are passed to CreatePostData as given,
        /// with no check here.
        /// </summary>
        public int[] showNewFlagStates;
    }

    [System.Serializable]
    public class FriendLoadAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public FriendResponse[] friends;
        public FriendUserResponse[] friendUsers;
        public GreetResponse[] greets;
    }
}
