/*
 * Read-only wrapper over one dribbling-character response. Each property returns one response
 * field unchanged, including both stat values.
 */
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ドリブルキャラのデータ.
	/// </summary>
	public class DribbleCharaData {
		public DribbleCharaData(SoccerGameDribbleCharaResponse dribbleChara) {
			_dribbleChara = dribbleChara;
		}

		#region 機能
		public int DribbleCharaId     { get { return _dribbleChara.dribbleCharaId; } }		// ドリブルキャラID
		/// <summary>
		/// The before and after values are returned as sent; no difference between them is computed
		/// here.
		/// </summary>
		public int DribbleStatusAfter { get { return _dribbleChara.dribbleStatusAfter; } }	// ドリブルキャラドリブルステータス減算後

		public int DribbleStatusBefore{ get { return _dribbleChara.dribbleStatusBefore; } }	// ドリブルキャラドリブルステータス減算前

		public int WazaId				{ get { return _dribbleChara.wazaId; } }	// 使用技
		#endregion

		private SoccerGameDribbleCharaResponse _dribbleChara;
	}
}
