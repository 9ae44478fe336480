/*
 * Sends the mini-game end request and keeps its result for later screens. IsEndAPI is set only
 * inside the callback, after the response has been wrapped in SoccerGameEnd and applied to global
 * data. Reset clears both values so the next game can send again.
 */
using Amazing;
using Allavo.Infrastructure.WebAPI.SoccerGame;

namespace Allavo.Domain.SoccerGame {
	/// <summary>
	/// ミニゲーム終了時の情報.
	/// </summary>
	public class GlobalSoccerGameEnd : Singleton<GlobalSoccerGameEnd> {

		/// <summary>コンストラクタ</summary>
		public GlobalSoccerGameEnd() {
			Reset();
		}

		/// <summary>終了のAPIを呼んだかどうか</summary>
		public bool IsEndAPI { get; private set; }

		/// <summary>終了時のAPIの応答.</summary>
		public SoccerGameEnd SoccerResultData { get; private set; }

		/// <summary>ゲーム終了時の情報を初期化する.</summary>
		public void Reset() {
			IsEndAPI = false;
			SoccerResultData = null;
		}

		/// <summary>ミニゲーム終了のAPIを呼ぶ.</summary>
		public void RequestSoccerGameEndAPI(int scoreId, int offenseScore, int defenseScore, string itemList) {
			// 既に取得済みであれば何もしない
			if (IsEndAPI) {
				// Returns without sending once a result has arrived. The flag is set only in the
				// callback.
				return;
			}

			var parameter = new SoccerGameEndAPIRequest();
			parameter.scoreId = scoreId;
			parameter.offenseScore = offenseScore;
			parameter.defenseScore = defenseScore;
			parameter.itemList = itemList;

			var webAPI = new SoccerGameEndAPI();
			webAPI.Request(parameter, CallbackSoccerGameEndAPI);
		}

		/// $brief ミニゲーム終了時APIのコールバック.
		private void CallbackSoccerGameEndAPI(SoccerGameEndAPIResponse response) {
			SoccerResultData = new SoccerGameEnd(response);
			SoccerResultData.UpdateGlobal();
			IsEndAPI = true;
		}
	}
}
