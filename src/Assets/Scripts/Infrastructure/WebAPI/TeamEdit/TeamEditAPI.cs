namespace Allavo.Infrastructure.WebAPI.TeamEdit
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;
	/// <summary>
	/// チーム編成更新をリクエストするWebAPI
	/// </summary>
	public class TeamEditAPI : BaseAPI
	{
		/// <summary>
		/// Joined to the server URL with no separator, so that URL must end in a slash.
		/// </summary>
		public const string	path = "team/team_edit";		//WebAPIのパス

		/// リクエスト完了時のコールバック
		private Action<TeamEditResponse> _callback = null;

		/// コンストラクタ
		public TeamEditAPI() {
		}

		/// <summary>
		/// チーム所編成更新一番単純なリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(TeamEditAPIRequest param, Action<TeamEditResponse> callback){

			// OnCompleted invokes this without a null check; a later Request on this instance
			// replaces it for pending replies.
			this._callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + TeamEditAPI.path;			// WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);					// PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();					// ヘッダー情報

			base.RequestPost(url, postData, dic);										// リクエスト実行
		}

		/// <summary>
		/// リクエスト完了時の処理
		/// </summary>
		/// <param name="json">レスポンスのJSON</param>
		protected override void OnCompleted(string json) {
			// FromJson binds keys by exact field name and throws on malformed JSON; OnError does
			// not reach the callback either.
			TeamEditResponse response = new TeamEditResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<TeamEditResponse>(json);		
			//Responseをスルー
			this._callback(response);                                      // コールバックに返す
		}

		/// <summary>
		/// リクエスト失敗時の処理
		/// </summary>
		protected override void OnError()
		{
		}
	}
}
