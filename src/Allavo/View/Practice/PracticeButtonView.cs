/*
 * Controls the practice screen's buttons; most setters toggle one button's visibility or
 * interactable state directly. The practice start button is interactable only when two flags,
 * tutorial permission and ground readiness, are both true, and each flag has its own setter. The
 * status and allavo buttons can appear after a delay through a coroutine tracked per button, so a
 * newer request cancels a pending one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習所のボタン群.
	/// </summary>
	public class PracticeButtonView : MonoBehaviour {
		/// <summary>練習していないときのボタンのまとまり.</summary>
		[SerializeField] private GameObject _practiceButtonGroup;
		[SerializeField] private Button _clubroomButton;
		[SerializeField] private Button _practiceStartButton;
		[SerializeField] private Button _practiceEndButton;
		[SerializeField] private Button _practiceStatusButton;
		[SerializeField] private Button _practiceAllavoButton;
		[SerializeField] private Button _littlePresentButton;
		[SerializeField] private Button _littlePresentCloseButton;
		[SerializeField] private Button _paradeButton;
		[SerializeField] private Button _changeMemberButton;
		[SerializeField] private Button _memberAllavoStatusButton;
		/// <summary>練習で消費するCP.</summary>
		[SerializeField] private Text _practiceConsumeCpText;

		/// <summary>練習開始がチュートリアルで許されているか.</summary>
		private bool _isPracticeStartEnable = true;
		/// <summary>グラウンドに部員がいて練習開始できるか.</summary>
		private bool _isPracticeStartReady;
		/// <summary>遅れて表示するボタンの待ち.</summary>
		private Dictionary<Button, IEnumerator> _delayActiveDic = new Dictionary<Button, IEnumerator>();

		public void SetActivePracticeButton(bool isActive)
		{
			this._practiceButtonGroup.SetActive(isActive);
		}

		public void SetActiveLittlePresentCloseButton(bool isActive)
		{
			this._littlePresentCloseButton.gameObject.SetActive(isActive);
		}

		public void SetActivePracticeEndButton(bool isActive)
		{
			this._practiceEndButton.gameObject.SetActive(isActive);
		}

		public void SetActiveStatusButton(bool isActive, float delay)
		{
			this.SetActiveDelay(this._practiceStatusButton, isActive, delay);
		}

		public void SetActiveAllavoButton(bool isActive, float delay)
		{
			this.SetActiveDelay(this._practiceAllavoButton, isActive, delay);
		}

		public void SetInteractableClubroom(bool isInteractable)
		{
			this._clubroomButton.interactable = isInteractable;
		}

		public void SetInteractablePracticeStart(bool isInteractable)
		{
			this._isPracticeStartEnable = isInteractable;
			this.UpdatePracticeStartButton();
		}

		public void SetInteractablePracticeStartButton(bool isInteractable)
		{
			this._isPracticeStartReady = isInteractable;
			this.UpdatePracticeStartButton();
		}

		public void SetInteractablePracticeStatus(bool isInteractable)
		{
			this._practiceStatusButton.interactable = isInteractable;
		}

		public void SetInteractablePracticeAllavo(bool isInteractable)
		{
			this._practiceAllavoButton.interactable = isInteractable;
		}

		public void SetInteractableLittlePresent(bool isInteractable)
		{
			this._littlePresentButton.interactable = isInteractable;
		}

		public void SetInteractableLittlePresentClose(bool isInteractable)
		{
			this._littlePresentCloseButton.interactable = isInteractable;
		}

		public void SetInteractableParade(bool isInteractable)
		{
			this._paradeButton.interactable = isInteractable;
		}

		public void SetInteractableChangeMember(bool isInteractable)
		{
			this._changeMemberButton.interactable = isInteractable;
		}

		public void SetInteractableMemberAllavoStatus(bool isInteractable)
		{
			this._memberAllavoStatusButton.interactable = isInteractable;
		}

		/// <summary>グラウンドの人数で消費CPを表示する（練習できない人数は「-」）.</summary>
		public void SetPracticeConsumeCpText(int charaNum)
		{
			// Counts 1 to 3 map to the three CP constants; 0 or any count above 3 shows a dash.
			switch (charaNum) {
			case 1: this._practiceConsumeCpText.text = Define.PRACTICE_ONE_CONSUME_CP.ToString(); break;
			case 2: this._practiceConsumeCpText.text = Define.PRACTICE_TWO_CONSUME_CP.ToString(); break;
			case 3: this._practiceConsumeCpText.text = Define.PRACTICE_THREE_CONSUME_CP.ToString(); break;
			default: this._practiceConsumeCpText.text = "-"; break;
			}
		}

		/// <summary>
		/// Both flags must be true, so a ground that is ready but blocked by the tutorial stays
		/// disabled. _isPracticeStartReady starts false, so the button stays disabled until
		/// readiness is reported.
		/// </summary>
		private void UpdatePracticeStartButton()
		{
			this._practiceStartButton.interactable = this._isPracticeStartEnable && this._isPracticeStartReady;
		}

		private void SetActiveDelay(Button button, bool isActive, float delay)
		{
			IEnumerator wait;
			// Any pending delayed activation for this button is cancelled first, so the last call
			// wins: hiding the button during a delay keeps it hidden.
			if (this._delayActiveDic.TryGetValue(button, out wait)) {
				this.StopCoroutine(wait);
				this._delayActiveDic.Remove(button);
			}
			// Hiding, and any delay of zero or less, take effect at once. A delay of 0.5 with
			// isActive true shows the button half a second later.
			if (!isActive || delay <= 0f) {
				button.gameObject.SetActive(isActive);
				return;
			}
			wait = this.WaitSetActive(button, delay);
			// The IEnumerator itself is stored, and StopCoroutine accepts it, so a later call can
			// stop this exact wait.
			this._delayActiveDic.Add(button, wait);
			this.StartCoroutine(wait);
		}

		private IEnumerator WaitSetActive(Button button, float delay)
		{
			yield return new WaitForSeconds(delay);
			// The wait removes its own entry before showing the button, so the dictionary holds
			// only pending waits.
			this._delayActiveDic.Remove(button);
			button.gameObject.SetActive(true);
		}
	}
}
