/*
 * Loads the emblem list from emblem/load using an empty parameter object and returns it through a
 * callback. Request stores the callback and posts. OnCompleted parses the EmblemResponse array and
 * invokes the callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Emblem
{
	/// <summary>
	/// ORANGE lv1.6.0 エンブレム情報読み込みAPI
	/// </summary>
	public class EmblemLoadAPI : BaseAPI
	{
		public const string path = "emblem/load";

		private System.Action<EmblemLoadAPIResponse> _callback;

		// リクエスト
		public void Request(EmblemLoadAPIRequest param, System.Action<EmblemLoadAPIResponse> callback)
		{
			// Each call overwrites this, so keep only one request in flight per instance.
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			EmblemLoadAPIResponse response = new EmblemLoadAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<EmblemLoadAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{

		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 エンブレム情報読み込みAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class EmblemLoadAPIRequest : RequestParameter
	{
	}

	/// <summary>
	/// ORANGE lv1.6.0 エンブレム情報読み込みAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class EmblemLoadAPIResponse : JsonModel
	{
		/// <summary>
		/// Each element carries an emblemId and a newFlag, as defined in EmblemResponse.
		/// </summary>
		public EmblemResponse[] emblems; // エンブレム情報
	}
}
