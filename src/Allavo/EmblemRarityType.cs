namespace Allavo
{
	// エンブレムのレアリティ（マスタ m_emblem の rarity）
	public enum EmblemRarityType
	{
		BRONZE = 1,
		SILVER,
		GOLD,
		PLATINUM,
	}
}
