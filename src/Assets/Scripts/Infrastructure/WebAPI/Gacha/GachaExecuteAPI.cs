/*
 * Posts a gachaId, a roll count and a select index to gacha/execute and passes the parsed result
 * to the callback stored by Request. The reply gathers content arrays, the gacha state, items,
 * room items, map characters and costumes, scenarios and voice ids, which is why Item, AllavoMap
 * and Room are imported. GachaExecutePayAPI reuses the same response type.
 */
using System;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.AllavoMap;
using Allavo.Infrastructure.WebAPI.Room;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Gacha
{
    public class GachaExecuteAPI : BaseAPI
    {
        public const string path = "gacha/execute";
        /// <summary>
        /// One callback per instance; OnCompleted reads it, so Request must run first.
        /// </summary>
        private System.Action<GachaExecuteAPIResponse> _callback = null;


        public GachaExecuteAPI() : base() { }

        public void Request(GachaExecuteAPIRequest param, System.Action<GachaExecuteAPIResponse> callback)
        {
            _callback = callback;
            var url = ApplicationConfig.GetApplicationServerURL() + path;
            var payload = CreatePostData(param);
            var headers = GetDefaultHeaders();
            RequestPost(url, payload, headers);
        }

        protected override void OnCompleted(string json)
        {
            var response = new GachaExecuteAPIResponse();
            response = JsonUtility.FromJson<GachaExecuteAPIResponse>(json);
            _callback(response);
        }

        protected override void OnError()
        {

        }
    }

    [System.Serializable]
    public class GachaExecuteAPIRequest : RequestParameter
    {
        public int gachaId;
        /// <summary>
        /// Passed to CreatePostData as given; no range check on rollCount or selectIndex happens
        /// here.
        /// </summary>
        public int rollCount;
        public int selectIndex;
    }

    [System.Serializable]
    public class GachaExecuteAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public GachaContentResponse[] gachaContentResponses;
        public GachaContentResponse[] omakeGachaContentResponses;
        public GachaResponse gachaResponse;
        public GachaPayDailyResponse gachaPayDailyResponse;
        public ItemResponse[] itemResponses;
        /// <summary>
        /// These are plain string arrays, unlike the typed arrays around them, so JsonUtility
        /// yields raw text here.
        /// </summary>
        public string[] costumeResponses;
        public string[] skillResponses;
        public int sstarResponseFlag;
        public SStarResponse sstarResponse;
        public int mp;
        public RoomItemResponse[] roomItemResponses;
        public AllavoMapCharaResponse[] allavoMapCharas;
        public AllavoMapCostumeResponse[] allavoMapCostumes;
        public string[] scenarios;
        public int[] voiceIds;
    }
}
