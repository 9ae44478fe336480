namespace Allavo.Domain.Team
{
	// ポジション（マスタ m_formation の position_type、スキル対象 FW〜GK と同じ並び）
	public enum PositionType
	{
		FW = 1,
		MF,
		DF,
		GK,
	}
}
