/*
 * Shows the player's CP as text and as a fill bar, the countdown to the next CP point, and a
 * balloon while today's CP recovery is unused. A UniRx interval calls UpdateOneSecond every second
 * while this component lives, and Refresh runs the same update on demand. The recovery button
 * opens a recovery pop-up created on first use. After a recovery, this view and any UserSStarView
 * in the scene are refreshed. The button is disabled until tutorial progress reaches its end
 * value.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Tutorial;

namespace Allavo.View.Common
{
	public class UserCPView : MonoBehaviour
	{
		[SerializeField]
		private Button _cpRecoveryButton = null;

		[SerializeField]
		private Image _cpBarImage = null;
		[SerializeField]
		private Text _cpText = null;
		[SerializeField]
		private Text _cpRecoveryRemainText = null;
		[SerializeField]
		private GameObject _cpRecoveryBalloon = null;

		private CPRecoveryPopupWindowView _cpRecoveryPopupWindowView;

		/// <summary>
		/// Start at -1 so the first update always writes the text.
		/// </summary>
		private int _prevCP = -1;
		private long _prevRemainingSecond = -1;

		public bool IsOpenPopUp
		{
			get { return _cpRecoveryPopupWindowView != null && _cpRecoveryPopupWindowView.IsOpenPopUp; }
		}

		private void Start()
		{
			this.StartCoroutine(this.InitTutorialCoroutine());

			// AddTo ties the subscription to this component, so ticks stop when it is destroyed.
			Observable.Interval(TimeSpan.FromSeconds(1))
				.Subscribe(_ =>
				{
					this.UpdateOneSecond();
				})
				.AddTo(this);

			this.Refresh();
		}

		private IEnumerator InitTutorialCoroutine()
		{
			UserTutorial userTutorial = null;

			// Waits frame by frame until tutorial data has been loaded into GlobalData.
			while (userTutorial == null)
			{
				userTutorial = GlobalData.Instance.UserTutorial;
				yield return null;
			}

			if (userTutorial.Progress != Definitions.TUTORIAL_PROGRESS_END)
			{
				_cpRecoveryButton.interactable = false;
			}
		}

		private void UpdateOneSecond()
		{
			GlobalData global = GlobalData.Instance;

			User user = global.User;
			if(user == null)
			{
				// With no user, both displays are cleared.
				UpdateUserCPText(0, 0);
				UpdateUserCPRecoveryText(0);
				return;
			}

			int cp = user.GetCP();
			// Text is rewritten only when the value changed since the last tick.
			if (cp != _prevCP)
			{
				UpdateUserCPText(cp, user.MaxCP);
				_prevCP = cp;
			}

			long remainingSecond = user.GetOneCPRecoveryRemainingSecond();
			if(remainingSecond != _prevRemainingSecond)
			{
				UpdateUserCPRecoveryText(remainingSecond);
				_prevRemainingSecond = remainingSecond;
			}

			var recoveryCPDaily = global.RecoveryCPDaily;
			string nowDaily = TimeUtil.GetDaily(TimeUtil.GetNowDateTime());
		
			// Compares the day key of the last recovery with today's key; a different key means
			// recovery is still available today.
			if(recoveryCPDaily.daily != nowDaily)
			{
				//今日CP回復を使っていない

				if(_cpRecoveryBalloon.activeSelf == false)
				{
					_cpRecoveryBalloon.SetActive(true);
				}
			}
			else
			{
				//今日CP回復を使った

				if(_cpRecoveryBalloon.activeSelf == true)
				{
					_cpRecoveryBalloon.SetActive(false);
				}
			}
		}

		public void Refresh()
		{
			this.UpdateOneSecond();
		}

		public void UpdateUserCPText(int cp, int maxCP)
		{
			// 0/0 is the empty state used when there is no user.
			if(cp == 0 && maxCP == 0)
			{
				_cpText.text = string.Empty;
				_cpBarImage.fillAmount = 0f;
			}
			else
			{
				_cpText.SetText("{0}/{1}", cp, maxCP);

				// Clamped to 1 so that CP above the maximum still shows a full bar.
				float fillAmount = (float)cp / maxCP;
				if(fillAmount > 1f)
					fillAmount = 1f;

				_cpBarImage.fillAmount = fillAmount;
			}
		}

		public void UpdateUserCPRecoveryText(long remainingSecond)
		{
			if(remainingSecond <= 0)
			{
				_cpRecoveryRemainText.SetText(string.Empty);
			}
			else
			{
				// Splits seconds into minutes and seconds; for example, 125 shows as 02:05.
				long remainingSecondM = remainingSecond / 60;
				long remainingSecondS = remainingSecond - remainingSecondM * 60;

				_cpRecoveryRemainText.SetText("{0:D2}:{1:D2}", remainingSecondM, remainingSecondS);
			}
		}

		public void OnClickButtonCPRecovery()
		{
			AudioManager.Instance.PlaySE(SEList.SE_BUTTON_1);

			// Created on the first click and reused afterwards.
			if (this._cpRecoveryPopupWindowView == null)
			{
				this._cpRecoveryPopupWindowView = new CPRecoveryPopupWindowView(this);
				this._cpRecoveryPopupWindowView.SetCallbackUserRecoveryCpAPI(this.CallbackUserRecoveryCpAPI);
			}
			this._cpRecoveryPopupWindowView.Show(false);
		}

		public void SetCPRecoveryPopUpWindowView(Transform parent)
		{
			// Replaces any existing pop-up with one placed under the given parent.
			this._cpRecoveryPopupWindowView = new CPRecoveryPopupWindowView(this);
			this._cpRecoveryPopupWindowView.SetCallbackUserRecoveryCpAPI(this.CallbackUserRecoveryCpAPI);
			this._cpRecoveryPopupWindowView.SetParent(parent);
		}

		private void CallbackUserRecoveryCpAPI()
		{
			this.Refresh();

			// Also refreshes the star view if one exists in the scene.
			UserSStarView userSStarView = FindObjectOfType<UserSStarView>();
			if (userSStarView != null)
			{
				userSStarView.Refresh();
			}
		}
	}
}
