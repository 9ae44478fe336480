/*
 * Numbers the three dribble phases 1 to 3, matching response lists 1 to 3.
 */
namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルのフェイズ（データリスト1〜3に対応）.
	/// </summary>
	public enum DribblePhaseType {
		PHASE1 = 1,
		PHASE2,
		PHASE3,
	}
}
