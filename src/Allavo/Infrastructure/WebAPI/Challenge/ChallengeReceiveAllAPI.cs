/*
 * Claims several challenge rewards in one POST to challenge/receive_all. It sends the ids as a
 * single string and returns updated challenge states and reward objects through BaseAPI's POST and
 * retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.Challenge
{
	/// <summary>
	/// チャレンジ報酬一括受取WebAPI
	/// </summary>
	public class ChallengeReceiveAllAPI : BaseAPI
	{
		public const string path = "challenge/receive_all";

		/// <summary>
		/// The last Request's callback receives the reply.
		/// </summary>
		private Action<ChallengeReceiveAllAPIResponse> _callback;

		public void Request(ChallengeReceiveAllAPIRequest param, Action<ChallengeReceiveAllAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<ChallengeReceiveAllAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class ChallengeReceiveAllAPIRequest : RequestParameter
	{
		/// <summary>
		/// Ids 3, 7 and 12 are sent as "3,7,12". The ids are joined into one string rather than
		/// sent as an int array.
		/// </summary>
		public string challengeIds;			// カンマ区切りのチャレンジID
	}

	[Serializable]
	public class ChallengeReceiveAllAPIResponse : JsonModel
	{
		public ChallengeResponse[] challenges;
		/// <summary>
		/// An array here, unlike the single reward in ChallengeReceiveAPIResponse.
		/// </summary>
		public RewardObjectResponse[] rewardObjects;
	}
}
