/*
 * Two strings, key and iv, parsed from userAuth in the sign-in and registration replies.
 */
using Allavo.Domain.Core;
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
		[Serializable]
	public class UserAuthResponse : JsonModel
	{
		/**
		 * UserAuth
		 */
		public string key;
		public string iv;
	}
}
