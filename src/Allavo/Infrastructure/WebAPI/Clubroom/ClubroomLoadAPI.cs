/*
 * Loads the club room in one POST to clubroom/load. The request can carry a serial code. The reply
 * holds the code outcome and its rewards plus news, banners, footer texts, challenge states,
 * emblems and a store-review flag. It is handed to the caller's callback through BaseAPI's POST
 * and retry flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Banner;
using Allavo.Infrastructure.WebAPI.Challenge;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Infrastructure.WebAPI.News;

namespace Allavo.Infrastructure.WebAPI.Clubroom
{
	/// <summary>
	/// クラブルーム読み込みWebAPI
	/// </summary>
	public class ClubroomLoadAPI : BaseAPI
	{
		public const string path = "clubroom/load";

		/// <summary>
		/// Replaced on each Request; the reply goes to the last one.
		/// </summary>
		private Action<ClubroomLoadAPIResponse> _callback;

		public void Request(ClubroomLoadAPIRequest param, Action<ClubroomLoadAPIResponse> callback)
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
			_callback(JsonUtility.FromJson<ClubroomLoadAPIResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class ClubroomLoadAPIRequest : RequestParameter
	{
		/// <summary>
		/// Sent together with code; both go in the same possibly encrypted body.
		/// </summary>
		public int codeId;				// シリアルコードID
		public string code;				// シリアルコード
	}

	[Serializable]
	public class ClubroomLoadAPIResponse : JsonModel
	{
		/// <summary>
		/// The initializer gives -1 to an instance made with new, which is the "no code" value.
		/// </summary>
		public int codeResult = -1;						// シリアルコードの結果 (-1:なし 0:成功 それ以外:失敗)
		public string codeMessage;
		/// <summary>
		/// Reward objects typed by the RewardObjectResponse objectType constants.
		/// </summary>
		public RewardObjectResponse[] codeRewardObjects;
		public MasterNewsResponse[] masterNewses;
		public MasterBannerResponse[] masterBanners;
		/// <summary>
		/// Plain strings with no id, in array order.
		/// </summary>
		public string[] footerBarTexts;
		public ChallengeResponse[] challenges;
		public int showStoreReview;						// 1:ストアレビューを出す
		public EmblemResponse[] emblems;
	}
}
