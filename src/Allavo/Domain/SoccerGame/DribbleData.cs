/*
 * Turns the dribble phase response into domain objects. It creates one DribbleCharaData per
 * dribbling character. For each of the three phases it builds a list of defending enemies and a
 * list of pickup items, both keyed by DribblePhaseType. Placement is added later by
 * SetMasterDribblePosition, which builds one MasterDribblePosition per phase from a master record.
 * GetMasterDribblePosition works only after that call.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルフェーズの情報.
	/// </summary>
	public class DribbleData {
		public DribbleData(SoccerGameDribbleResponse response) {
			_dribble = response;
			CharaDataList = new List<DribbleCharaData>();
			for (int i = 0; i < response.dribbleCharaList.Count; i++) {
				CharaDataList.Add(new DribbleCharaData(response.dribbleCharaList[i]));
			}
			// Each phase maps to its own numbered response lists. AddPhase uses Dictionary.Add, so
			// adding the same phase a second time throws.
			AddPhase(DribblePhaseType.PHASE1, response.defenseEnemyDataList1, response.itemDataList1);
			AddPhase(DribblePhaseType.PHASE2, response.defenseEnemyDataList2, response.itemDataList2);
			AddPhase(DribblePhaseType.PHASE3, response.defenseEnemyDataList3, response.itemDataList3);
		}

		#region	機能
		public int FirstCharaId { get { return _dribble.dribbleFirstCharaId; } }	// 最初にドリブルするキャラID
		public List<DribbleCharaData> CharaDataList { get; private set; }			// ドリブルキャラ
		#endregion

		/// <summary>
		/// Searches the list in order and returns null when no dribbling character has that id, so
		/// callers must check the result.
		/// </summary>
		public DribbleCharaData GetCharaData(int charaId) {
			for (int i = 0; i < CharaDataList.Count; i++) {
				if (CharaDataList[i].DribbleCharaId == charaId) {
					return CharaDataList[i];
				}
			}
			return null;
		}

		public List<DribbleEnemyData> GetEnemyDataList(DribblePhaseType phase) { return _enemyLists[phase]; }
		public List<DribbleItemData> GetItemDataList(DribblePhaseType phase) { return _itemLists[phase]; }

		//! 敵チームに応じた配置を登録
		public void SetMasterDribblePosition(MasterSoccerGameDribblePositionRecord record) {
			// Cleared first so that a second record replaces every phase instead of throwing on a
			// duplicate key.
			_positions.Clear();
			// Iterates the phases that have enemy lists, which are the three added in the
			// constructor.
			foreach (var phase in _enemyLists.Keys) {
				_positions.Add(phase, new MasterDribblePosition(record, phase));
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException until SetMasterDribblePosition has been called.
		/// </summary>
		public MasterDribblePosition GetMasterDribblePosition(DribblePhaseType phase) { return _positions[phase]; }

		private void AddPhase(DribblePhaseType phase, List<SoccerGameDribbleEnemyResponse> enemies, List<SoccerGameDribbleItemResponse> items) {
			var enemyList = new List<DribbleEnemyData>();
			for (int i = 0; i < enemies.Count; i++) {
				enemyList.Add(new DribbleEnemyData(enemies[i]));
			}
			var itemList = new List<DribbleItemData>();
			for (int i = 0; i < items.Count; i++) {
				itemList.Add(new DribbleItemData(items[i]));
			}
			_enemyLists.Add(phase, enemyList);
			_itemLists.Add(phase, itemList);
		}

		private SoccerGameDribbleResponse _dribble;
		private Dictionary<DribblePhaseType, List<DribbleEnemyData>> _enemyLists = new Dictionary<DribblePhaseType, List<DribbleEnemyData>>();
		private Dictionary<DribblePhaseType, List<DribbleItemData>> _itemLists = new Dictionary<DribblePhaseType, List<DribbleItemData>>();
		private Dictionary<DribblePhaseType, MasterDribblePosition> _positions = new Dictionary<DribblePhaseType, MasterDribblePosition>();
	}
}
