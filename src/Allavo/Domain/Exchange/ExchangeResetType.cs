namespace Allavo.Domain.Exchange {

	/// <summary>
	/// 交換回数のリセット種別（レスポンスの resetType、0はリセットなし）
	/// </summary>
	public enum ExchangeResetType {
		Daily = 1,
		Weekly,
		Monthly,
	}
}
