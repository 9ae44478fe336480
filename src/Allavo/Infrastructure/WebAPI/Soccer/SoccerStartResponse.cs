/*
 * Result of starting a story match: a status value, the story record, the scenario strings and the
 * updated user.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Infrastructure.WebAPI.Soccer
{
	/// <summary>サッカースタートAPIで使用するレスポンス</summary>
	[Serializable]
	public class SoccerStartResponse : JsonModel
	{		
		public int status;
		public StoryResponse story;
		public string[] scenarios;
		
		public UserResponse userResponse;
		 
	}
}
