/*
 * Four int strategy values that StrategyUpdateAPI turns into the POST body. Each starts at 0, so a
 * value the caller leaves unset is sent as 0.
 */
namespace Allavo.Infrastructure.WebAPI.Strategy
{
	using UnityEngine;
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;

	/**
	 * StrategyUpdateAPIのリクエストクラス。
	 * ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	 * 設定しなかった場合は、ToStringされた値で送られます。
	 */
	//サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class StrategyUpdateAPIRequest : RequestParameter
	{
		public int strategyShoot = 0;
		public int strategyDribble = 0;
		public int strategyPass = 0;
		public int strategyDefense = 0;
	}
}
