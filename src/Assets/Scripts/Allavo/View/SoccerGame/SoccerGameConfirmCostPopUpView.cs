/*
 * Popup for choosing a cost, reported through Cost. Open resets Cost to -1. A cost button records
 * the chosen cost and closes the popup if the user has enough CP. The close button records 0. So
 * -1 means no choice yet and 0 means cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.View.Gadget;
using Allavo.Data.Master;
using Allavo.View.Common;

namespace Allavo.View.SoccerGame {
	public class SoccerGameConfirmCostPopUpView : Allavo.View.Gadget.PopUpWindow {

		#region Field
        private SoccerGameConfirmScene	 _scene;
		private int _cost = -1;
		public int Cost {
			get { return _cost; }
		}

		private CPRecoveryPopupWindowView	_cpRecoveryPopupWindowView;
		#endregion
		
		#region Method
		public void Init(SoccerGameConfirmScene scene) {
			_scene = scene;
			this.Initialize();
			this.SetButtonOne(true);
			this.SetCloseOnClickCallback(delegate() {
				_cost = 0;
				base.UpdatePopUp(false);
			});
		}

		/// <summary>
		/// In the tutorial the close button is hidden, so a cost button is the only way out.
		/// </summary>
		public void Open(bool isTutorial) {
			this.SetCloseButtonActive(!isTutorial);
			_cost = -1;
			base.UpdatePopUp(true);
		}

		/// <summary>
		/// With too little CP the popup stays open and Cost stays -1. The recovery popup is created
		/// on first need, parented next to this one, and reused after that.
		/// </summary>
		public void OnButtonClick(int cost) {
			int beforeUserCp = GlobalData.Instance.User.GetCP();
			if(beforeUserCp < cost) {
				if(_cpRecoveryPopupWindowView == null) {
					_cpRecoveryPopupWindowView = new CPRecoveryPopupWindowView(this);
					_cpRecoveryPopupWindowView.SetParent(gameObject.transform.parent);
                    _cpRecoveryPopupWindowView.SetCallbackUserRecoveryCpAPI(_scene.CallbackUserRecoveryCpAPI);
				}
				_cpRecoveryPopupWindowView.Show(true);
				return;
			}
			
			_cost = cost;
			base.UpdatePopUp(false);
		}
		#endregion
	}
}
