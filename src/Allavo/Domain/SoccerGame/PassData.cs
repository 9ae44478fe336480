/*
 * Wraps the pass phase response as a list of passing characters and a list of defending enemies,
 * both in response order. SetMasterPassPosition then stores the master placement record and gives
 * each enemy its start position by list index.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// パスフェーズの情報.
	/// </summary>
	public class PassData {
		public PassData(SoccerGamePassResponse response) {
			CharacterDataList = new List<PassCharacterData>();
			for (int i = 0; i < response.passCharacterList.Count; i++) {
				CharacterDataList.Add(new PassCharacterData(response.passCharacterList[i]));
			}
			EnemyDataList = new List<PassEnemyData>();
			for (int i = 0; i < response.defenseEnemyDataList.Count; i++) {
				EnemyDataList.Add(new PassEnemyData(response.defenseEnemyDataList[i]));
			}
		}

		#region 機能
		public List<PassCharacterData> CharacterDataList { get; private set; }	// パスキャラ
		public List<PassEnemyData> EnemyDataList { get; private set; }			// 相手キャラ
		public MasterSoccerGamePassPositionRecord MasterPassPosition { get; private set; }	// 配置
		#endregion

		//! 敵チームに応じた配置を登録し、相手キャラを左・中・右に置く
		public void SetMasterPassPosition(MasterSoccerGamePassPositionRecord record) {
			MasterPassPosition = record;
			// Index order pairs the first enemy with Enemy1, the second with Enemy2 and the third
			// with Enemy3.
			var positions = new[] { record.Enemy1, record.Enemy2, record.Enemy3 };
			// Stops at the shorter length. With two enemies, only Enemy1 and Enemy2 are used. A
			// fourth enemy keeps its default position.
			for (int i = 0; i < EnemyDataList.Count && i < positions.Length; i++) {
				EnemyDataList[i].SetPosition(positions[i]);
			}
		}
	}
}
