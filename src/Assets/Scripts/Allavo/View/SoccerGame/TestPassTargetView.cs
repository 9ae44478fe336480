/*
 * Shows a target character as a player-type icon by loading its SD image. IsReady reports whether
 * that load has finished, and TestPassGameView polls it before setting its own IsReady.
 */
using UnityEngine;

using Amazing;
using Allavo.Domain.Team;
using Allavo.Domain.SoccerGame;
using Allavo.Scene;
using UnityEngine.UI;
using Allavo.Core;

namespace Allavo.View.SoccerGame {
    public class TestPassTargetView : IconObjectView {
		#region Field
		[SerializeField]
		private SdCharaObjectView _sdObjectView;
        #endregion

        #region Method

		public void Initialize(int charaId) {
			SetPlayerType(CharacterPlayerType.Player);
			_sdObjectView.LoadSdCharaImage(charaId, false, false);
		}

        public bool IsReady() {
            return _sdObjectView.IsLoad;
        }
        #endregion
    }
}
