/*
 * Drives one gacha's panel. Initialize wires the buttons to the GachaScene and calls UpdateGacha,
 * which recomputes every label, button state and visibility from the Gacha domain object.
 * LoadAsset is a coroutine that builds one banner image and one shortcut indicator per
 * comma-separated banner path, then hooks the ScrollSnapSelector callbacks. Update runs every
 * frame: once a second it asks UpdateDaily to redraw, and while the scroller is idle it counts
 * frames down and auto-advances to the next banner. The shortcut counters are shared by Update,
 * SetAutoScroll and the snap and drag callbacks, and LoadAsset reads _gacha, so Initialize has to
 * run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gacha;
using Allavo.Scene;
using Allavo.View.Gadget;

namespace Allavo.View.Gacha
{
	public class GachaView : ViewMonoBehaviour
	{
		public ScrollSnapSelector ScrollSnap { get { return _scrollSnap; } }
		public Allavo.Domain.Gacha.Gacha Gacha { get { return _gacha; } }
		public bool IsLoadedAssetBundle { get { return _isLoadedAssetBundle; } }

		/// <summary>
		/// Frames the banner waits while idle before auto-advancing, counted down once per Update;
		/// at 60 fps, 150 frames is about 2.5 seconds.
		/// </summary>
		[SerializeField]
		private const int DefaultAutoScrollCountValue = 150;

		/// <summary>
		/// Longer wait used once after a drag: OnDragStart stores it, the next snap applies it
		/// through SetAutoScroll, and SetAutoScroll then reverts to the default.
		/// </summary>
		[SerializeField]
		private const int OnDragAutoScrollCountValue = 300;

		[SerializeField]
		private Image _bannerImageBase;
		[SerializeField]
		private GameObject _bannerContents;
		[SerializeField]
		private ScrollSnapSelector _scrollSnap;
		[SerializeField]
		private GameObject _bannerShortCutContents;
		[SerializeField]
		private GachaBannerShortCutView _bannerShortCutBase;
		[SerializeField]
		private Image _bannerWaitImage;

		[SerializeField]
		private Text _textGachaName;
		[SerializeField]
		private Text _textGachaSingle;
		[SerializeField]
		private Text _textGachaSingleConsume;
		[SerializeField]
		private Button _buttonGachaSingle;
		[SerializeField]
		private GameObject _buttonGachaSingleNoneObj;
		[SerializeField]
		private GameObject _costObjectGachaSingle;

		[SerializeField]
		private Text _textGachaSinglePayDaily;
		[SerializeField]
		private Text _textGachaSinglePayDailyConsume;
		[SerializeField]
		private Button _buttonGachaSinglePayDaily;
		[SerializeField]
		private GameObject _buttonGachaSinglePayDailyNoneObj;

		[SerializeField]
		private GameObject _multiGachaObject;
		[SerializeField]
		private Text _textGachaMulti;
		[SerializeField]
		private Text _textGachaMultiConsume;
		[SerializeField]
		private Button _buttonGachaMulti;
		[SerializeField]
		private GameObject _buttonGachaMultiNoneObj;
		[SerializeField]
		private GameObject _multiConfirmObj;

		[SerializeField]
		private Text _textGachaMultiPayDaily;
		[SerializeField]
		private Text _textGachaMultiPayDailyConsume;
		[SerializeField]
		private Button _buttonGachaMultiPayDaily;
		[SerializeField]
		private GameObject _buttonGachaMultiPayDailyNoneObj;
		[SerializeField]

		private Button _buttonReset;
		[SerializeField]
		private Button _buttonContent;

		[SerializeField]
		private GameObject _firstSpecialGachaObj;

		[SerializeField]
		private GameObject _addGachaTextObj;
		[SerializeField]
		private Text _addGachaText;
		[SerializeField]
		private Button _addButton;
		[SerializeField]
		private Text _addButtonText;

		protected GachaScene _gachaScene;
		protected Allavo.Domain.Gacha.Gacha _gacha;
		/// <summary>
		/// Stays -1 until UpdateGacha sets it; the multi-roll click handlers read this field when
		/// clicked, so they use the clamped count from the most recent UpdateGacha.
		/// </summary>
		protected int _multiRollCount = -1;
		/// <summary>
		/// Seconds left before the next once-a-second refresh; it starts at 0, so the first frame
		/// refreshes at once.
		/// </summary>
		private float _oneSecondCounter;
		private List<GachaBannerShortCutView> _bannerShortCutList = new List<GachaBannerShortCutView>();
		private bool _isLoadedAssetBundle;
		/// <summary>
		/// Index of the banner currently shown, -1 until LoadAsset highlights the first one.
		/// </summary>
		private int _bannerShortCutIndex = -1;
		/// <summary>
		/// Frames left in the current auto-scroll wait.
		/// </summary>
		private int _bannerShortCutCount = DefaultAutoScrollCountValue;
		/// <summary>
		/// Length of the current wait, used as the denominator of the progress fill.
		/// </summary>
		private int _bannerShortCutCountInit = DefaultAutoScrollCountValue;
		/// <summary>
		/// Wait length that the next snap will apply; a drag raises it for one snap only.
		/// </summary>
		private int _bannerShortCutCountValue = DefaultAutoScrollCountValue;

		private void Update()
		{
			_oneSecondCounter -= Time.deltaTime;
			// Fires roughly once a second; the timer is reset before the null check, so with no
			// gacha the return skips the banner code only on that frame.
			if (_oneSecondCounter <= 0)
			{
				_oneSecondCounter = 1.0f;
				if (_gacha == null)
				{
					return;
				}
				UpdateDaily();
			}

			if (!ScrollSnap.IsScrolling)
			{
				// The fill rises from 0 to 1 as the countdown runs; with an initial 150 and 75
				// frames left it is 0.5.
				_bannerWaitImage.fillAmount = (float)( _bannerShortCutCountInit - _bannerShortCutCount ) / (float)_bannerShortCutCountInit;
				// With a single banner there is nothing to scroll to, so the countdown and the
				// fill stay where they are.
				if (_bannerShortCutList.Count > 1)
				{
					_bannerShortCutCount--;
					if (_bannerShortCutCount <= 0)
					{
						// BannerAutoScroll does not restart the countdown; only SetAutoScroll
						// does, when ScrollSnap raises OnSnapStart.
						BannerAutoScroll();
					}
				}
			}
			else
			{
				_bannerWaitImage.fillAmount = 0;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(GachaScene gachaScene, Allavo.Domain.Gacha.Gacha gacha)
		{
			_gachaScene = gachaScene;
			_gacha = gacha;

			_textGachaName.text = _gacha.Name;

			// These handlers capture this and read _gacha when clicked, so once UpdateGacha swaps
			// the gacha they act on the new one.
			_buttonGachaSingle.onClick.AddListener(
				() => _gachaScene.OnButtonGacha(_gacha, 1));
			_buttonGachaSinglePayDaily.onClick.AddListener(
				() => _gachaScene.OnButtonGachaPayDaily(_gacha, 1));

			// The multi buttons pass _multiRollCount as it is at click time, not the value seen
			// here.
			_buttonGachaMulti.onClick.AddListener(
				() => _gachaScene.OnButtonGacha(_gacha, _multiRollCount));
			_buttonGachaMultiPayDaily.onClick.AddListener(
				() => _gachaScene.OnButtonGachaPayDaily(_gacha, _multiRollCount));

			_buttonReset.onClick.AddListener(
				() => _gachaScene.OnButtonReset(_gacha));

			_buttonContent.onClick.AddListener(
				() => _gachaScene.OnButtonContents(_gacha));

			// Fills all texts and button states before the templates below are hidden.
			UpdateGacha(gacha);

			// These two objects are templates that LoadAsset clones; hiding them leaves only the
			// clones visible.
			_bannerImageBase.gameObject.SetActive(false);
			_bannerShortCutBase.gameObject.SetActive(false);
		}

		/// <summary>
		/// Rebuilds the whole panel from gacha; Initialize calls it, and UpdateDaily calls it again
		/// when the gacha reports a daily change.
		/// </summary>
		public void UpdateGacha(Allavo.Domain.Gacha.Gacha gacha)
		{
			_gacha = gacha;

			// The current daily key, passed to GetPayDailyLimitLeft for both pay-daily options.
			string currentDaily = TimeUtil.GetDaily(TimeUtil.GetNowDateTime());

			string singleConsumeText = string.Empty;
			// For a free gacha the daily limit takes precedence over the total limit, and only one
			// of them is shown; with neither set, the button is always enabled and no count text
			// is shown.
			if (gacha.IsConsumeTypeFree())
			{
				if (gacha.DailyLimitCount > 0)
				{
					int left = gacha.GetDailyLimitLeft();
					singleConsumeText += string.Format("あと{0:#,0}回", left);
					// At zero remaining, the button stops taking clicks and the none object is
					// shown instead.
					_buttonGachaSingle.enabled = left > 0;
					_buttonGachaSingleNoneObj.SetActive(left <= 0);
				}
				else if (gacha.TotalLimitCount > 0)
				{
					int left = gacha.GetTotalLimitLeft();
					singleConsumeText += string.Format("あと{0:#,0}回", left);
					_buttonGachaSingle.enabled = left > 0;
					_buttonGachaSingleNoneObj.SetActive(left <= 0);
				}
				else
				{
					_buttonGachaSingle.enabled = true;
					_buttonGachaSingleNoneObj.SetActive(false);
				}

				// The cost object is optional in the scene, so it is null-checked.
				if (_costObjectGachaSingle != null)
				{
					_costObjectGachaSingle.SetActive(false);
				}
			}
			else
			{
				// A paid gacha shows its cost with thousands separators, so a ConsumeNum of 1500
				// is shown as 1,500.
				singleConsumeText += string.Format("{0:#,0} 消費", gacha.ConsumeNum);
				_buttonGachaSingle.enabled = true;
				_buttonGachaSingleNoneObj.SetActive(false);

				if (_costObjectGachaSingle != null)
				{
					_costObjectGachaSingle.SetActive(true);
				}
			}

			_textGachaSingle.text = "1回ガチャ";
			_textGachaSingleConsume.text = singleConsumeText;

			string singlePayDailyConsumeText = "1回ガチャ";
			string singlePayDailyConsumeNumText = string.Empty;
			// A negative consume number or limit turns the single pay-daily option off entirely,
			// with all four of its objects hidden.
			if (_gacha.PayDailySingleConsumeNum < 0 || _gacha.PayDailySingleLimit < 0)
			{
				_textGachaSinglePayDaily.gameObject.SetActive(false);
				_textGachaSinglePayDailyConsume.gameObject.SetActive(false);
				_buttonGachaSinglePayDaily.gameObject.SetActive(false);
				_buttonGachaSinglePayDailyNoneObj.SetActive(false);
			}
			else
			{
				_textGachaSinglePayDaily.gameObject.SetActive(true);
				_textGachaSinglePayDailyConsume.gameObject.SetActive(true);
				_buttonGachaSinglePayDaily.gameObject.SetActive(true);

				// Rolls left today for a one-roll pay-daily purchase.
				int left = _gacha.GetPayDailyLimitLeft(currentDaily, 1);
				if (left > 0)
				{
					singlePayDailyConsumeText = string.Format("本日あと{0}回\n1回ガチャ", left);
					_buttonGachaSinglePayDaily.enabled = true;
					_buttonGachaSinglePayDailyNoneObj.SetActive(false);
				}
				else
				{
					// Once today's rolls are used up, the label shows the time until the next
					// daily reset instead of a count.
					DateTimeOffset nextToday = TimeUtil.GetNextDailyDateTime(TimeUtil.GetNowDateTime());
					TimeSpan second = nextToday - TimeUtil.GetNowDateTime();
					singlePayDailyConsumeText = string.Format("{0}\n1回ガチャ", TimeUtil.GetLeftTimeString(second, false,  false));
					_buttonGachaSinglePayDaily.enabled = false;
					_buttonGachaSinglePayDailyNoneObj.SetActive(true);
				}

				_textGachaSinglePayDailyConsume.gameObject.SetActive(true);
				singlePayDailyConsumeNumText = gacha.PayDailySingleConsumeNum + " 消費";

			}

			_textGachaSinglePayDaily.text = singlePayDailyConsumeText;
			_textGachaSinglePayDailyConsume.text = singlePayDailyConsumeNumText;

			bool multiIsNoneObj = false;

			// The multi count starts from the gacha's setting and is then clamped by the box size
			// and the limits.
			_multiRollCount = gacha.MultiRollCount;
			// For a box gacha holding fewer items than one multi roll, the count drops to 0, which
			// hides the multi button below; for example, 10 rolls against 4 items gives 0, while a
			// total of 0 skips this check.
			if (gacha.IsBoxGacha()) {
				int totalBoxCount = gacha.GetTotalNum();
				if (totalBoxCount > 0 && _multiRollCount > totalBoxCount) {
					_multiRollCount = 0;
				}
			}
			// The same daily-before-total order as the single roll; 10 rolls with 3 left becomes
			// 3.
			if (gacha.DailyLimitCount > 0)
			{
				int left = gacha.GetDailyLimitLeft();
				_multiRollCount = Mathf.Min(_multiRollCount, left);
			}
			else if (gacha.TotalLimitCount > 0)
			{
				int left = gacha.GetTotalLimitLeft();
				_multiRollCount = Mathf.Min(_multiRollCount, left);
			}

			// A count of 0 or 1 hides the multi button, so with only one roll left just the single
			// button stays.
			if (_multiRollCount >= 2)
			{
				_textGachaMulti.text = string.Format("{0:#,0}回ガチャ", _multiRollCount);
				_multiConfirmObj.SetActive(_gacha.ExtraMultiConfrim == 1);
				
				_textGachaMultiConsume.gameObject.SetActive(true);
				// The cost is the per-roll cost times the count, shown without separators; 300 ×
				// 10 gives 3000.
				_textGachaMultiConsume.text = gacha.ConsumeNum * _multiRollCount + " 消費";
				_buttonGachaMulti.gameObject.SetActive(true);
				_buttonGachaMultiNoneObj.SetActive(false);
			}
			else
			{
				multiIsNoneObj = true;

				_textGachaMultiConsume.gameObject.SetActive(false);
				_buttonGachaMulti.gameObject.SetActive(false);
				_buttonGachaMultiNoneObj.SetActive(false);
			}

			// The pay-daily multi option shows only when the multi count is at least 2 and both of
			// its settings are non-negative.
			bool multiPayDailyIsNoneObj = false;
			if (_multiRollCount >= 2)
			{
				string multiPayDailyConsumeText = _multiRollCount + "回ガチャ";
				string multiPayDailyConsumeNumText = string.Empty;
				if (_gacha.PayDailyMultiConsumeNum < 0 || _gacha.PayDailyMultiLimit < 0)
				{
					multiPayDailyIsNoneObj = true;

					_textGachaMultiPayDaily.gameObject.SetActive(false);
					_textGachaMultiPayDailyConsume.gameObject.SetActive(false);
					_buttonGachaMultiPayDaily.gameObject.SetActive(false);
					_buttonGachaMultiPayDailyNoneObj.SetActive(false);
				}
				else
				{
					_textGachaMultiPayDaily.gameObject.SetActive(true);
					_textGachaMultiPayDailyConsume.gameObject.SetActive(true);
					_buttonGachaMultiPayDaily.gameObject.SetActive(true);

					// Remaining pay-daily uses are asked for the clamped multi count, not the
					// gacha's raw MultiRollCount.
					int left = _gacha.GetPayDailyLimitLeft(currentDaily, _multiRollCount);
					if (left > 0)
					{
						multiPayDailyConsumeText = string.Format("本日あと{0}回\n{1}回ガチャ", left, _multiRollCount);
						_buttonGachaMultiPayDaily.enabled = true;
						_buttonGachaMultiPayDailyNoneObj.SetActive(false);
					}
					else
					{
						DateTimeOffset nextToday = TimeUtil.GetNextDailyDateTime(TimeUtil.GetNowDateTime());
						TimeSpan second = nextToday - TimeUtil.GetNowDateTime();
						multiPayDailyConsumeText = string.Format("{0}\n{1}回ガチャ", TimeUtil.GetLeftTimeString(second, false, false), _multiRollCount);
						_buttonGachaMultiPayDaily.enabled = false;
						_buttonGachaMultiPayDailyNoneObj.SetActive(true);
					}

					_textGachaMultiPayDailyConsume.gameObject.SetActive(true);
					multiPayDailyConsumeNumText = gacha.PayDailyMultiConsumeNum + " 消費";

					_multiConfirmObj.SetActive(_gacha.ExtraMultiConfrim == 1);
				}

				_textGachaMultiPayDaily.text = multiPayDailyConsumeText;
				_textGachaMultiPayDailyConsume.text = multiPayDailyConsumeNumText;
			}
			else
			{
				multiPayDailyIsNoneObj = true;

				_textGachaMultiPayDaily.gameObject.SetActive(false);
				_textGachaMultiPayDailyConsume.gameObject.SetActive(false);
				_buttonGachaMultiPayDaily.gameObject.SetActive(false);
				_buttonGachaMultiPayDailyNoneObj.SetActive(false);
			}
			// The multi container is hidden only when both multi buttons are hidden.
			_multiGachaObject.SetActive(!(multiIsNoneObj && multiPayDailyIsNoneObj));

			_buttonReset.gameObject.SetActive(_gacha.isReset());

			string path = _gacha.HelpPath;
			string buttonContentText = null;
			// The box label takes precedence over HelpPath; with neither, the content button is
			// hidden.
			if (gacha.IsBoxGacha())
			{
				// ボックスガチャの場合
				buttonContentText = "ボックス中身確認";
			}
			else if (!string.IsNullOrEmpty(path))
			{
				buttonContentText = "内容確認";
			}

			if (!string.IsNullOrEmpty(buttonContentText))
			{
				_buttonContent.gameObject.SetActive(true);
				// The label is found as a child named "Text" under the button.
				Text text = ObjectUtility.GetFindGameObjFormPath(_buttonContent.gameObject, "Text").GetComponent<Text>();
				text.text = buttonContentText;
			}
			else
			{
				_buttonContent.gameObject.SetActive(false);
			}
			if (_firstSpecialGachaObj != null)
			{
				// Shown only when GachaId equals 999.
				_firstSpecialGachaObj.SetActive(_gacha.GachaId == 999);
			}

			this.SetExtraObject();
		}

		/// <summary>
		/// Update calls this once a second; the panel is rebuilt only when the gacha reports a
		/// daily update.
		/// </summary>
		public void UpdateDaily()
		{
			if (_gacha.IsUpdateDaily())
			{
				UpdateGacha(_gacha);
			}
		}

		/// <summary>
		/// Builds one shortcut and one banner per comma-separated entry, so "a,b,c" gives three
		/// pairs, and an empty BannerPath still gives one pair, because Split returns one empty
		/// string. Banners load one at a time, in order: each load is yielded and then polled until
		/// its callback sets the sprite.
		/// </summary>
		public IEnumerator LoadAsset()
		{
			string bannerPath = _gacha.BannerPath;
			string[] banners = bannerPath.Split(',');

			for (int i = 0; i < banners.Length; i++)
			{
				var shortCut = UIUtil.Instantiate<GachaBannerShortCutView>(_bannerShortCutBase.gameObject, _bannerShortCutContents.transform);
				shortCut.gameObject.SetActive(true);
				shortCut.Initialize();
				_bannerShortCutList.Add(shortCut);

				Image bannerImage = UIUtil.Instantiate<Image>(_bannerImageBase.gameObject, _bannerContents.transform);
				bannerImage.gameObject.SetActive(true);

				var assetLoaded = false;
				yield return GameAssetManager.Instance.LoadBannerCharaAssetBundle(banners[i],
					(asset) =>
					{
						bannerImage.sprite = asset;
						assetLoaded = true;
					}
				);
				while (!assetLoaded) yield return 0;
			}

			// The page count equals the banner count, so the shortcut list and the pages keep the
			// same indices.
			ScrollSnap.movementType = ScrollRect.MovementType.Elastic;
			ScrollSnap.InitPage(banners.Length, 0);
			// Each snap highlights its shortcut and restarts the countdown; a drag only lengthens
			// the next wait.
			ScrollSnap.OnSnapStart = (int vIndex) =>
			{
				UpdateBannerShortCut(vIndex);
				SetAutoScroll(vIndex);
			};
			ScrollSnap.OnDragStart = () =>
			{
				_bannerShortCutCountValue = OnDragAutoScrollCountValue;
			};
			UpdateBannerShortCut(0);

			// Set last, so IsLoadedAssetBundle turns true only after the callbacks are hooked and
			// the first shortcut is highlighted.
			_isLoadedAssetBundle = true;

			yield break;
		}

		/// <summary>
		/// Only the shortcut matching index is active; an index outside the list leaves them all
		/// inactive.
		/// </summary>
		private void UpdateBannerShortCut(int index)
		{
			_bannerShortCutIndex = index;
			for (int i = 0, imax = _bannerShortCutList.Count; i < imax; i++)
			{
				_bannerShortCutList[i].SetActive(i == _bannerShortCutIndex);
			}
		}

		/// <summary>
		/// Applies the pending wait and then resets it, so a drag gives a 300-frame wait for one
		/// snap, and the following snap is back to 150.
		/// </summary>
		private void SetAutoScroll(int index)
		{
			_bannerShortCutCountInit = _bannerShortCutCountValue;
			_bannerShortCutCount = _bannerShortCutCountInit;
			_bannerShortCutCountValue = DefaultAutoScrollCountValue;
		}

		private void BannerAutoScroll()
		{
			// Wraps from the last banner to the first; with three banners, index 2 moves to 0.
			bool roop = _bannerShortCutIndex + 1 >= _bannerShortCutList.Count;
			int next = roop == true ? 0 : _bannerShortCutIndex + 1;
			ScrollSnap.ChangeHorizontalPositionByIndex(next);
			_bannerWaitImage.fillAmount = 0;
		}

		/// <summary>
		/// Syncs the optional extra text and web button with the gacha, writing an object's state
		/// or text only when it differs from the current value.
		/// </summary>
		private void SetExtraObject()
		{
			if (this._addGachaTextObj != null)
			{
				if (string.IsNullOrEmpty(this._gacha.ExtraGachaAddText))
				{
					if (this._addGachaTextObj.activeSelf)
					{
						this._addGachaTextObj.SetActive(false);
					}
				}
				else
				{
					if (!this._addGachaTextObj.activeSelf)
					{
						this._addGachaTextObj.SetActive(true);
					}
					if (this._addGachaText != null)
					{
						if (this._addGachaText.text != this._gacha.ExtraGachaAddText)
						{
							this._addGachaText.text = this._gacha.ExtraGachaAddText;
						}
					}
				}
			}
			if (this._addButton != null)
			{
				if (string.IsNullOrEmpty(this._gacha.ExtraAddButtonPath))
				{
					if (this._addButton.gameObject.activeSelf)
					{
						this._addButton.gameObject.SetActive(false);
					}
				}
				else
				{
					if (!this._addButton.gameObject.activeSelf)
					{
						this._addButton.gameObject.SetActive(true);
					}
					if (this._addButtonText != null)
					{
						if (string.IsNullOrEmpty(this._gacha.ExtraAddButtonText))
						{
							if (this._addButtonText.gameObject.activeSelf)
							{
								this._addButtonText.gameObject.SetActive(false);
							}
						}
						else
						{
							if (!this._addButtonText.gameObject.activeSelf)
							{
								this._addButtonText.gameObject.SetActive(true);
							}
							if (this._addButtonText.text != this._gacha.ExtraAddButtonText)
							{
								this._addButtonText.text = this._gacha.ExtraAddButtonText;
							}
						}
					}
					// UpdateGacha runs repeatedly, so old listeners are removed first and one
					// handler remains; it reads ExtraAddButtonPath when clicked.
					this._addButton.onClick.RemoveAllListeners();
					this._addButton.onClick.AddListener(
						() => this._gachaScene.OpenWebView(this._gacha.ExtraAddButtonPath)
					);
				}
			}
		}
	}
}
