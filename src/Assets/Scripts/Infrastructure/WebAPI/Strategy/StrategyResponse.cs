/*
 * Holds strategy values parsed from JSON: strategyPoint, four int values and four float rates,
 * each read from the key that matches its field name.
 */
namespace Allavo.Infrastructure.WebAPI.Strategy
{
	using System;
	using Allavo.Domain.Core;


	/**
	 * StrategyUpdateAPIのレスポンスクラス。
	 * フィールド変数名はそのままJSONのKEY名になります。
	 */
	[Serializable]
	public class StrategyResponse : JsonModel
	{
			public int strategyPoint;
			public int strategyShoot;
			public int strategyDribble;
			public int strategyPass;
			public int strategyDefense;
			public float strategyShootRate;
			public float strategyDribbleRate;
			public float strategyPassRate;
			public float strategyDefenseRate;
	}
}
