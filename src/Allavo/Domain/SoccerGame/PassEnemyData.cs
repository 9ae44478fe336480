/*
 * Read-only view over one enemy blocking the pass, exposing its id and blocking status. Its start
 * position is set from outside through SetPosition and stays zero until then.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// パスを邪魔する相手キャラのデータ.
	/// </summary>
	public class PassEnemyData {
		public PassEnemyData(SoccerGamePassEnemyResponse enemy) {
			_enemy = enemy;
		}

		#region 機能
		public int EnemyCharaId     { get { return _enemy.enemyCharaId; } }	// 相手キャラID
		public int PassStatus       { get { return _enemy.passStatus; } }		// パス邪魔ステータス
		public Vector2 InitPosition { get; private set; }						// 初期位置
		#endregion

		public void SetPosition(Vector2 position) { InitPosition = position; }

		private SoccerGamePassEnemyResponse _enemy;
	}
}
