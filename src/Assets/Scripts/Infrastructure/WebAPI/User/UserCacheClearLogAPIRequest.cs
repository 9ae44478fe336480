/*
 * Declares no fields of its own, so the request object carries nothing beyond what
 * RequestParameter holds. The constructor does no extra work.
 */
using UnityEngine;
using System;
using Allavo.Domain.Core;

namespace Allavo.Infrastructure.WebAPI.User
{
	/// <summary>
	/// キャッシュクリアログ送信WebAPIのリクエストクラス
	/// ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	/// 設定しなかった場合は、ToStringされた値で送られます。
	/// </summary>
	//サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class UserCacheClearLogAPIRequest : RequestParameter
	{
			public UserCacheClearLogAPIRequest ()
			{
					
			}

	}
}
