/*
 * Posts a UserCacheClearLogAPIRequest to user/cache_clear_log and returns the parsed reply.
 * Request saves the callback in _callback and concatenates the server base URL with the path. It
 * gets the POST body and default headers from BaseAPI and hands them to base.RequestPost.
 * OnCompleted turns the reply JSON into a UserCacheClearLogAPIResponse and passes it to the saved
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// キャッシュクリアログ送信WebAPI
	/// </summary>
	public class UserCacheClearLogAPI : BaseAPI {
			/// <summary>
			/// Appended to the server URL with no separator added.
			/// </summary>
			public const string	path = "user/cache_clear_log";    // WebAPIのパス	

		//リクエスト完了時のコールバック
		private Action<UserCacheClearLogAPIResponse> _callback = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserCacheClearLogAPI() { }

		/// <summary>
		/// 一番単純なリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(UserCacheClearLogAPIRequest param, Action<UserCacheClearLogAPIResponse> callback){
				
			this._callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + UserCacheClearLogAPI.path;       // WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);                                // PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();                           // ヘッダー情報

			base.RequestPost(url, postData, dic);                                               // リクエスト実行
		}

		//**************************************************************
		/// <summary>
		/// リクエスト完了時の処理
		/// </summary>
		/// <param name="json">レスポンスのJSON</param>
		//**************************************************************
		protected override void OnCompleted(string json){
			// JsonUtility matches keys to field names, so if the reply lacks ret it stays 0.
			// Invoking a null _callback throws, so Request must run before completion.
			UserCacheClearLogAPIResponse response = new UserCacheClearLogAPIResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<UserCacheClearLogAPIResponse>(json);
			//Responseをスルー
			this._callback(response);                                      // コールバックに返す
		}

		//**************************************************************
		/// <summary>
		/// リクエスト失敗時の処理
		/// </summary>
		//**************************************************************		
		protected override void OnError()
		{
		}
	}
}
