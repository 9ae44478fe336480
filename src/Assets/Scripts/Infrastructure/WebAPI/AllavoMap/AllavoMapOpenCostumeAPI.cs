/*
 * Sends the allavo_map/open_costume POST and delivers the parsed AllavoMapOpenCostumeAPIResponse
 * to the callback that Request stored. The response nests types from the Item and Tutorial
 * namespaces, which is why those are imported, and JsonUtility fills every field by its exact
 * name.
 */
using System;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Tutorial;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.AllavoMap
{
    public class AllavoMapOpenCostumeAPI : BaseAPI
    {
        public const string path = "allavo_map/open_costume";

        private System.Action<AllavoMapOpenCostumeAPIResponse> _callback = null;

        public AllavoMapOpenCostumeAPI() : base() { }

        public void Request(AllavoMapOpenCostumeAPIRequest param, System.Action<AllavoMapOpenCostumeAPIResponse> callback)
        {
            // Stored before the POST starts, so it is already set whenever OnCompleted runs; a
            // null callback would throw NullReferenceException there.
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            // JsonUtility throws on malformed JSON, in which case the callback is never reached.
            var response = JsonUtility.FromJson<AllavoMapOpenCostumeAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class AllavoMapOpenCostumeAPIRequest : RequestParameter
    {
        public int charaId;
        public int costumeId;
        public int depthIndex;
        public int heightIndex;
    }

    [System.Serializable]
    public class AllavoMapOpenCostumeAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public int mp;
        public AllavoMapCostumeResponse allavoMapCostume;
        public string[] scenarios;
        public int[] voiceIds;
        public AllavoMapCharaStatusResponse allavoMapCharaStatus;
        public TutorialResponse tutorial;
        public KeyItemResponse keyItem;
    }
}
