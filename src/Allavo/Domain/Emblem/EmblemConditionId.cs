/*
 * Numbers the emblem acquisition condition kinds from 1 upward in declaration order.
 */
namespace Allavo.Domain.Emblem
{
	// エンブレム取得条件種類（マスタの emblem_condition_id）
	public enum EmblemConditionId
	{
		SOCCER_WIN_NUM = 1,
		LEADER_SOCCER_WIN_NUM,
		CHARA_ALLAVO_NUM,
		COSTUME_ALLAVO_NUM,
		STORY_CLEAR,
		LOGIN_NUM,
		EVENT_MAP_ALL_OPEN,
	}
}
