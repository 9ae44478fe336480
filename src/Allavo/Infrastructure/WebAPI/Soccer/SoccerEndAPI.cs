/*
 * Posts the soccer result, story, team, opponent team and strategy IDs to the soccer end endpoint,
 * then delivers the parsed SoccerEndResponse to the callback saved by Request.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>
	/// サッカー強制終了API
	/// </summary>
	public class SoccerEndAPI : BaseAPI
	{
		public const string path = "soccer/end";
		private System.Action<SoccerEndResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(SoccerEndAPIRequest param, System.Action<SoccerEndResponse> callback)
		{
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new SoccerEndResponse();
			response = JsonUtility.FromJson<SoccerEndResponse>(json);
			// The callback receives the parsed object, and JSON keys with no matching field are
			// ignored.
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
