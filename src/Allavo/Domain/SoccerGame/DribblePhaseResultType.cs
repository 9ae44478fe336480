namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルのフェイズ結果（1:成功、0:失敗）.
	/// </summary>
	public enum DribblePhaseResultType {
		NO_ACT = -1,	// 未実施
	}
}
