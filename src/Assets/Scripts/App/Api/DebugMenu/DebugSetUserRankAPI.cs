/*
 * Posts a userRank to debug/set_user_rank and returns the player's UserResponse from the reply.
 * Request saves the callback and sends. OnCompleted deserializes the reply with JsonUtility and
 * invokes the saved callback.
 */
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	/// <summary>
	/// ORANGE lv1.2.0 ランク設定API
	/// </summary>
	public class DebugSetUserRankAPI : BaseAPI
	{
		public const string path = "debug/set_user_rank";

		private System.Action<DebugSetUserRankAPIResponse> _callback;

		// リクエスト
		public void Request(DebugSetUserRankAPIRequest param, System.Action<DebugSetUserRankAPIResponse> callback)
		{
			_callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + path;

			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();

			// The caller gets no return value; the result arrives only through the callback.
			this.RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			DebugSetUserRankAPIResponse response = new DebugSetUserRankAPIResponse ();
			response = UnityEngine.JsonUtility.FromJson<DebugSetUserRankAPIResponse> (json);

			_callback (response);
		}

		// 異常
		protected override void OnError ()
		{
			
		}
	}

	/// <summary>
	/// ORANGE lv1.2.0 ランク設定API リクエストパラメータ
	/// </summary>
	[System.Serializable]
	public class DebugSetUserRankAPIRequest : RequestParameter
	{
		public int userRank; // ランク
	}

	/// <summary>
	/// ORANGE lv1.2.0 ランク設定API レスポンス
	/// </summary>
	[System.Serializable]
	public class DebugSetUserRankAPIResponse : JsonModel
	{
		/// <summary>
		/// UserResponse comes from the imported User namespace, and its fields are filled by the
		/// same exact key-matching rules.
		/// </summary>
		public UserResponse user; // プレイヤー情報
	}
}
