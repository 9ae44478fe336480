/*
 * Takes one phase's share of a dribble position master record: two enemy positions and two target
 * positions. The constructor picks them by phase, and four properties expose them.
 */
using UnityEngine;
using Allavo.Data.Master;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルのフェイズ毎の配置（マスタ m_soccer_game_dribble_position の1フェイズ分）.
	/// </summary>
	public class MasterDribblePosition {
		public MasterDribblePosition(MasterSoccerGameDribblePositionRecord record, DribblePhaseType phase) {
			switch (phase) {
			case DribblePhaseType.PHASE1:
				Set(record.Phase1Enemy1, record.Phase1Enemy2, record.Phase1Target1, record.Phase1Target2);
				break;
			case DribblePhaseType.PHASE2:
				Set(record.Phase2Enemy1, record.Phase2Enemy2, record.Phase2Target1, record.Phase2Target2);
				break;
			// Any phase other than 1 or 2 lands here, so PHASE3 and any out-of-range value both
			// read the phase 3 columns.
			default:
				Set(record.Phase3Enemy1, record.Phase3Enemy2, record.Phase3Target1, record.Phase3Target2);
				break;
			}
		}

		public Vector2 Enemy1Position { get; private set; }		// 左の敵
		public Vector2 Enemy2Position { get; private set; }		// 右の敵
		public Vector2 Target1Position { get; private set; }	// 1つめの目標
		public Vector2 Target2Position { get; private set; }	// 2つめの目標

		private void Set(Vector2 enemy1, Vector2 enemy2, Vector2 target1, Vector2 target2) {
			Enemy1Position = enemy1;
			Enemy2Position = enemy2;
			Target1Position = target1;
			Target2Position = target2;
		}
	}
}
