/*
 * Read-only view over one shooting character from the shoot response, exposing its id, its status
 * before and after the shot, and the technique it uses.
 */
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// シュートするキャラのデータ.
	/// </summary>
	public class ShootCharaData {
		public ShootCharaData(SoccerGameShootCharaResponse shootChara) {
			_shootChara = shootChara;
		}

		#region 機能
		public int ShootCharaId      { get { return _shootChara.shootCharaId; } }		// シュートキャラID
		public int ShootStatusBefore { get { return _shootChara.shootStatusBefore; } }	// シュート発動前ステータス
		public int ShootStatusAfter  { get { return _shootChara.shootStatusAfter; } }	// シュート発動後ステータス
		public int WazaId            { get { return _shootChara.wazaId; } }				// 使用技
		#endregion

		private SoccerGameShootCharaResponse _shootChara;
	}
}
