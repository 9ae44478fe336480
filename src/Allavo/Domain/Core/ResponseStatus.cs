namespace Allavo.Domain.Core
{
	// レスポンスの status（0は失敗）
	public static class ResponseStatus
	{
		public const int CP_SHORTAGE = 2;	// CP不足
	}
}
