/*
 * Numbers the reward object types from 1 upward in declaration order.
 */
namespace Allavo.Domain.Core
{
	// オブジェクト種別（RewardObject の objectType）
	public enum ObjectType
	{
		SStar = 1,
		CHARACTER,
		Costume,
		Item,
		MP,
		EMP,
		Skill,
		RoomItem,
		RecoveryItem,
		KeyItem,
		ExchangePoint,
	}
}
