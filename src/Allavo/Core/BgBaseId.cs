/*
 * Place IDs count up from Classroom = 1, so SoccerLoad is 9.
 */
namespace Allavo.Core
{
	// 背景の場所ID（背景IDの上3桁）
	public enum BgBaseId
	{
		Classroom = 1,
		AllavoMap,
		Corridor,
		Ground,
		PracticeRoom,
		PracticeGround,
		Shop,
		Clubroom,
		SoccerLoad,
	}
}
