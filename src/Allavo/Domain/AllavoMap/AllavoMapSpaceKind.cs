/*
 * Space kinds run from Scenario = 1 up to LabyrinthEvent = 10.
 */
namespace Allavo.Domain.AllavoMap
{
	// マスの種類（マスタの space_kind）
	public enum AllavoMapSpaceKind
	{
		Scenario = 1,
		Item,
		MaxLv,
		StatusUpShoot,
		StatusUpDribble,
		StatusUpPass,
		StatusUpDefense,
		Voice,
		KeyItem,
		LabyrinthEvent,
	}
}
