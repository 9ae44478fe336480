namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// 試合の作戦（soccer/end の strategy）
	/// </summary>
	public enum STRATEGY_ID
	{
		NORMAL = 1,
	}
}
