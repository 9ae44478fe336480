namespace Allavo.Domain.Chara
{
	// 部屋セリフの季節（マスタ m_room_chara_serif の month）
	public enum RoomSeason
	{
		All = 0,
		Sping,
		Summer,
		Autumn,
		Winter,
	}
}
