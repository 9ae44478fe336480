/*
 * The top-level reply of strategy/update. Its strategy key parses into a StrategyResponse.
 */
namespace Allavo.Infrastructure.WebAPI.Strategy
{
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI.Strategy;


	[Serializable]
	public class StrategyUpdateAPIResponse : JsonModel
	{
		public StrategyResponse strategy;
	}
}
