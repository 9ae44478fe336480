namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// ポストに送るSスターの種類 (DebugAddPostAPIRequest.isPaySStarBuy)
	public enum PaySStarBuy
	{
		NORMAL = 0,	// 無償
		SBUY = 1,	// 有償 (購入扱い)
	}
}
