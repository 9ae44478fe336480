/*
 * Parses the user/recovery_cp reply: the user, an array of recovery items, the objects sstar and
 * recoveryCPDaily, and two int fields alongside them, updateSStar and updateRecoveryCPDaily.
 */
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// ユーザーCK回復WebAPIのレスポンスクラス。
	/// フィールド変数名はそのままJSONのKEY名になります。
	/// </summary>
	[Serializable]
	public class UserRecoveryCpAPIResponse : JsonModel
	{
			public UserResponse user;

			public int updateSStar;

			public Allavo.Infrastructure.WebAPI.Core.SStarResponse sstar;
			public Allavo.Infrastructure.WebAPI.Item.RecoveryItemResponse[] recoveryItems;

			public int updateRecoveryCPDaily;
			public Allavo.Infrastructure.WebAPI.Core.RecoveryCPDailyResponse recoveryCPDaily;
	}
}
