namespace Allavo.Infrastructure.WebAPI.Gacha
{
	// GachaExecuteAPIResponse.sstarResponseFlag の値
	public static class SStarResponseFlag
	{
		public const int NotUpdate = 0;	// sstarResponse は更新されていない
	}
}
