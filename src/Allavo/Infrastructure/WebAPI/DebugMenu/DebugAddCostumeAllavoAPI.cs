/*
 * Adds bond to one character's costume via debug/add_costume_allavo and returns the updated
 * costume as a string, through BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// 衣装キズナ値加算
	public class DebugAddCostumeAllavoAPI : BaseAPI
	{
		public const string path = "debug/add_costume_allavo";

		/// <summary>
		/// Overwritten per Request, so only the latest callback is called.
		/// </summary>
		private Action<DebugAddCostumeAllavoAPIResponse> _callback;

		public void Request(DebugAddCostumeAllavoAPIRequest param, Action<DebugAddCostumeAllavoAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddCostumeAllavoAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddCostumeAllavoAPIRequest : RequestParameter
	{
		public int charaId;
		public int costumeId;
		public int addAllavo;
	}

	[Serializable]
	public class DebugAddCostumeAllavoAPIResponse : JsonModel
	{
		/// <summary>
		/// A string, not an object; CostumeResponse.SetFromStrResponse parses comma-separated
		/// costume strings into fields.
		/// </summary>
		public string costume;
	}
}
