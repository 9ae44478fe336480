namespace Allavo.Infrastructure.WebAPI.Exchange
{
	// ExchangeAutoConvertResultResponse.isConvert の値（0: 変換していない）
	public enum ConvertFlag
	{
		Convert = 1,	// 変換した
	}
}
