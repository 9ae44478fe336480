namespace Allavo.Domain.Chara
{
	// 部屋セリフの解放条件（マスタ m_room_chara_serif の unlock_condition_id、0は条件なし）
	public enum RoomSerifUnLockCondition
	{
		Voice = 1,
		Story,
		Scenario,
	}
}
