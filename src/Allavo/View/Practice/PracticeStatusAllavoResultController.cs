/*
 * Shows the bond result panel, either for a finished practice (its character ids and bond gain) or
 * for the characters standing on the ground (with no gain). Both public Display overloads lead
 * into the private Display. It stores the PracticeView, sets IsActive, cancels any pending display
 * and starts a coroutine. The coroutine waits the given delay, then fills the result view and
 * shows or hides the close button. Hide undoes all of this, and the close button reports back to
 * the stored PracticeView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Practice;
using Allavo.View.SdCharaRoom;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習のキズナ結果画面. 練習の結果か、グラウンドにいる部員のキズナを見せる.
	/// </summary>
	public class PracticeStatusAllavoResultController : MonoBehaviour {
		[SerializeField] private PracticeStatusAllavoResultView _resultView;
		[SerializeField] private Button _closeButton;

		private PracticeView _practiceView;

		public bool IsActive { get; private set; }

		/// <summary>練習の結果を表示.</summary>
		public void Display(PracticeExecute practiceExecute, PracticeView practiceView, bool isCloseButton, float delay)
		{
			this.Display(practiceExecute.CharaIdList, practiceExecute.AddAllavo, practiceView, isCloseButton, delay);
		}

		/// <summary>グラウンドにいる部員のキズナを表示.</summary>
		public void Display(SdCharaView[] sdCharaViewArray, PracticeView practiceView, bool isCloseButton, float delay)
		{
			var charaIdList = new List<int>();
			// Null slots are skipped, so only existing characters reach the result view; an array
			// of nulls gives an empty list.
			for (int i = 0; i < sdCharaViewArray.Length; i++) {
				if (sdCharaViewArray[i] != null) {
					charaIdList.Add(sdCharaViewArray[i].CharaId);
				}
			}
			// A gain of 0 leaves every "+N" text blank in the result view, because it only writes
			// a gain above zero.
			this.Display(charaIdList, 0, practiceView, isCloseButton, delay);
		}

		public void Hide()
		{
			this.IsActive = false;
			// Cancels a display still waiting on its delay, so the panel cannot reappear after
			// being hidden.
			this.StopAllCoroutines();
			this._resultView.Hide();
			this._closeButton.gameObject.SetActive(false);
		}

		/// <summary>閉じるボタン.</summary>
		public void OnClose()
		{
			// Relies on _practiceView, which only Display sets, so a display must come before any
			// close.
			this._practiceView.OnPracticeMemberAllavoStatus();
		}

		private void Display(List<int> charaIdList, int addAllavo, PracticeView practiceView, bool isCloseButton, float delay)
		{
			this._practiceView = practiceView;
			this.IsActive = true;
			// Stopping first means a second Display call replaces a pending one instead of showing
			// twice.
			this.StopAllCoroutines();
			this.StartCoroutine(this.DisplayCoroutine(charaIdList, addAllavo, isCloseButton, delay));
		}

		private IEnumerator DisplayCoroutine(List<int> charaIdList, int addAllavo, bool isCloseButton, float delay)
		{
			// With a delay of zero or less there is no yield, so StartCoroutine fills the view at
			// once, inside the Display call.
			if (delay > 0f) {
				yield return new WaitForSeconds(delay);
			}
			this._resultView.Display(charaIdList, addAllavo);
			this._closeButton.gameObject.SetActive(isCloseButton);
		}
	}
}
