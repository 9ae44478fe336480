/*
 * Posts a character, a costume, and a depth and height index to a debug endpoint, then gives the
 * callback saved by Request the reply parsed by JsonUtility in OnCompleted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 衣装のキズナマップ開放
	public class DebugAllavoMapCostumeOpenAPI : BaseAPI
	{
		public const string path = "debug/allavo_map_costume_open";

		private Action<DebugAllavoMapCostumeOpenAPIResponse> _callback;

		public void Request(DebugAllavoMapCostumeOpenAPIRequest param, Action<DebugAllavoMapCostumeOpenAPIResponse> callback)
		{
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			// Body and headers come from BaseAPI helpers; this class only chooses the URL and the
			// reply type.
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugAllavoMapCostumeOpenAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAllavoMapCostumeOpenAPIRequest : RequestParameter
	{
		public int charaId;
		public int costumeId;
		public int depthIndex;
		public int heightIndex;
	}

	/// <summary>
	/// The reply class is empty, so JsonUtility ignores whatever fields the server returns.
	/// </summary>
	[Serializable]
	public class DebugAllavoMapCostumeOpenAPIResponse : JsonModel
	{
	}
}
