/*
 * Sends the chosen setEmblemId to emblem/set_user and returns the updated user emblem record
 * through a callback. Request stores the callback before posting. OnCompleted deserializes the
 * reply and calls the callback.
 */
using System;
using System.Collections.Generic;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Emblem
{
	/// <summary>
	/// ORANGE lv1.6.0 ユーザーにエンブレム情報を登録するAPI
	/// </summary>
	public class EmblemSetUserAPI : BaseAPI
	{
		public const string path = "emblem/set_user";

		private System.Action<EmblemSetUserAPIResponse> _callback;

		// リクエスト
		public void Request(EmblemSetUserAPIRequest param, System.Action<EmblemSetUserAPIResponse> callback)
		{
			// A later Request replaces this before the earlier reply arrives.
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			EmblemSetUserAPIResponse response = new EmblemSetUserAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<EmblemSetUserAPIResponse> (json);

			// This throws if the callback given to Request was null.
			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{

		}
	}

	/// <summary>
	/// ORANGE lv1.6.0 ユーザーにエンブレム情報を登録するAPI リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class EmblemSetUserAPIRequest : RequestParameter
	{
		public int setEmblemId; // 設定したいエンブレムのマスタID
	}

	/// <summary>
	/// ORANGE lv1.6.0 ユーザーにエンブレム情報を登録するAPI レスポンス
	/// </summary>
	[System.Serializable]
	public class EmblemSetUserAPIResponse : JsonModel
	{
		/// <summary>
		/// The type is written as User.UserEmblemResponse because it lives in the User namespace,
		/// which this file does not import.
		/// </summary>
		public User.UserEmblemResponse userEmblem; // 更新したユーザーエンブレムマスタ
	}
}
