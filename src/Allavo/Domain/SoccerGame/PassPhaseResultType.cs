namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// パスフェーズの結果.
	/// </summary>
	public enum PassPhaseResultType {
		NO_ACT = -1,	// 未実施
		FAILED = 0,		// 失敗
		SUCCESS = 1,	// 成功
	}
}
