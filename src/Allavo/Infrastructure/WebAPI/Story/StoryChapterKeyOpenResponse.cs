/*
 * Reply of the chapter key open call: a status plus one chapter key record that gives user, part
 * and chapter IDs and an int unlock flag.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>ストーリーチャプターキー開放APIのレスポンス</summary>
	public class StoryChapterKeyOpenResponse : JsonModel
	{
		public int status;
		public StoryChapterKeyResponse storyChapterKeyResponse;
	}

	/// <summary>ユーザーストーリーチャプターキー情報のレスポンス</summary>
	[Serializable]
	public class StoryChapterKeyResponse
	{
		public int userId;
		public int partId;
		public int chapterId;
		public int unlockFlag;
	}
}
