/*
 * Posts to emblem/new_look with no parameters and returns the emblem array from the reply through
 * a callback. It follows the same store, post, parse and invoke order as EmblemLoadAPI and uses
 * the same EmblemResponse element type.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Emblem
{
	/// <summary>
	/// ORANGE lv1.6.0 エンブレムNew確認API
	/// </summary>
	public class EmblemNewLookAPI : BaseAPI
	{
		public const string path = "emblem/new_look";

		private System.Action<EmblemNewLookAPIResponse> _callback;

		// リクエスト
		public void Request(EmblemNewLookAPIRequest param, System.Action<EmblemNewLookAPIResponse> callback)
		{
			_callback = callback;

			// The path is appended to the server URL with no separator added.
			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			EmblemNewLookAPIResponse response = new EmblemNewLookAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<EmblemNewLookAPIResponse> (json);

			// No result check comes before this call, so the callback gets whatever JsonUtility
			// parsed.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{

		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 エンブレムNew確認API リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class EmblemNewLookAPIRequest : RequestParameter
	{
	}

	/// <summary>
	/// ORANGE lv1.6.0 エンブレムNew確認API レスポンス
	/// </summary>
	[System.Serializable]
	public class EmblemNewLookAPIResponse : JsonModel
	{
		public EmblemResponse[] emblems; // ユーザー所持エンブレム一覧
	}
}
