namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲームのフェーズ（開始APIの startGame）.
	/// </summary>
	public enum SoccerGameType {
		NONE = 0,			// スキル
		DRIBBLE_PHASE,		// ドリブルフェーズ
		PASS_PHASE,			// パスフェーズ
		SHOOT_PHASE,		// シュートフェーズ
		DEFENSE_PHASE,		// ディフェンスフェーズ
		RESULT,				// ゲーム結果
	}
}
