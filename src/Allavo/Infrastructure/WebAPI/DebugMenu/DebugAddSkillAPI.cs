/*
 * Asks the application server's debug endpoint to add a skill to a character and hands the parsed
 * reply to the caller. Request stores the callback and posts the serialized request, and
 * OnCompleted turns the reply JSON into a DebugAddSkillAPIResponse for that callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// スキル追加
	public class DebugAddSkillAPI : BaseAPI
	{
		public const string path = "debug/add_skill";

		private Action<DebugAddSkillAPIResponse> _callback;

		public void Request(DebugAddSkillAPIRequest param, Action<DebugAddSkillAPIResponse> callback)
		{
			_callback = callback;
			// The path is appended with no separator, so the server URL must already end in a
			// slash.
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugAddSkillAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddSkillAPIRequest : RequestParameter
	{
		public int charaId;
		public int skillId;
		public int addNum;
	}

	[Serializable]
	public class DebugAddSkillAPIResponse : JsonModel
	{
		public string skill;
		public int duplicateCount;
	}
}
