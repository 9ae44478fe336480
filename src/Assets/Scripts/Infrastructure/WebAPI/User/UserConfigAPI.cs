/*
 * Posts a UserConfigAPIRequest to user/config and returns the reply parsed as a
 * UserConfigResponse. Request stores the callback and builds the URL from the base and the path.
 * It gets the body and headers from BaseAPI and passes them to base.RequestPost. OnCompleted
 * parses the JSON and calls the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// ユーザ設定更新WebAPI
	/// </summary>
	public class UserConfigAPI : BaseAPI {
			/// <summary>
			/// Appended to the server URL by plain concatenation.
			/// </summary>
			public const string	path = "user/config";    // WebAPIのパス	

		//リクエスト完了時のコールバック
		private Action<UserConfigResponse> _callback = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserConfigAPI() { }

		/// <summary>
		/// 一番単純なリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(UserConfigAPIRequest param, Action<UserConfigResponse> callback){
				
			// This must be set before completion. OnCompleted calls it without a check, and a null
			// delegate would throw.
			this._callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + UserConfigAPI.path;       // WebAPIのパスGET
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
			// Settings missing from the reply keep their defaults after FromJson, such as 0 for
			// bgmVolume.
			UserConfigResponse response = new UserConfigResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<UserConfigResponse>(json);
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
