/*
 * Carries one int, saveId, which is 0 unless the caller sets it.
 */
using System;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// セーブID登録WebAPIのリクエストクラス
	/// </summary>
	//サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class UserSaveIdAPIRequest : RequestParameter
	{
			public int saveId;
	}
}
