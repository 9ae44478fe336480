/*
 * Posts a UserSaveIdAPIRequest holding a saveId to user/save and returns the reply parsed as a
 * UserSaveIdAPIResponse. Request stores the callback and joins the server base URL with the path.
 * It gets the body and headers from BaseAPI and calls base.RequestPost. OnCompleted parses the
 * JSON and calls the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// セーブID登録WebAPI
	/// </summary>
	public class UserSaveIdAPI : BaseAPI {
			/// <summary>
			/// Appended as is to the server base URL.
			/// </summary>
			public const string	path = "user/save";    // WebAPIのパス	

		//リクエスト完了時のコールバック
		private Action<UserSaveIdAPIResponse> _callback = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserSaveIdAPI() { }

		/// <summary>
		/// 一番単純なリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(UserSaveIdAPIRequest param, Action<UserSaveIdAPIResponse> callback){
				
			// Set first so that OnCompleted can find it. An instance that has not run Request
			// would throw on completion.
			this._callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + UserSaveIdAPI.path;       // WebAPIのパスGET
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
			// The reply's id sits one level down, under userSaveIdResponse, once FromJson has
			// filled the fields by name.
			UserSaveIdAPIResponse response = new UserSaveIdAPIResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<UserSaveIdAPIResponse>(json);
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
