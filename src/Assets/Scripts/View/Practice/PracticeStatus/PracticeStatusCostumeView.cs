/*
 * Draws a costume's name, level and experience gauge for one character, and animates experience
 * gain including level-ups. UpdateView reads the character and its costume master record and draws
 * the current state. StartUpdateViewExp then runs UpdateViewExp and UpdateExp as a coroutine that
 * steps the gauge frame by frame; it reads _chara, so UpdateView must have run first. The running
 * enumerator is kept in _updateViewExpEnumerator, and StopViewExp stops it and nulls the field.
 * The gauge's full size is captured once in _expGaugesizeDeltaBase and restored before every
 * redraw, because each width is computed from the current rect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Skill;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習ステータスのコスチューム部分描画.
	/// </summary>
	class PracticeStatusCostumeView : MonoBehaviour {
		/// <summary>コスチューム名.</summary>
		[SerializeField] private Text _nameText;
		/// <summary>コスチュームのLv表示.</summary>
		[SerializeField] private Text _lvText;
		/// <summary>経験値ゲージ.</summary>
		[SerializeField] private RectTransform _expGauge;
		/// <summary>経験値ゲージ背景.</summary>
		private Transform _expGaugeBack;
		/// <summary>次のレベルまでの値描画.</summary>
		[SerializeField] private Text _nextValue;
		/// <summary>次のレベルまで.</summary>
		private Transform _nextText;
		/// <summary>加算値表示.</summary>
		[SerializeField] private Text _addValue;
		/// <summary>コスチューム技習得条件.</summary>
		private Transform _costumeWaza;
		/// <summary>キャラ情報.</summary>
		private Domain.Chara.Chara _chara;
		/// <summary>Lvアップ時の演出.</summary>
		[SerializeField] private Animator _lvUpAnimator;
		/// <summary>ステータス表示コルーチン.</summary>
		private IEnumerator _updateViewExpEnumerator;
		
		/// <summary>基底のサイズデルタ.</summary>
		private Vector2 _expGaugesizeDeltaBase = Vector2.zero;
		
		/// <summary>破棄時処理.</summary>
		void OnDestroy()
		{
			this._chara = null;
		}
		
		/// <summary>非有効時処理.</summary>
		void OnDisable()
		{
			// StopViewExp also clears the stored enumerator, which is the field the gain loop
			// checks in order to exit.
			this.StopViewExp();
		}
		
		/// <summary>初期化.</summary>
		public void Init()
		{
			// Cancels any gain animation and hides the level-up effect. It also looks up the three
			// child objects by name once and caches them; FindChild with a plain name searches
			// immediate children only.
			this.StopViewExp();
			if (this._lvUpAnimator != null) {
				this._lvUpAnimator.gameObject.SetActive(false);
			}
			if (this._expGaugeBack == null) {
				this._expGaugeBack = this.transform.FindChild("ExpGaugeBack");
			}
			if (this._nextText == null) {
				this._nextText = this.transform.FindChild("NextText");
			}
			if (this._costumeWaza == null) {
				this._costumeWaza = this.transform.FindChild("CostumeWaza");
			}
		}
		
		/// <summary>表示更新.</summary>
		public void UpdateView(int charaId, int LvUpArrival, int lvMax)
		{
			this._chara = GlobalData.Instance.CharaList.GetChara(charaId);
			MasterCostumeRecord masterCostume = MasterDataManager.Instance.MasterCostume.Find(this._chara.Costume.CostumeId);
			this._nameText.text = masterCostume.name;

			// A wazaId of 1 or more means level and experience are shown; otherwise every
			// experience-related element is hidden.
			if (masterCostume.wazaId >= 1) {
				if (this._lvText != null) {
					this._lvText.text = this._chara.Costume.GetLvText();
				}
				
				// Vector2.zero marks the base size as not yet captured. The first call records the
				// gauge's full size and later calls restore it. Without the restore,
				// UpdateExpGauge would scale from an already shortened width and shrink the bar
				// further each time.
				if (this._expGaugesizeDeltaBase == Vector2.zero) {
					this._expGaugesizeDeltaBase = this._expGauge.sizeDelta;
				} else {
					this._expGauge.sizeDelta = this._expGaugesizeDeltaBase;
				}
				if (this._chara.Costume.IsLvMax()) {
					if (this._nextValue != null) {
						this._nextValue.text = "-";
					}
					// With min 1 and max 10, a value of 10 gives 9/9, which draws a full gauge.
					this.UpdateExpGauge(10, 1, 10);
				} else {
					// Experience is cumulative, with a fixed LvUpArrival per level. Example: Lv 2,
					// LvUpArrival 100 and Exp 150 give base 100 and next 200, so 50 remains and
					// the gauge is half full.
					int lvBaseExp = (this._chara.Costume.Lv - 1) * LvUpArrival;
					int nextLvExp = (this._chara.Costume.Lv) * LvUpArrival;

					if (this._nextValue != null) {
						int nextLvUpExp = nextLvExp - this._chara.Costume.Exp;
						this._nextValue.text = string.Format("{0}", nextLvUpExp);
					}

					this.UpdateExpGauge(this._chara.Costume.Exp, lvBaseExp, nextLvExp);
				}
				this.SetActiveWaza(true);

			} else {
				this.SetActiveWaza(false);
			}
			
			if (this._addValue != null) {
				this._addValue.text = string.Empty;
			}
		}

		/// <summary>
		/// コスチューム技表示の活性設定
		/// </summary>
		public void SetActiveWaza(bool isActive)
		{
			if (this._expGauge != null && this._expGauge.gameObject.activeSelf != isActive) {
				this._expGauge.gameObject.SetActive(isActive);
			}
			if (this._expGaugeBack != null && this._expGaugeBack.gameObject.activeSelf != isActive) {
				this._expGaugeBack.gameObject.SetActive(isActive);
			}
			if (this._nextText != null && this._nextText.gameObject.activeSelf != isActive) {
				this._nextText.gameObject.SetActive(isActive);
			}
			if (this._nextValue != null && this._nextValue.gameObject.activeSelf != isActive) {
				this._nextValue.gameObject.SetActive(isActive);
			}
			if (this._addValue != null && this._addValue.gameObject.activeSelf != isActive) {
				this._addValue.gameObject.SetActive(isActive);
			}
			if (this._costumeWaza != null && this._costumeWaza.gameObject.activeSelf != isActive) {
				this._costumeWaza.gameObject.SetActive(isActive);
			}
		}
		
		/// <summary>
		/// 表示経験値更新の開始
		/// </summary>
		public IEnumerator StartUpdateViewExp(int addExp, int LvUpArrival, int lvMax) {
			// The nested coroutine is yielded, so the caller waits until the gain animation ends
			// or is stopped.
			this.StopViewExp();
			this._updateViewExpEnumerator = this.UpdateViewExp(addExp, LvUpArrival, lvMax);
			yield return StartCoroutine(this._updateViewExpEnumerator);
		}
		
		/// <summary>表示経験値更新.</summary>
		private IEnumerator UpdateViewExp(int addExp, int LvUpArrival, int lvMax)
		{
			// Nothing is animated at max level. The added-amount text is written even when addExp
			// is 0.
			if (!this._chara.Costume.IsLvMax()) {
				if (this._addValue != null) {
					this._addValue.text = "（+" + addExp + "）";
				}

				// The gauge only moves for a positive gain, measured from the level's base and
				// next thresholds.
				if (addExp > 0) {
					int lvBaseExp = (this._chara.Costume.Lv - 1) * LvUpArrival;
					int nextLvExp = (this._chara.Costume.Lv) * LvUpArrival;
					yield return UpdateExp(this._chara.Costume.Lv, lvMax, this._chara.Costume.Exp, lvBaseExp, nextLvExp, addExp, LvUpArrival);
				}
			}
		}
		
		/// <summary>
		/// 表示経験値更新の終了
		/// </summary>
		private void StopViewExp()
		{
			if (this._updateViewExpEnumerator != null) {
				StopCoroutine(this._updateViewExpEnumerator);
				this._updateViewExpEnumerator = null;
			}
		}
		
		/// <summary>経験値ゲージの更新.</summary>
		private void UpdateExpGauge(int val, int minVal, int maxVal)
		{
			// Maps val from the range minVal..maxVal onto 0..1 of the gauge width. Callers reset
			// sizeDelta to the base first, because the width read here is the current one.
			int expMaxVal = maxVal - minVal;
			val = val - minVal;
			float rate = this.GetRate(val, expMaxVal);
			Rect rect = this._expGauge.rect;
			this._expGauge.sizeDelta = new Vector2(rect.width * rate, rect.height);
		}
		
		/// <summary>レートの取得.</summary>
		private float GetRate(int val, int maxVal)
		{
			// Values below the range give 0 and values above give 1. A zero-sized range, or val 0,
			// gives 0 instead of dividing by zero.
			if (val < 0) {
				return 0f;
			}
			if (val > maxVal) {
				return 1f;
			}
			if (val > 0 && maxVal > 0) {
				return (float)val / (float)maxVal;
			}
			return 0f;
		}

		/// <summary>経験値の表示.</summary>
		/// <param name="lv">今のレベル</param>
		/// <param name="maxLv">レベルの最大値</param>
		/// <param name="nowExp">現在の経験値</param>
		/// <param name="nowLvExp">初期Lv経験値</param>
		/// <param name="nextLvExp">次のLv必要経験値</param>
		/// <param name="addExp">加算経験値</param>
		/// <param name="lvUpArrival">Lvを上げるのに必要な経験値</param>
		private IEnumerator UpdateExp(int lv, int maxLv, int nowExp, int nowLvExp, int nextLvExp, int addExp, int lvUpArrival)
		{
			// All amounts are scaled by 10 so the gain can be stepped in tenths, and texts divide
			// by 10 again. Example: addExp 50 becomes 500 with a step of 5, which takes 100
			// frames.
			nowExp *= 10;
			nowLvExp *= 10;
			nextLvExp *= 10;
			addExp *= 10;
			int useExp = addExp / 100;
			if (useExp < 1) {
				useExp = 1;
			}
			int nextExp = nextLvExp - nowExp;
			int waitSeCnt = 0;
			while (addExp > 0) {
				// 描画待ち
				yield return null;
				// StopViewExp nulls this field, so checking it after every yield ends the loop
				// once the animation is cancelled.
				if (this._updateViewExpEnumerator == null) {
					yield break;
				}
				
				// LVアップできる経験値を超えた場合は次のLVの計算にうつる
				if (useExp > nextExp) {
					// The step is capped at what is left to the next level, so a level-up lands
					// exactly on the threshold.
					useExp = nextExp;
				}

				// SEは連続で鳴らすと大きく再生されてしまうため２回に１回再生する
				if (waitSeCnt % 2 == 0) {
					AudioManager.Instance.PlaySE(4);
				}
				waitSeCnt++;
				addExp -= useExp;
				nowExp += useExp;
				nextExp = nextLvExp - nowExp;
				if (this._nextValue != null) {
					this._nextValue.text = string.Format("{0}", nextExp / 10);
				}

				// 経験値のゲージを増やす
				if (this._expGaugesizeDeltaBase == Vector2.zero) {
					this._expGaugesizeDeltaBase = this._expGauge.sizeDelta;
				} else {
					this._expGauge.sizeDelta = this._expGaugesizeDeltaBase;
				}
				
				this.UpdateExpGauge(nowExp, nowLvExp, nextLvExp);

				// Reaching the threshold raises lv. Below maxLv, the gauge restarts from the old
				// threshold toward lv * lvUpArrival, scaled by 10. The step becomes one twentieth
				// of the remaining gain, at least 1; for example 200 left gives 10.
				if (nextExp <= 0) {
					lv++;
					if (lv < maxLv) {
						nowLvExp = nextLvExp;
						nextLvExp = lv * lvUpArrival;
						nextLvExp *= 10;
						useExp = addExp / 20;
						if (useExp < 1) {
							useExp = 1;
						}
						nowExp = nowLvExp;
						nextExp = Mathf.FloorToInt((float)((nextLvExp - nowExp) / 10));
						yield return null;
						if (this._updateViewExpEnumerator == null) {
							yield break;
						}
						
						this.UpdateExpGauge(nowExp, nowLvExp, nextLvExp);
						if (this._nextValue != null) {
							this._nextValue.text = string.Format("{0}", nextExp);
						}
						if (this._lvText != null) {
							this._lvText.text = string.Format("Lv.{0}/{1}", lv, maxLv);
						}
					} else {
						// At maxLv the remaining gain is discarded, and the gauge is drawn full
						// with Lv.MAX.
						nextExp = 0;
						addExp = 0;
						this.UpdateExpGauge(10, 1, 10);
						if (this._nextValue != null) {
							this._nextValue.text = "0";
						}
						if (this._lvText != null) {
							this._lvText.text = string.Format("Lv.MAX");
						}
					}
					
					// On each level-up, including the final one, the effect is activated and its
					// current state is replayed from the start.
					if (this._lvUpAnimator != null) {
						this._lvUpAnimator.gameObject.SetActive(true);
						AnimatorStateInfo stateInfo = this._lvUpAnimator.GetCurrentAnimatorStateInfo(0);
						this._lvUpAnimator.Play(stateInfo.shortNameHash);
					}
				}
			}
		}
	}
}
