/*
 * Posts a StoryScenarioAPIRequest to story/story_scenario and returns the reply as a
 * StoryScenarioResponse. Request stores the caller's callback and joins the server base URL with
 * the path. It then gets the POST body from CreatePostData and the headers from GetDefaultHeaders,
 * and passes URL, body and headers to base.RequestPost. OnCompleted receives the reply JSON,
 * parses it and hands the object to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Emblem;
namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>
	/// シナリオ既読をリクエストするWebAPI
	/// </summary>
	public class StoryScenarioAPI : BaseAPI {
		/// <summary>
		/// Request appends this to the server URL by plain concatenation, with no separator added.
		/// </summary>
		public const string path = "story/story_scenario";
		/// <summary>
		/// リクエスト完了時のコールバック
		/// </summary>
		private Action<StoryScenarioResponse> _callback = null;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StoryScenarioAPI() { }
		/// <summary>
		/// シナリオ既読
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		/// <param name="callback">リクエスト完了時のコールバック</param>
		public void Request(StoryScenarioAPIRequest param, Action<StoryScenarioResponse> callback){

			// This must be set before the POST starts. OnCompleted invokes this field, and
			// invoking a null delegate throws.
			this._callback = callback;

			string url = ApplicationConfig.GetApplicationServerURL() + StoryScenarioAPI.path;    // WebAPIのパスGET
			byte[] postData = base.CreatePostData(param, false);                                // PostするパラメータはPOSTのbyte[]で渡す
			Dictionary<string, string> dic = GetDefaultHeaders();                               // ヘッダー情報

			base.RequestPost(url, postData, dic);                                               // リクエスト実行
		}

		//**************************************************************
		/// <summary>
		/// リクエスト完了時の処理
		/// </summary>
		/// <param name="json">レスポンスのJSON</param>
		//**************************************************************
		protected override void OnCompleted(string json){
			// JsonUtility.FromJson maps each JSON key to the public field of the same name. Keys
			// the reply omits leave their fields at the default, such as 0 for status.
			StoryScenarioResponse response = new StoryScenarioResponse();
			//取ってきた値をセット
			response = JsonUtility.FromJson<StoryScenarioResponse>(json);	
			//コールバックに返す
			this._callback(response);                                      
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

	/// <summary>
	/// シナリオ既読APIのリクエストクラス。
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
	//サーバー側のKEYに併せてメンバー変数を作る
	[SerializeField]
	public class StoryScenarioAPIRequest : RequestParameter{
		public int is_create_story = 0;
		/// <summary>
		/// Both fields go out with these values unless the caller overwrites them before calling
		/// Request.
		/// </summary>
		public int story_id = 10101;
	}
}
