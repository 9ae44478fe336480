/*
 * Shows a character's name, level and four parameters. When a practice result is given, it also
 * shows the per-parameter gains and starts the costume experience animation. ShowView reads the
 * character from the global list and clears the gain texts. With a result, it computes the gains
 * as the server response minus the base values and runs the costume view. ShowFadeView and
 * HideFadeView fade the CanvasGroup alpha over FADE_FRAME frames, one fade at a time. _isShow
 * tracks the logical shown state, while the GameObject stays active until a fade-out finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;
using Allavo.Infrastructure.WebAPI.Chara;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習ステータス（キャラのパラメータ、練習での上昇値、コスチュームの経験値）.
	/// </summary>
	public class PracticeStatusView : MonoBehaviour {
		/// <summary>フェードにかけるフレーム数.</summary>
		private const int FADE_FRAME = 8;

		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private Image _bustUpImage;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _lvText;
		[SerializeField] private Text _shootText;
		[SerializeField] private Text _dribbleText;
		[SerializeField] private Text _passText;
		[SerializeField] private Text _defenseText;
		[SerializeField] private Text _addShootText;
		[SerializeField] private Text _addDribbleText;
		[SerializeField] private Text _addPassText;
		[SerializeField] private Text _addDefenseText;
		/// <summary>コスチューム部分.</summary>
		[SerializeField] private PracticeStatusCostumeView _costumeView;

		private bool _isShow;
		/// <summary>
		/// The running fade, kept so StartFade can stop it before starting another.
		/// </summary>
		private IEnumerator _fadeEnumerator;

		/// <summary>表示. 練習結果があれば上昇値とコスチューム経験値の加算も見せる.</summary>
		public void ShowView(int charaId, PracticeExecute practiceExecute = null)
		{
			Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
			this._nameText.text = chara.Name;
			this._lvText.text = string.Format("Lv.{0}", chara.Lv);
			this._shootText.text = chara.Shoot.ToString();
			this._dribbleText.text = chara.Dribble.ToString();
			this._passText.text = chara.Pass.ToString();
			this._defenseText.text = chara.Defense.ToString();
			// Clears gains left over from a previously shown character.
			this.UpdateParam(0, 0, 0, 0);

			if (practiceExecute != null) {
				// Resets the costume part before it is updated for this result.
				this._costumeView.Init();
				CharaResponse response = practiceExecute.GetUpdateCharaResponseFromCharaId(charaId);
				// If the result has no response for this character, the gain texts stay blank.
				if (response != null) {
					// Each gain is the new value minus the base value. For example, a response
					// shoot of 120 against a base of 100 shows "+20"; a difference of zero or less
					// shows nothing.
					this.UpdateParam(response.shoot - chara.BaseShoot, response.dribble - chara.BaseDribble, response.pass - chara.BasePass, response.defense - chara.BaseDefense);
				}
				this._costumeView.UpdateView(charaId, practiceExecute.CostumeLvUpArrival, practiceExecute.CostumeLvMax);
			}
			this._isShow = true;
			this.gameObject.SetActive(true);
			// Started only after SetActive(true), since Unity cannot start a coroutine on an
			// inactive GameObject.
			if (practiceExecute != null) {
				this.StartCoroutine(this._costumeView.StartUpdateViewExp(practiceExecute.AddCostumeExp, practiceExecute.CostumeLvUpArrival, practiceExecute.CostumeLvMax));
			}
		}

		/// <summary>表示を隠す.</summary>
		public void HideView()
		{
			this._isShow = false;
			// Clears the portrait and gains only; the GameObject stays active, which lets a
			// fade-out run afterwards.
			this.SetCharaBustUpImage(null);
			this.UpdateParam(0, 0, 0, 0);
		}

		/// <summary>フェードインして表示.</summary>
		public void ShowFadeView(int charaId, Action callback)
		{
			// No practice result is passed, so no gains or costume experience are shown.
			this.ShowView(charaId);
			this.StartFade(0f, 1f, callback);
		}

		/// <summary>フェードアウトして隠す.</summary>
		public void HideFadeView()
		{
			// Skips when already hidden, so a second call does not restart the fade-out.
			if (!this._isShow) {
				return;
			}
			this.HideView();
			// Fades from the current alpha, so a fade-in cut short fades out smoothly. The object
			// is deactivated only when the fade finishes.
			this.StartFade(this._canvasGroup.alpha, 0f, () => this.gameObject.SetActive(false));
		}

		public bool IsShow()
		{
			return this._isShow;
		}

		public void SetCharaBustUpImage(Sprite sprite)
		{
			this._bustUpImage.sprite = sprite;
			// A clear color hides the Image when there is no sprite.
			this._bustUpImage.color = sprite == null ? Color.clear : Color.white;
		}

		/// <summary>上昇値の表示（0は出さない）.</summary>
		public void UpdateParam(int addShoot, int addDribble, int addPass, int addDefense)
		{
			SetAddText(this._addShootText, addShoot);
			SetAddText(this._addDribbleText, addDribble);
			SetAddText(this._addPassText, addPass);
			SetAddText(this._addDefenseText, addDefense);
		}

		private static void SetAddText(Text text, int addValue)
		{
			// Zero and negative values leave the text empty.
			text.text = addValue > 0 ? "+" + addValue : string.Empty;
		}

		private void StartFade(float from, float to, Action callback)
		{
			if (this._fadeEnumerator != null) {
				this.StopCoroutine(this._fadeEnumerator);
			}
			this._fadeEnumerator = this.Fade(from, to, callback);
			this.StartCoroutine(this._fadeEnumerator);
		}

		private IEnumerator Fade(float from, float to, Action callback)
		{
			for (int i = 1; i <= FADE_FRAME; i++) {
				// Starting at i = 1 moves the alpha on the very first frame. For example, from 0
				// to 1 with 8 frames, the alpha goes 0.125, 0.25 and so on, reaching 1.0 on the
				// eighth frame.
				this._canvasGroup.alpha = Mathf.Lerp(from, to, (float)i / FADE_FRAME);
				yield return null;
			}
			// Cleared before the callback, so StartFade no longer treats the finished fade as
			// running.
			this._fadeEnumerator = null;
			if (callback != null) {
				callback();
			}
		}
	}
}
