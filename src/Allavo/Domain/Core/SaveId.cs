/*
 * Maps the club room save slots onto UserSave.SaveTypeId values, so both enums share the same
 * numbers.
 */
namespace Allavo.Domain.Core
{
	// クラブルームで使うユーザーセーブID (UserSave.SaveTypeId)
	public enum SaveId
	{
		FIRST_CLUBROOM = UserSave.SaveTypeId.NAME_CHANGE,	// 初回クラブルームでの名前変更
		MAIN_STORY_INDUCTION = UserSave.SaveTypeId.MAINSTORY_INDUCTION,
		STORE_REVIEW = UserSave.SaveTypeId.STORE_REVIEW,
	}
}
