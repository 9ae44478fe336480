namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲームの勝敗結果（終了APIの gameResult）.
	/// </summary>
	public static class SoccerGameResultType {
		public const int None = -1;
		public const int Lose = 0;			// 敗北
		public const int Win = 1;			// 勝利
		public const int WinLarge = 2;		// 大勝利
		public const int WinAssurance = 3;	// 完全勝利
		public const int Draw = 4;			// 引き分け
	}
}
