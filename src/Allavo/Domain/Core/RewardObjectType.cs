/*
 * Gives the no-reward type, reusing RewardObject's invalid object type value.
 */
namespace Allavo.Domain.Core
{
	// 報酬（RewardObject.objectType）の種別
	public static class RewardObjectType
	{
		public const int NONE = RewardObject.OBJECT_TYPE_INVALID;	// 報酬なし
	}
}
