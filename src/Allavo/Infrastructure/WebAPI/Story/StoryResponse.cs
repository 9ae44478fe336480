/*
 * One story the user has opened, with its ID and int unlock and clear flags.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>ユーザーが開放しているストーリー情報のレスポンス</summary>
	[Serializable]
	public class StoryResponse : JsonModel
	{
		public int storyId;
		public int unlockFlag;
		public int clearFlag;
	}
}
