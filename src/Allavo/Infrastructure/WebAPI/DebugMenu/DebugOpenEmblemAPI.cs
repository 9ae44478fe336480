/*
 * Calls a debug endpoint that opens emblems, sending an empty request, and passes the parsed
 * EmblemResponse array to the callback saved by Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Emblem;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 期間が有効な称号を全開放
	public class DebugOpenEmblemAPI : BaseAPI
	{
		public const string path = "debug/open_emblem";

		private Action<DebugOpenEmblemAPIResponse> _callback;

		public void Request(DebugOpenEmblemAPIRequest param, Action<DebugOpenEmblemAPIResponse> callback)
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
			// The callback gets a new object parsed from the reply on each completion.
			_callback(JsonUtility.FromJson<DebugOpenEmblemAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugOpenEmblemAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class DebugOpenEmblemAPIResponse : JsonModel
	{
		/// <summary>
		/// Filled from the JSON array emblems, using EmblemResponse from the Emblem namespace for
		/// each element.
		/// </summary>
		public EmblemResponse[] emblems;
	}
}
