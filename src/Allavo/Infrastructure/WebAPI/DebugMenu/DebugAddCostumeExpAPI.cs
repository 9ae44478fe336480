/*
 * Adds addExp to a character's costume via debug/add_costume_exp and returns the updated costume
 * string to the callback, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 衣装Exp加算
	public class DebugAddCostumeExpAPI : BaseAPI
	{
		public const string path = "debug/add_costume_exp";

		/// <summary>
		/// Replaced on every Request; the reply goes to the last callback.
		/// </summary>
		private Action<DebugAddCostumeExpAPIResponse> _callback;

		public void Request(DebugAddCostumeExpAPIRequest param, Action<DebugAddCostumeExpAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddCostumeExpAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddCostumeExpAPIRequest : RequestParameter
	{
		public int charaId;
		public int costumeId;
		/// <summary>
		/// Amount added to current exp.
		/// </summary>
		public int addExp;
	}

	[Serializable]
	public class DebugAddCostumeExpAPIResponse : JsonModel
	{
		/// <summary>
		/// A string, not an object; CostumeResponse.SetFromStrResponse parses comma-separated
		/// costume strings into fields.
		/// </summary>
		public string costume;
	}
}
