/*
 * Sign-in request strings. user_save_ids is null unless set, while the four device strings start
 * empty, and any list of save ids must be encoded into that one string.
 */
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{

	/// <summary>
	/// サインインWebAPIのリクエストクラス
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
    //サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class UserSigninAPIRequest : RequestParameter
	{
		public string user_save_ids;
		public string device_name = string.Empty;
		public string device = string.Empty;
		public string osVer = string.Empty;
		public string adId = string.Empty;
	}
}
