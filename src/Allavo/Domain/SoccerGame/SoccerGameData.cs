/*
 * Tracks the progress of one mini-game on the client. It holds the current and previous phase, the
 * current dribble sub-phase, the chosen dribbler and shooter, the offense and defense scores, the
 * per-phase results, and the string of picked-up items. A result that was never saved reads as -1,
 * so an unplayed phase reads as not performed.
 */
using System.Collections.Generic;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲームの進行データ.
	/// </summary>
	public class SoccerGameData {
		public SoccerGameData() {
			GameType = SoccerGameType.NONE;
			BeforeGameType = SoccerGameType.NONE;
			DribblePhase = DribblePhaseType.PHASE1;
			ItemStringData = string.Empty;
		}

		#region	機能
		public SoccerGameType GameType { get; private set; }			// 現在のフェーズ
		public SoccerGameType BeforeGameType { get; private set; }		// 直前のフェーズ
		public DribblePhaseType DribblePhase { get; private set; }		// ドリブルのフェイズ
		public int DribbleCharaId { get; private set; }					// ドリブルするキャラID
		public int ShootCharaId { get; private set; }					// シュートするキャラID
		public string ItemStringData { get; private set; }				// 拾ったアイテム（"|種別,ID,個数|"の連結）
		public int Score { get { return _offenseScore + _defenseScore; } }	// 合計得点
		#endregion

		//! フェーズを進める（今のフェーズは直前のフェーズになる）
		public void SetPlayGameType(SoccerGameType gameType) {
			// Order matters: the old phase is copied before it is overwritten. After moving from
			// DRIBBLE_PHASE to PASS_PHASE, BeforeGameType is DRIBBLE_PHASE.
			BeforeGameType = GameType;
			GameType = gameType;
		}

		public void SetDribblePhase(DribblePhaseType phase) { DribblePhase = phase; }
		public void SetDribbleCharaId(int charaId) { DribbleCharaId = charaId; }
		public void SetShootCharaId(int charaId) { ShootCharaId = charaId; }

		//! 今のフェーズの得点に加算する（ディフェンス以外はオフェンス得点）
		public void AddScore(int score) {
			// Points go to a score according to the current phase, so call SetPlayGameType before
			// AddScore. For example, 3 added during DEFENSE_PHASE raises the defense score, while
			// the same 3 added during SHOOT_PHASE raises the offense score.
			if (GameType == SoccerGameType.DEFENSE_PHASE) {
				_defenseScore += score;
			} else {
				_offenseScore += score;
			}
		}

		public int GetOffenseScore() { return _offenseScore; }
		public int GetDefenseScore() { return _defenseScore; }

		//! フェーズの結果（1:成功、0:失敗、-1:未実施）
		public void SaveGameResult(SoccerGameType gameType, int result) { _gameResults[gameType] = result; }
		public int GetGameResult(SoccerGameType gameType) {
			int result;
			// A phase that was never saved gives -1. Saving a phase again overwrites its earlier
			// result.
			return _gameResults.TryGetValue(gameType, out result) ? result : -1;
		}

		//! ドリブルのフェイズ毎の結果
		public void SaveDribblePhaseResult(DribblePhaseType phase, int result) { _dribblePhaseResults[phase] = result; }
		public int GetDribblePhaseResult(DribblePhaseType phase) {
			int result;
			return _dribblePhaseResults.TryGetValue(phase, out result) ? result : (int)DribblePhaseResultType.NO_ACT;
		}

		/// <summary>
		/// Plain concatenation: each piece must carry its own delimiters, and nothing is added or
		/// removed.
		/// </summary>
		public void AddItemData(string itemData) { ItemStringData += itemData; }

		private int _offenseScore;
		private int _defenseScore;
		private Dictionary<SoccerGameType, int> _gameResults = new Dictionary<SoccerGameType, int>();
		private Dictionary<DribblePhaseType, int> _dribblePhaseResults = new Dictionary<DribblePhaseType, int>();
	}
}
