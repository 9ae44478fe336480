/*
 * Holds a single emblemId parsed from the userEmblem key of the sign-in and registration replies.
 */
using Allavo.Domain.Core;
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
		[Serializable]
	public class UserEmblemResponse : JsonModel
	{
		public int emblemId;
	}
}
