/*
 * Shows the detail popup for one exchange entry. Open fills one of three sub-windows (costume,
 * skill, or the item window for any other object type) from the entry and the player data, then
 * loads the image and sets up the count slider, the limits, the condition line and the exchange
 * button. The chosen count is held in _exchangeNum and kept between _exchangeNumMin and
 * _exchangeNumMax. Every change to it, from the slider or from the plus and minus buttons, goes
 * through UpdateExchangePointDiff to refresh the point preview. Initialize must run before Open
 * because Open uses the ObjectSprite loader that Initialize creates. The exchange button passes
 * the entry and the count to the scene's exchange request coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.View.Gadget;
using Allavo.Domain.Chara;
using Allavo.Scene;
using Allavo.View.Common;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;

namespace Allavo.View.Exchange
{
	/// <summary>
	/// アイテム詳細ビュー
	/// </summary>
	public class ExchangeItemDetailView : ViewMonoBehaviour
	{
		/// <summary>
		/// There is one sub-window per object category; Open hides all three, and SetCostume,
		/// SetSkill or SetItem turns exactly one back on.
		/// </summary>
		[SerializeField] GameObject _itemWindow;
		[SerializeField] ItemDetailImage _itemDetailImage;
		[SerializeField] Text _itemTextName;
		[SerializeField] Text _itemTextDescription;

		[SerializeField] GameObject _costumeWindow;
		[SerializeField] CostumeDetailImage _costumeDetailImage;
		[SerializeField] Text _costumeTextName;
		[SerializeField] Text _costumeTextDescription;
		[SerializeField] Text _costumeAllavoText;
		[SerializeField] Text _costumeAllavoValueText;

		[SerializeField] GameObject _skillWindow;
		[SerializeField] SkillDetailImage _skillDetailImage;
		[SerializeField] Text _skillTextName;
		[SerializeField] Text _skillTextDescription;

		/// <summary>
		/// Point preview texts: the balance after the exchange, the amount deducted, and the unit
		/// cost.
		/// </summary>
		[SerializeField] Text _exchangePointText;
		[SerializeField] Text _exchangePointDiffText;
		[SerializeField] Text _topText;

		[SerializeField] Button _closeButton;
		[SerializeField] Button _exchangeButton;

		/// <summary>
		/// Count selector; Open sets its range from _exchangeNumMin and _exchangeNumMax.
		/// </summary>
		[SerializeField] Slider _valueSlider;
		[SerializeField] Text _exchangeNumText;
		[SerializeField] Text _remainExchangeNumText;
		[SerializeField] Text _resetTimeText;

		[SerializeField] GameObject _exchangeConditionObject;
		[SerializeField] Text _exchangeConditionText;
		/// <summary>
		/// シーン
		/// </summary>
		ExchangeScene _exchangeScene;
		/// <summary>
		/// オブジェクトタイプ
		/// </summary>
		int _objectType = -1;
		/// <summary>
		/// オブジェクトID
		/// </summary>
		int _objectId = -1;

		/// <summary>
		/// Entry shown by the last Open; the click handlers and UpdateExchangePointDiff read it, so
		/// they assume Open has already run.
		/// </summary>
		MasterExchange _masterExchange;

		/// <summary>
		/// 交換枚数
		/// </summary>
		int _exchangeNum = 1;
		/// <summary>
		/// 交換枚数MIN
		/// </summary>
		int _exchangeNumMin = 1;
		/// <summary>
		/// 交換枚数MAX
		/// </summary>
		int _exchangeNumMax = 1;

		/// <summary>
		/// Sprite loader created in Initialize; Open requests the image through it, and
		/// ObjectSpriteCallback reads the loaded sprite back from it.
		/// </summary>
		ObjectSprite _objectSprite;

		PopUpWindow _popUpWindow;
		/// <summary>
		/// On first access this instantiates the PopUp prefab from Resources under this view's
		/// parent, with unit scale and zero local position; later calls reuse that instance.
		/// </summary>
		public PopUpWindow PopUpWindow
		{
			get
			{
				if(_popUpWindow == null)
				{
					var obj = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
					_popUpWindow = UIUtil.Instantiate<PopUpWindow>(obj, gameObject.transform.parent, false);
					_popUpWindow.transform.localScale = Vector3.one;
					_popUpWindow.transform.localPosition = Vector3.zero;
				}
				return _popUpWindow;
			}
		}

		//-----------------------------------------------------------------------
		//[内部publicメソッド]

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(ExchangeScene parent)
		{
			_exchangeScene = parent;

			_objectSprite = Singleton<ObjectSprite>.CreateInstance();
			_objectSprite.Initialize(parent);

			// Starts hidden; Open shows it.
			gameObject.SetActive(false);
		}

		public void Open(MasterExchange masterExchange)
		{
			//サウンド
			Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(1);

			//ウィンドウの変更
			_itemWindow.SetActive(false);
			_costumeWindow.SetActive(false);
			_skillWindow.SetActive(false);

			_masterExchange = masterExchange;

			_objectType = masterExchange.ObjectType;
			_objectId = masterExchange.ObjectId;

			// Costume and Skill get their own windows; every other object type falls through to
			// the item window.
			switch((ObjectType)_objectType)
			{
			case ObjectType.Costume:
				SetCostume();
				break;
			case ObjectType.Skill:
				SetSkill();
				break;
			default:
				SetItem();
				break;
			}
				
			//交換情報をセット
			var globalData = GlobalData.Instance;

			//交換ポイント
			_exchangePointText.text = globalData.ExchangePoint.Point.ToString();
			// Both texts are overwritten by UpdateExchangePointDiff near the end of Open, which
			// shows the balance after deducting one unit rather than the current balance.
			_exchangePointDiffText.text = ("-" + masterExchange.ExchangePoint);
			_topText.text = masterExchange.ExchangePoint.ToString();

			//画像のロード
			UpdateImage(_objectType, _objectSprite.LoadAsset(_objectType, _objectId, ObjectSpriteCallback, ImageSize.Format.Normal));

			gameObject.SetActive(true);

			// Interactable follows CanExchange only; the check further down also hides the button
			// when the condition fails.
			_exchangeButton.interactable = _masterExchange.CanExchange();

			// Upper bound from points alone, by integer division: 1050 points at a cost of 100
			// gives 10.
			int can_exchange_max_num = globalData.ExchangePoint.Point / _masterExchange.ExchangePoint;
			int exchange_max_num = 0;
			var num = globalData.ExchangeNumList.GetExchangeNum(masterExchange.ExchangeId);
			// When ExchangeMaxNum is 0, only points cap the count. Otherwise the cap is the limit
			// minus what the player has already exchanged, or the full limit if there is no
			// record. For example, a limit of 5 with 2 used gives 3, and with 10 affordable the
			// max becomes Mathf.Min(10, 3) = 3.
			if(masterExchange.ExchangeMaxNum == 0)
			{
				exchange_max_num = can_exchange_max_num;
			}
			else
			{
				exchange_max_num = (num == null) ? masterExchange.ExchangeMaxNum : masterExchange.ExchangeMaxNum - num.Num;
			}

			// Each Open resets the selection to one.
			_exchangeNum = 1;
			_exchangeNumMin = 1;
			_exchangeNumMax = Mathf.Min(can_exchange_max_num, exchange_max_num);

			_valueSlider.value = _exchangeNum;
			_valueSlider.minValue = _exchangeNumMin;
			_valueSlider.maxValue = _exchangeNumMax;

			_remainExchangeNumText.text = masterExchange.GetRemainExchangeNumText();
			_resetTimeText.text = masterExchange.GetExchangeResetTypeText();

			if(masterExchange.ExchangeConditionType == ExchangeConditionType.None)
			{
				_exchangeConditionObject.gameObject.SetActive(false);
			}
			else
			{
				_exchangeConditionObject.gameObject.SetActive(true);
				// Appends a green circle or a red cross, at rich-text size 20 after a full-width
				// space, depending on whether the condition is met.
				string mark = (_masterExchange.CheckExchangeCondition() == true) ? "<color=lime>○</color>" : "<color=red>×</color>";
				string mark2 = string.Format("　<size=20>{0}</size>", mark);
				_exchangeConditionText.text = masterExchange.GetExchangeConditionText() + mark2;
			}

			// Recomputes the preview for the reset count of 1.
			UpdateExchangePointDiff();

			// The button is shown only when both CanExchange and CheckExchangeCondition pass; the
			// activeSelf checks skip SetActive when the state already matches.
			if(_masterExchange.CanExchange() == false || _masterExchange.CheckExchangeCondition() == false)
			{
				if(_exchangeButton.gameObject.activeSelf) 
				{
					_exchangeButton.gameObject.SetActive(false);
				}
			}
			else
			{
				if(_exchangeButton.gameObject.activeSelf == false)
				{
					_exchangeButton.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// コスチューム
		/// </summary>
		void SetCostume()
		{
			// Looks up the costume by object id and then the technique by the costume's wazaId;
			// both lookups must resolve, because their fields are read directly.
			var masterCostume = Singleton<MasterDataManager>.Instance.MasterCostume.Find(_objectId);
			var masterWaza = Singleton<MasterDataManager>.Instance.MasterWaza.Find(masterCostume.wazaId);
			string wazaDescription = TextReplacer.WazaDescriotion(masterWaza.Description, masterWaza.Rate);

			//ウィンドウの変更
			_costumeWindow.SetActive(true);

			//コスチュームイメージ
			_costumeDetailImage.UpdateView(_objectType, _objectId, 0, false);

			_costumeTextName.text = masterCostume.name;
			// The description is built from the costume description, a blank line, the technique
			// name and then its rate-substituted description, each ending in a newline.
			_costumeTextDescription.text = (masterCostume.description + "\n");
			_costumeTextDescription.text += "\n";
			_costumeTextDescription.text += (masterWaza.Name + "\n");
			_costumeTextDescription.text += (wazaDescription + "\n");


			_costumeAllavoText.text = string.Format("監督とのキズナ値\n({0})", masterCostume.name);
			// Formats the constant 0 with thousands grouping, so this text shows 0.
			_costumeAllavoValueText.text = string.Format("{0:#,0}", 0);

		}

		/// <summary>
		/// スキル
		/// </summary>
		void SetSkill()
		{
			// The skill comes from the player's own skill list; when the owning character is not
			// in the player's list, its name comes from the character master data.
			var skill = GlobalData.Instance.SkillList.GetSkill(_objectId);
			var chara = GlobalData.Instance.CharaList.GetChara(skill.MasterSkill.CharaId);

			bool equiped = (chara == null) ? false : chara.IsEquipSkill(_objectId);
			string charaName = (chara == null) ? Singleton<MasterDataManager>.Instance.MasterChara.Find(skill.MasterSkill.CharaId).Name : chara.Name;

			string charaSkillDescription = string.Format("{0}専用の{1}です。", charaName, skill.MasterSkill.SkillTypeName);
			// The character-specific line is wrapped with a width argument of 18 and placed after
			// the skill's own description.
			charaSkillDescription = Amazing.StringUtility.LineBreakString(charaSkillDescription, 18);
			charaSkillDescription = skill.SkillDescription + "\n" + charaSkillDescription;

			// スキルウィンドウの変更
			_skillWindow.SetActive(true);
			_skillDetailImage.UpdateView(_objectType, _objectId, 0, false);
			_skillTextName.text = skill.SkillName;
			_skillTextDescription.text =charaSkillDescription;
		}

		/// <summary>
		/// アイテム
		/// </summary>
		void SetItem()
		{
			// The entry's object quantity is passed to the item image together with the type and
			// id.
			int item_num = _masterExchange.ObjectNum;

			//ウィンドウの変更
			_itemWindow.SetActive(true);

			_itemDetailImage.UpdateView(_objectType, _objectId, item_num, false);
			_itemTextName.text = RewardObject.getObjectName(_objectType, _objectId);
			// The description is wrapped with the same width argument of 18 as the skill text.
			_itemTextDescription.text = Amazing.StringUtility.LineBreakString(RewardObject.getObjectText(_objectType, _objectId), 18);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
		//-----------------------------------------------------------------------
		//[コールバック系]

		public void OnClickButtonClose()
		{
			Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(2);
			Hide();
		}

		public void OnClickButtonExchange()
		{
			Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(1);

			// Returns without sending when either gate fails, so no request coroutine is started.
			if(_masterExchange.CanExchange() == false)
			{
				return;
			}

			if(_masterExchange.CheckExchangeCondition() == false)
			{
				return;
			}

			//交換API
			StartCoroutine(_exchangeScene.RequestExchangeExecuteAPI(_masterExchange, _exchangeNum));
		}


		public void OnClickDecrementButton()
		{
			// Steps down by one, clamps at _exchangeNumMin and moves the slider to match; pressed
			// at 1, the count stays 1.
			--_exchangeNum;
			if(_exchangeNum < _exchangeNumMin)
			{
				_exchangeNum = _exchangeNumMin;
			}

			_valueSlider.value = _exchangeNum;

			UpdateExchangePointDiff();
		}

		public void OnClickIncrementButton()
		{
			// Steps up by one and clamps at _exchangeNumMax; with a max of 3, pressing at 3 keeps
			// 3.
			++_exchangeNum;
			if(_exchangeNum > _exchangeNumMax)
			{
				_exchangeNum = _exchangeNumMax;
			}

			_valueSlider.value = _exchangeNum;

			UpdateExchangePointDiff();
		}

		public void OnValueChanged()
		{
			// Slider values are floats, so the count is rounded (2.6 becomes 3); the slider's own
			// range keeps it within the bounds.
			int value = Mathf.RoundToInt(_valueSlider.value);
			_exchangeNum = value;

			UpdateExchangePointDiff();
		}

		void UpdateExchangePointDiff()
		{ 
			var globalData = GlobalData.Instance;
			var exchangePoint = globalData.ExchangePoint;

			// Total cost for the chosen count: 100 points times 3 gives 300, so with 1050 points
			// the texts read 750 and -300.
			int exchangePointNum = _masterExchange.ExchangePoint * _exchangeNum;

			_exchangePointText.text = (exchangePoint.Point - exchangePointNum).ToString();
			_exchangePointDiffText.text = ("-" + exchangePointNum);

			//交換枚数を表示
			_exchangeNumText.text = _exchangeNum.ToString();
		}

		/// <summary>
		/// オブジェクトイメージの表示更新
		/// </summary>
		/// <param name="objectType">オブジェクトタイプ</param>
		/// <param name="sprite">スプライト</param>
		void UpdateImage(int objectType, Sprite sprite)
		{
			// Routes the sprite to the sub-image for its type, using the same costume, skill and
			// other split as Open.
			if(objectType == (int)ObjectType.Costume)
			{
				_costumeDetailImage.UpdateImage(sprite);
			}
			else if(objectType == (int)ObjectType.Skill)
			{
				_skillDetailImage.UpdateImage(sprite);
			}
			else
			{
				_itemDetailImage.UpdateImage(sprite);
			}
		}
		void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
		{
			// Runs when the loader finishes; it fetches the sprite for the reported type, id and
			// format and applies it through UpdateImage.
			UpdateImage(objectType, _objectSprite.GetSprite(objectType, objectId, format));
		}
	}
}
