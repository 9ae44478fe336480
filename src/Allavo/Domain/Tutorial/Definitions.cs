namespace Allavo.Domain.Tutorial
{
	// チュートリアルの定数
	public static class Definitions
	{
		// チュートリアル終了後の進行度
		public const int TUTORIAL_PROGRESS_END = 99;
	}
}
