using Allavo.Domain.Core;

namespace Allavo.Domain.SoccerGame
{
	/// <summary>
	/// 練習試合の結果画面で使うユーザー保存ID（UserSave.SaveTypeId）
	/// </summary>
	public static class SaveID
	{
		// 敗北時の部活ガイドを見た
		public const int ResultAssistGuide = (int)UserSave.SaveTypeId.LOSED_PRACTICE_GUIDE;
	}
}
