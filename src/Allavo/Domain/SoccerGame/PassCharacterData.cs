/*
 * Read-only view over one passing character from the pass response, exposing its id, its status
 * before and after the pass, and its technique id.
 */
using UnityEngine;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// パスするキャラのデータ.
	/// </summary>
	public class PassCharacterData {
		public PassCharacterData(SoccerGamePassCharaResponse passChara) {
			_passChara = passChara;
		}

		#region 機能
		public int CharaId          { get { return _passChara.charaId; } }				// キャラID
		public int PassStatusAfter  { get { return _passChara.passStatusAfter; } }		// パス発動後ステータス
		public int PassStatusBefore { get { return _passChara.passStatusBefore; } }		// パス発動前ステータス
		public int WazaId           { get { return _passChara.wazaId; } }				// 使用技
		public Vector2 InitPosition { get; private set; }								// 初期位置
		#endregion

		/// <summary>
		/// The position is not part of the response. InitPosition keeps Vector2's default of zero
		/// until this is called.
		/// </summary>
		public void SetPosition(Vector2 position) { InitPosition = position; }

		private SoccerGamePassCharaResponse _passChara;
	}
}
