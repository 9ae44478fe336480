/*
 * Wraps one defense response from the match API and adds enemy ball positions parsed from a master
 * record. The position list starts empty. Each call to SetMasterDefense appends to it and keeps
 * the record it was given.
 */
using System;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.SoccerGame;
using Allavo.Data.Master;

namespace Allavo.Domain.SoccerGame {

	/// <summary>
	/// 防御の情報.
	/// </summary>
	public class DefenseData {
		public DefenseData(SoccerGameDefenseResponse response) {
			_defense = response;
			this._positionList = new List<int>();
		}
		#region	機能
		public int DefenseCharaId       { get { return _defense.defenseCharaId; } }			// 防御側キャラID
		public int DefenseStatusAfter   { get { return _defense.defenseStatusAfter; } }		// 防御キャラ防御ステータス減算後
		public int DefenseStatusBefore  { get { return _defense.defenseStatusBefore; } }	// 防御キャラ防御ステータス減算前
		public int WazaId               { get { return _defense.wazaId; } }					// 使用技
		public int EnemyForwardCharaID  { get { return _defense.enemyForwardCharaID; } }	// 前線キャラ

		public int EnemyShootStatus { get { return _defense.enemyShootStatus; } }	// 敵の前線キャラのシュートステータス

		//!< 速度低下率(100分の1にした値)
		public int speedDownRate { get{ return _defense.speedDownRate / 100; } }
		#endregion

		//!< 敵位置情報
		public List<int> PositionIdList { get { return this._positionList; } }	

		//! マスタ情報登録
		public void SetMasterDefense(MasterSoccerGameDefenseBallPositionRecord masterDefense) {
			_masterDefense = masterDefense;
			// For example, "3,7,12" appends [3, 7, 12]. An empty or non-numeric entry throws, and
			// a second call adds the positions again.
			string[] ballList = masterDefense.enemyBallPosition.Split(',');
			for(int index = 0; index < ballList.Length; index++) {
				_positionList.Add(Int32.Parse(ballList[index]));
			}
		}

		private SoccerGameDefenseResponse _defense;
		private MasterSoccerGameDefenseBallPositionRecord _masterDefense;

		private List<int> _positionList;		//!< 敵の位置情報格納リスト
	}
}
