/*
 * Request fields for user/recovery_cp: three ints that start at 0, and device_name, which starts
 * as an empty string rather than null.
 */
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// ユーザーCK回復WebAPIのリクエストクラス
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
	//サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class UserRecoveryCpAPIRequest : RequestParameter
	{
			public int id;
			public int num;
			public int isFree;

		public string device_name = string.Empty;
	}
}
