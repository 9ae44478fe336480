/*
 * Read-only view over one defending enemy from the dribble response, exposing its character id and
 * the status it uses to block the dribble.
 */
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルの相手キャラのデータ.
	/// </summary>
	public class DribbleEnemyData {
		public DribbleEnemyData(SoccerGameDribbleEnemyResponse enemy) {
			_enemy = enemy;
		}

		#region 機能
		public int EnemyCharaId  { get { return _enemy.enemyCharaId; } }	// 相手キャラID
		public int DribbleStatus { get { return _enemy.dribbleStatus; } }	// ドリブル邪魔ステータス
		#endregion

		private SoccerGameDribbleEnemyResponse _enemy;
	}
}
