/*
 * Names the objectType values a debug post can carry, reusing the RewardObjectResponse constants
 * so each member's int matches the reward type.
 */
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.DebugMenu
{
	// デバッグでポストに送るオブジェクトの種類 (報酬の objectType と同じ値)
	public enum AddPostObjectType
	{
		/// <summary>
		/// 2 (chara) and 6 (EMP) have no member; DebugAddPostAPIRequest.objectType is an int, so a
		/// member must be cast before sending.
		/// </summary>
		SSTAR = RewardObjectResponse.OBJECT_TYPE_SSTAR,
		COSTUME = RewardObjectResponse.OBJECT_TYPE_COSTUME,
		ITEM = RewardObjectResponse.OBJECT_TYPE_ITEM,
		MP = RewardObjectResponse.OBJECT_TYPE_MP,
		SKILL = RewardObjectResponse.OBJECT_TYPE_SKILL,
		ROOM_ITEM = RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM,
		/// <summary>
		/// Same value as RewardType.RecoveryItem, under a different name.
		/// </summary>
		ITEM4 = RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM,	// 回復アイテム
		ITEM5 = RewardObjectResponse.OBJECT_TYPE_KEY_ITEM,		// 鍵
		EXCHANGE_POINT = RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT,
	}
}
