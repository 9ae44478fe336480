/*
 * Adds addNum of one item via debug/add_item and returns the item's updated ItemResponse to the
 * callback, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Item;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// アイテム加算
	public class DebugAddItemApi : BaseAPI
	{
		public const string path = "debug/add_item";

		/// <summary>
		/// Set per Request; the last caller is answered.
		/// </summary>
		private Action<DebugAddItemApiResponse> _callback;

		public void Request(DebugAddItemApiRequest param, Action<DebugAddItemApiResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddItemApiResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddItemApiRequest : RequestParameter
	{
		public int itemId;
		public int addNum;
	}

	[Serializable]
	public class DebugAddItemApiResponse : JsonModel
	{
		/// <summary>
		/// A single item, unlike the array in DebugAddItemFullAPIResponse.
		/// </summary>
		public ItemResponse itemResponse;
	}
}
