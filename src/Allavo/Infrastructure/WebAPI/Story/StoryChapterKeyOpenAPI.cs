/*
 * Unlocks a story chapter key: Request posts the part and chapter IDs, both defaulting to 1.
 * OnCompleted parses the reply into StoryChapterKeyOpenResponse, which holds a status and the
 * user's chapter key record, and passes it to the stored callback.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>
	/// ストーリーチャプターキー開放API
	/// </summary>
	public class StoryChapterKeyOpenAPI : BaseAPI
	{
		public const string path = "story/story_chapter_open";
		private System.Action<StoryChapterKeyOpenResponse> _callback;
		
		/// <summary>
		/// リクエスト
		/// </summary>
		/// <param name="param"></param>
		/// <param name="callback">通信終了後の処理</param>
		public void Request(StoryChapterKeyOpenAPIRequest param, System.Action<StoryChapterKeyOpenResponse> callback)
		{
			// Replaced on each Request, so overlapping calls share the latest callback.
			this._callback = callback;

			var url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			
			// ヘッダーにトークン付与
			var headers = GetDefaultHeaders();

			RequestPost(url, postData, headers);
		}

		protected override void OnCompleted(string json)
		{
			var response = new StoryChapterKeyOpenResponse();
			response = JsonUtility.FromJson<StoryChapterKeyOpenResponse>(json);
			this._callback(response);
		}

		protected override void OnError()
		{
		}
	}
}
