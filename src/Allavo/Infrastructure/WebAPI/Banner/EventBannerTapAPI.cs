/*
 * Reports an event banner tap by posting an empty request to the tap endpoint. It then passes the
 * parsed response, which has no fields, to the callback given to Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Banner
{
	/// <summary>
	/// イベントバナーのタップ送信WebAPI
	/// </summary>
	public class EventBannerTapAPI : BaseAPI
	{
		public const string path = "event_banner/tap";

		private Action<EventBannerTapAPIResponse> _callback;

		public void Request(EventBannerTapAPIRequest param, Action<EventBannerTapAPIResponse> callback)
		{
			// Kept in a field because the result arrives later through OnCompleted. Each instance
			// holds one callback at a time.
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			// The response type has no fields, so the callback only signals success.
			_callback(JsonUtility.FromJson<EventBannerTapAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class EventBannerTapAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class EventBannerTapAPIResponse : JsonModel
	{
	}
}
