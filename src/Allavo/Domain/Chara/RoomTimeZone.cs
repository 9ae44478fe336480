namespace Allavo.Domain.Chara
{
	// 部屋セリフの時間帯（マスタ m_room_chara_serif の time）
	public enum RoomTimeZone
	{
		All = 0,
		Morning,
		Noon,
		Night,
	}
}
