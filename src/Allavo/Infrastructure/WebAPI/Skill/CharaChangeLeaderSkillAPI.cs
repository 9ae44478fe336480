/*
 * Changes a character's leader skill setup: Request posts the character, the field skill and its
 * level, and comma-separated skill IDs with the default headers, and OnCompleted turns the
 * server's JSON into CharaChangeLeaderSkillAPIResponse for the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Skill
{
	/// <summary>
	/// リーダー技変更API
	/// </summary>
	public class CharaChangeLeaderSkillAPI : BaseAPI
	{
		public const string path = "chara/change_leader_skill";
		/// <summary>
		/// Each Request sets this field, so a later Request overwrites it before an earlier reply
		/// arrives.
		/// </summary>
		private System.Action<CharaChangeLeaderSkillAPIResponse> _callback;	// 終了後に呼び出すメソッド
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(CharaChangeLeaderSkillAPIRequest param, System.Action<CharaChangeLeaderSkillAPIResponse> callback)
		{
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			var postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}
		
		protected override void OnCompleted(string json)
		{
			var response = new CharaChangeLeaderSkillAPIResponse();
			response = JsonUtility.FromJson<CharaChangeLeaderSkillAPIResponse>(json);
			this._callback(response);
		}
		
		protected override void OnError()
		{
		}	
	}
}
