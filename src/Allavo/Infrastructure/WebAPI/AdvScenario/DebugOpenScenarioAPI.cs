/*
 * Posts a scenario id to the debug scenario-open endpoint. It parses the response, an array of
 * scenario strings, and passes it to the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.AdvScenario
{
	// シナリオ開放
	public class DebugOpenScenarioAPI : BaseAPI
	{
		public const string path = "debug/open_scenario";

		private Action<DebugOpenScenarioAPIResponse> _callback;

		public void Request(DebugOpenScenarioAPIRequest param, Action<DebugOpenScenarioAPIResponse> callback)
		{
			// Stored before sending because OnCompleted reads it when the response arrives. A
			// second Request on the same instance replaces it.
			_callback = callback;
			// The endpoint path is appended directly to the server base URL.
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			// The callback runs only on success, because OnError does not call it.
			_callback(JsonUtility.FromJson<DebugOpenScenarioAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugOpenScenarioAPIRequest : RequestParameter
	{
		public int scenarioId;
	}

	[Serializable]
	public class DebugOpenScenarioAPIResponse : JsonModel
	{
		public string[] scenarios;
	}
}
