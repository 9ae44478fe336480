/*
 * Calls debug/add_item_full with an empty body and returns an array of ItemResponse to the
 * callback, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// アイテム所持数を最大にする
	public class DebugAddItemFullAPI : BaseAPI
	{
		public const string path = "debug/add_item_full";

		/// <summary>
		/// Only the latest Request's callback gets the reply.
		/// </summary>
		private Action<DebugAddItemFullAPIResponse> _callback;

		public void Request(DebugAddItemFullAPIRequest param, Action<DebugAddItemFullAPIResponse> callback)
		{
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugAddItemFullAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	/// <summary>
	/// Has no fields, so the body is {}.
	/// </summary>
	[Serializable]
	public class DebugAddItemFullAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class DebugAddItemFullAPIResponse : JsonModel
	{
		/// <summary>
		/// Several items in one reply, unlike DebugAddItemApi's single item.
		/// </summary>
		public ItemResponse[] itemResponses;
	}
}
