namespace Allavo.Domain.Exchange {

	/// <summary>
	/// 交換条件種別（レスポンスの exchangeConditionType）
	/// </summary>
	public enum ExchangeConditionType {
		None = 0,
		CostumeDuplicateCount = 1,
	}
}
