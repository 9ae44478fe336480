/*
 * Sends an event id, a character id and a cell's depth and height indexes to event_map/open. It
 * returns the opened cell, the remaining EMP, scenarios, voice ids, character status and any new
 * emblems. Request stores the callback and posts, and OnCompleted parses the reply and invokes
 * that callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Infrastructure.WebAPI.EventMap
{
	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマスのレベルを1レベルあげるためのAPI
	/// </summary>
	public class EventMapOpenAPI : BaseAPI
	{
		public const string path = "event_map/open";

		private System.Action<EventMapOpenAPIResponse> _callback;

		// リクエスト
		public void Request(EventMapOpenAPIRequest param, System.Action<EventMapOpenAPIResponse> callback)
		{
			// Only one call can be pending per instance, because a new Request replaces this
			// callback.
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			EventMapOpenAPIResponse response = new EventMapOpenAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<EventMapOpenAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマスのレベルを1レベルあげるためのAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class EventMapOpenAPIRequest : RequestParameter
	{
		public int eventId; // イベントID
		public int charaId; // 解放するキャラクターのID
		/// <summary>
		/// depthIndex and heightIndex together pick one cell, and they match the fields of the same
		/// names in EventMapResponse.
		/// </summary>
		public int depthIndex; // 解放するマスの奥行き（x軸）の番号
		public int heightIndex; // 解放するマスの高さ（y軸）の番号
	}

	/// <summary>
    /// ORANGE lv1.9.0 指定したイベントのマスのレベルを1レベルあげるためのAPI
	/// </summary>
	[System.Serializable]
	public class EventMapOpenAPIResponse : JsonModel
	{
		public int eventId;	// イベントマスを解放したイベントID
		public int emp; // 消費した後のプレイヤー所持EMP
		public EventMapResponse eventMap; // 解放した場所
		public string[] scenarios; // 開放時のシナリオ
                /// <summary>
                /// This is parsed as a plain int array, and JsonUtility fills it only if the reply
                /// key is exactly voiceIds.
                /// </summary>
                public int [] voiceIds; // 解放時に再生するボイスID
		public AllavoMapCharaStatusResponse allavoMapCharaStatus; // キラカード解放APIレスポンス
		public EmblemResponse[] emblems; // 新規取得したエンブレム一覧
	}
}
