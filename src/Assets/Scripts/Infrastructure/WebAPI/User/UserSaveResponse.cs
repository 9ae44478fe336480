/*
 * A single int saveId, used in the change-name, save, sign-in and register replies.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// 退避データのレスポンスクラス。
	/// </summary>
	[Serializable]
	public class UserSaveResponse : JsonModel
	{
			public int saveId;
	}
}
