/*
 * Posts charaId, targetCharaId and two map indexes to a debug endpoint, and when the reply arrives
 * in OnCompleted, passes the parsed object to the callback saved by Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 友情のキズナマップ開放
	public class DebugAllavoMapCharaOpenAPI : BaseAPI
	{
		public const string path = "debug/allavo_map_chara_open";

		private Action<DebugAllavoMapCharaOpenAPIResponse> _callback;

		public void Request(DebugAllavoMapCharaOpenAPIRequest param, Action<DebugAllavoMapCharaOpenAPIResponse> callback)
		{
			// The callback goes into a field first because OnCompleted, not Request, is the place
			// that calls it.
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugAllavoMapCharaOpenAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAllavoMapCharaOpenAPIRequest : RequestParameter
	{
		public int charaId;
		public int targetCharaId;
		public int depthIndex;
		public int heightIndex;
	}

	/// <summary>
	/// With no fields, the parsed reply tells the callback only that the call completed.
	/// </summary>
	[Serializable]
	public class DebugAllavoMapCharaOpenAPIResponse : JsonModel
	{
	}
}
