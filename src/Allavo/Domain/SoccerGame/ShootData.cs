/*
 * Wraps the shoot phase response. It creates one ShootCharaData per entry of shootCharaList, in
 * order. The opposing goalkeeper id and defense status are read straight from the response.
 */
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// シュートフェーズの情報.
	/// </summary>
	public class ShootData {
		public ShootData(SoccerGameShootResponse response) {
			_shoot = response;
			ShootCharaList = new List<ShootCharaData>();
			for (int i = 0; i < response.shootCharaList.Count; i++) {
				ShootCharaList.Add(new ShootCharaData(response.shootCharaList[i]));
			}
		}

		#region 機能
		public List<ShootCharaData> ShootCharaList { get; private set; }				// シュートキャラ
		public int EnemyGoalKeeperId  { get { return _shoot.enemyGoalKeeperId; } }		// 相手ゴールキーパーID
		public int EnemyDefenseStatus { get { return _shoot.enemyDefenseStatus; } }	// 相手守備ステータス
		#endregion

		private SoccerGameShootResponse _shoot;
	}
}
