/*
 * Gives names to RewardObjectResponse objectType ints, so a value such as 4 can be cast to
 * RewardType.Item.
 */
namespace Allavo.Infrastructure.WebAPI.Core
{
	// 報酬の種類 (RewardObjectResponse.objectType)
	public enum RewardType
	{
		/// <summary>
		/// Values 2 (chara) and 6 (EMP) have no member here, so casting them gives an unnamed
		/// RewardType value.
		/// </summary>
		SStar = RewardObjectResponse.OBJECT_TYPE_SSTAR,
		Costume = RewardObjectResponse.OBJECT_TYPE_COSTUME,
		Item = RewardObjectResponse.OBJECT_TYPE_ITEM,
		MP = RewardObjectResponse.OBJECT_TYPE_MP,
		Skill = RewardObjectResponse.OBJECT_TYPE_SKILL,
		RoomItem = RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM,
		RecoveryItem = RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM,
		KeyItem = RewardObjectResponse.OBJECT_TYPE_KEY_ITEM,
		ExchangePoint = RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT,
	}
}
