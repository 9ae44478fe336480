/*
 * Posts a charaId to friend/search_chara_id and returns an integer ret and an array of friend-user
 * records through the stored callback. Request supplies the callback, the URL and the encoded
 * charaId parameter, and OnCompleted parses the reply with JsonUtility.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Friend
{
    public class FriendSearchCharaIdAPI : BaseAPI
    {
        public const string path = "friend/search_chara_id";

        private System.Action<FriendSearchCharaIdAPIResponse> _callback = null;

        public FriendSearchCharaIdAPI() : base() { }

        public void Request(FriendSearchCharaIdAPIRequest param, System.Action<FriendSearchCharaIdAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new FriendSearchCharaIdAPIResponse();
            response = JsonUtility.FromJson<FriendSearchCharaIdAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {
        }
    }

    [System.Serializable]
    public class FriendSearchCharaIdAPIRequest : RequestParameter
    {
        public int charaId;
    }

    [System.Serializable]
    public class FriendSearchCharaIdAPIResponse : Allavo.Domain.Core.JsonModel
    {
        /// <summary>
        /// This integer is read alongside friendUsers; if the reply omits the key, JsonUtility
        /// leaves it at 0.
        /// </summary>
        public int ret;
        public FriendUserResponse[] friendUsers;
    }
}
