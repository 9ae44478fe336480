/*
 * Posts a viewId to friend/search_view_id and delivers a ret integer plus one friend record and
 * one detailed user record. The layout mirrors friend/load_detail with the added ret field.
 * Request stores the callback, and OnCompleted invokes it after JsonUtility parsing.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendSearchViewIdAPI : BaseAPI
    {
        public const string path = "friend/search_view_id";

        private System.Action<FriendSearchViewIdAPIResponse> _callback = null;

        public FriendSearchViewIdAPI() : base() { }

        public void Request(FriendSearchViewIdAPIRequest param, System.Action<FriendSearchViewIdAPIResponse> callback)
        {
            // Overwrites any callback left by an earlier Request on this instance.
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendSearchViewIdAPIResponse();
            response = JsonUtility.FromJson<FriendSearchViewIdAPIResponse>(json);
            // Runs the callback inside OnCompleted, so any exception it throws propagates out of
            // OnCompleted.
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendSearchViewIdAPIRequest : RequestParameter
    {
        public int viewId;
    }

    [System.Serializable]
    public class FriendSearchViewIdAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public int ret;
        public FriendResponse friend;
        public FriendUserDetailResponse friendUserDetail;
    }
}
