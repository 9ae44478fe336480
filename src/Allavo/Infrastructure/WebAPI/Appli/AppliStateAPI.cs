/*
 * Posts an empty request to the app state endpoint and passes the parsed response to the callback
 * given to Request. Request stores the callback, builds the URL from the server base plus the
 * path, and posts with the default headers. OnCompleted deserializes the JSON with JsonUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Appli
{
	/// <summary>
	/// アプリの状態確認WebAPI
	/// </summary>
	public class AppliStateAPI : BaseAPI
	{
		public const string path = "appli/state";

		private Action<AppliStateAPIResponse> _callback;

		public void Request(AppliStateAPIRequest param, Action<AppliStateAPIResponse> callback)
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
			// The callback is invoked only on success. OnError does nothing, so a failed request
			// never calls back.
			_callback(JsonUtility.FromJson<AppliStateAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class AppliStateAPIRequest : RequestParameter
	{
	}

	[Serializable]
	public class AppliStateAPIResponse : JsonModel
	{
	}
}
