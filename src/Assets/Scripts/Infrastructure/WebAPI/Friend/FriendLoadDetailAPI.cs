/*
 * Posts a viewId to friend/load_detail and passes back one friend record and one detailed user
 * record. Request saves the callback and starts the POST. OnCompleted parses the reply into
 * FriendLoadDetailAPIResponse with JsonUtility and invokes the saved callback, which throws if it
 * is null.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendLoadDetailAPI : BaseAPI
    {
        public const string path = "friend/load_detail";

        private System.Action<FriendLoadDetailAPIResponse> _callback = null;

        public FriendLoadDetailAPI() : base() { }

        public void Request(FriendLoadDetailAPIRequest param, System.Action<FriendLoadDetailAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendLoadDetailAPIResponse();
            response = JsonUtility.FromJson<FriendLoadDetailAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendLoadDetailAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendLoadDetailAPIResponse : Allavo.Domain.Core.JsonModel
    {
        /// <summary>
        /// These are single objects here, whereas friend/load returns arrays;
        /// FriendUserDetailResponse adds costume, emblem and allavo fields to the basic user shape.
        /// </summary>
        public FriendResponse friend;
        public FriendUserDetailResponse friendUserDetail;
    }
}
