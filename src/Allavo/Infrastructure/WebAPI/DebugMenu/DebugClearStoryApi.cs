/*
 * Sends part, chapter and episode ids to a debug endpoint and passes the parsed reply, a list of
 * stories, to the callback given to Request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ストーリーをクリア状態にする
	public class DebugClearStoryApi : BaseAPI
	{
		public const string path = "debug/clear_story";

		private Action<DebugClearStoryApiResponse> _callback;

		public void Request(DebugClearStoryApiRequest param, Action<DebugClearStoryApiResponse> callback)
		{
			// Each call replaces the saved callback, and OnCompleted calls whichever one was saved
			// last.
			_callback = callback;
			string url = ApplicationConfig.GetApplicationServerURL() + path;
			byte[] postData = CreatePostData(param);
			Dictionary<string, string> headers = GetDefaultHeaders();
			RequestPost(url, postData, headers);
		}

		// 正常
		protected override void OnCompleted(string json)
		{
			_callback(JsonUtility.FromJson<DebugClearStoryApiResponse>(json));
		}

		// 異常
		protected override void OnError()
		{
		}
	}

	[Serializable]
	public class DebugClearStoryApiRequest : RequestParameter
	{
		public int partId;
		public int chapterId;
		public int episodeId;
	}

	[Serializable]
	public class DebugClearStoryApiResponse : JsonModel
	{
		/// <summary>
		/// JsonUtility fills this List from a JSON array named stories, using StoryResponse from
		/// the Story namespace for each element.
		/// </summary>
		public List<StoryResponse> stories;
	}
}
