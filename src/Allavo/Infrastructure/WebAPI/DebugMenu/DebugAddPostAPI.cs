/*
 * Sends a reward to the user's post via debug/add_post. The reward is given as type, id and count,
 * with a paid-star flag and a post count. The reply is empty and goes to the callback through
 * BaseAPI's POST and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// プレゼントポスト送信
	public class DebugAddPostAPI : BaseAPI
	{
		public const string path = "debug/add_post";

		/// <summary>
		/// The last Request's callback receives the reply.
		/// </summary>
		private Action<DebugAddPostAPIResponse> _callback;

		public void Request(DebugAddPostAPIRequest param, Action<DebugAddPostAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<DebugAddPostAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugAddPostAPIRequest : RequestParameter
	{
		/// <summary>
		/// An int holding a RewardObjectResponse objectType; AddPostObjectType members need a cast
		/// to fit.
		/// </summary>
		public int objectType;
		public int objectId;
		public int objectNum;
		/// <summary>
		/// An int flag rather than a bool.
		/// </summary>
		public int isPaySStarBuy;
		public int postNum;
	}

	[Serializable]
	public class DebugAddPostAPIResponse : JsonModel
	{
	}
}
