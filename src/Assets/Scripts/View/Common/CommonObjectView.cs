/*
 * Renders one reward or inventory cell for one of several object kinds. SetObject stores the type,
 * id, count and ownership flag, hides the state label and the costume and skill sub-panels, and
 * then ChangeView dispatches on the type to a per-kind routine. Each routine sizes the item image,
 * picks a background and, for every kind except costumes and skills, writes the count text through
 * RewardObject.getObjectNum. When the object is flagged as held by the user, item, recovery, key
 * and room item counts come from the user's global lists, and costumes and skills get a yellow
 * "装備中" label if equipped. Sprites are pushed in separately through UpdateImage and
 * UpdateBackImage.
 */
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using Allavo.Domain.Room;
using Allavo.View.Skill;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// Keeps the last SetObject arguments in fields so the parameterless per-kind routines can read
	/// them.
	/// </summary>
	public class CommonObjectView : ViewMonoBehaviour
	{
		/// <summary>
		/// コスチューム用の背景
		/// </summary>
		[SerializeField]
		private Sprite _BgCostume;

		/// <summary>
		/// その他用の背景
		/// </summary>
		[SerializeField]
		private Sprite _BgOther;

		/// <summary>
		/// 背景画像
		/// </summary>
		[SerializeField]
		private Image _backImage;

		/// <summary>
		/// オブジェクトの画像
		/// </summary>
		[SerializeField]
		private Image _itemImage;

		/// <summary>
		/// 状態用取得
		/// </summary>
		[SerializeField]
		private GameObject _stateObject;

		/// <summary>
		/// 状態用テキスト
		/// </summary>
		[SerializeField]
		private Text _stateText;

		/// <summary>
		/// スキル用情報
		/// </summary>
		[SerializeField]
		private GameObject _skillObject;

		/// <summary>
		/// フィールド用情報
		/// </summary>
		[SerializeField]
		private GameObject _skillFieldObject;

		/// <summary>
		/// フィールド用のスキル星情報
		/// </summary>
		[SerializeField]
		private GameObject[] _skillFieldStarObjects;

		/// <summary>
		/// ベンチ用情報
		/// </summary>
		[SerializeField]
		private GameObject _skillBenchObject;

		/// <summary>
		/// ベンチ用のスキル星情報
		/// </summary>
		[SerializeField]
		private GameObject[] _skillBenchStarObjects;

		/// <summary>
		/// スキルの特殊情報
		/// </summary>
		[SerializeField]
		private SkillSpecialView _skillSpecialView;

		/// <summary>
		/// コスチューム用情報
		/// </summary>
		[SerializeField]
		private GameObject _costumeObject;

		/// <summary>
		/// コスチューム用CGアイコン
		/// </summary>
		[SerializeField]
		private GameObject _costumeCGIcon;

		/// <summary>
        /// アイテムやスキルの基本画像サイズ
        /// </summary>
        private static readonly Vector2 ItemImageSize = new Vector2(110.0f, 110.0f);

		/// <summary>
        /// スキル画像サイズ
        /// </summary>
        private static readonly Vector2 SkillImageSize = new Vector2(124.0f, 124.0f);

		/// <summary>
		/// コスチューム画像サイズ
		/// </summary>
		private static readonly Vector2 CostumeImageSize = new Vector2(124.0f, 124.0f);

		/// <summary>
		/// Raw type passed to SetObject and cast to ObjectType in ChangeView. It is -1 until the
		/// first call.
		/// </summary>
		private int _objectType = -1;

		private int _objectId = -1;

		/// <summary>
		/// Count supplied by the caller. It is used as is unless the user's own holdings replace
		/// it.
		/// </summary>
		private int _objectNum;

		/// <summary>
		/// When true, the view shows the user's current holdings and equip state instead of only
		/// the passed count.
		/// </summary>
		private bool _isUserHold;

		/// <summary>
		/// オブジェクトに反映
		/// </summary>
		public void SetObject(int objectType, int objectId, int objectNum, bool isUserHold)
		{
			_objectType = objectType;
			_objectId = objectId;
			_objectNum = objectNum;
			_isUserHold = isUserHold;

			// 状態用の表示/非表示の設定
			_stateObject.SetActive(false);

			// コスチューム用の情報の設定
			SetCostumeObject(null);
			// スキル用の情報の設定
			SetSkillObject(null);

			ChangeView();
		}

		/// <summary>
		/// 表示を変更
		/// </summary>
		private void ChangeView()
		{
			// A type outside these cases leaves the cell in the reset state from SetObject, with
			// image size and background left as an earlier call set them.
			switch ((ObjectType)_objectType) {
			case ObjectType.SStar:
				ChangeViewSStar();
				break;
			case ObjectType.Costume:
				ChangeViewCostume();
				break;
			case ObjectType.Item:
				ChangeViewItem();
				break;
			case ObjectType.MP:
				ChangeViewMP();
				break;
			case ObjectType.EMP:
				ChangeViewEMP();
				break;
			case ObjectType.Skill:
				ChangeViewSkill();
				break;
			case ObjectType.RecoveryItem:
				ChangeViewRecoveryItem();
				break;
			case ObjectType.KeyItem:
				ChangeViewKeyItem();
				break;
			case ObjectType.ExchangePoint:
				ChangeViewExchangePoint();
				break;
			case ObjectType.RoomItem:
				ChangeViewRoomItem();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Sスターの表示を取得
		/// </summary>
		private void ChangeViewSStar()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			
			// 背景の変更
			_backImage.sprite = _BgOther;
			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, _objectNum);
		}

		/// <summary>
		/// コスチュームの表示を取得
		/// </summary>
		private void ChangeViewCostume()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = CostumeImageSize;
			// 背景の変更
			_backImage.sprite = _BgCostume;
			MasterCostumeRecord masterCostume = MasterDataManager.Instance.MasterCostume.Find(_objectId);
			// For an owned costume, the master record's charaId finds the wearer. The label
			// appears only when that character currently wears this costume id, and a character
			// missing from the user's list gets no label.
			if(_isUserHold) {
				Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(masterCostume.charaId);
				if(chara != null) {
					if(chara.CostumeId == _objectId) {
						// 状態用取得の表示
						_stateObject.SetActive(true);
						// テキストの色
						_stateText.color = Color.yellow;
						// テキスト
						_stateText.text = "装備中";
					}
				}
			}
			// コスチューム用の情報の設定
			SetCostumeObject(masterCostume);
		}

		/// <summary>
		/// アイテムの表示を取得
		/// </summary>
		private void ChangeViewItem()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;
			int itemNum = _objectNum;
			// Owned items show the user's current stock in place of the passed count. For example,
			// a reward count of 1 for an item the user holds 5 of produces the text for 5.
			if(_isUserHold) {
				Domain.Item.Item item = GlobalData.Instance.ItemList.GetItem(_objectId);
				itemNum = item.ItemNum;
			}

			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, itemNum);
		}

		/// <summary>
		/// MPの表示を取得
		/// </summary>
		private void ChangeViewMP()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;
			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, _objectNum);
		}

		/// <summary>
		/// EMPの表示を取得
		/// </summary>
		private void ChangeViewEMP()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;
			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, _objectNum);
		}

		/// <summary>
		/// スキルの表示を取得
		/// </summary>
		private void ChangeViewSkill()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = SkillImageSize;
			// 背景の変更
			_backImage.sprite = null;
			MasterSkillRecord masterSkill = MasterDataManager.Instance.MasterSkill.Find(_objectId);
			if(_isUserHold) {
				Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(masterSkill.CharaId);
				if(chara != null) {
					// Equip state for a skill is asked of the character through IsEquipSkill with
					// the skill id, not by comparing a single equipped id as costumes do.
					if(chara.IsEquipSkill(_objectId)) {
						// スキル装備中
						// 状態用取得の表示
						_stateObject.SetActive(true);
						// テキストの色
						_stateText.color = Color.yellow;
						// テキスト
						_stateText.text = "装備中";
					}
				}
			}
			// スキルの情報を設定
			SetSkillObject(masterSkill);
		}

		/// <summary>
		/// 回復アイテムの表示を取得
		/// </summary>
		private void ChangeViewRecoveryItem()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;

			int itemNum = _objectNum;
			// Same ownership rule as items, read from RecoveryItemList.
			if(_isUserHold) {
				RecoveryItem recoveryItem = GlobalData.Instance.RecoveryItemList.GetItem(_objectId);
				itemNum = recoveryItem.ItemNum;
			}

			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, itemNum);
		}

		/// <summary>
		/// キーアイテムの表示を取得
		/// </summary>
		private void ChangeViewKeyItem()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;

			int itemNum = _objectNum;
			// Same ownership rule, read from KeyItemList.
			if(_isUserHold) {
				KeyItem keyItem = GlobalData.Instance.KeyItemList.GetItem(_objectId);
				itemNum = keyItem.ItemNum;
			}

			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, itemNum);
		}

		/// <summary>
		/// 交換ポイントの表示を取得
		/// </summary>
		private void ChangeViewExchangePoint()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;
			// 背景の変更
			_backImage.sprite = _BgOther;// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, _objectNum);
		}

		/// <summary>
		/// 部室アイテムの表示を取得
		/// </summary>
		private void ChangeViewRoomItem()
		{
			_itemImage.gameObject.SetActive(true);
			_itemImage.GetComponent<RectTransform>().sizeDelta = ItemImageSize;

			// 背景の変更
			_backImage.sprite = _BgOther;

			int itemNum = _objectNum;
			// Same ownership rule, read from RoomItemList through RoomItemNum.
			if(_isUserHold) {
				RoomItem roomItem = GlobalData.Instance.RoomItemList.GetRoomItem(_objectId);
				itemNum = roomItem.RoomItemNum;
			}

			// 状態用取得の表示
			_stateObject.SetActive(true);
			// テキストの色
			_stateText.color = Color.white;
			// テキスト
			_stateText.text = RewardObject.getObjectNum(_objectType, _objectId, itemNum);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateImage(Sprite sprite)
		{
			// A null sprite makes the image fully transparent instead of leaving a blank white
			// box. Any other sprite is drawn with white, meaning untinted.
			if (sprite == null) {
				_itemImage.color = Color.clear;
			} else {
				_itemImage.color = Color.white;
			}
			_itemImage.sprite = sprite;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void UpdateBackImage(Sprite sprite)
		{
			// Same visibility rule as UpdateImage, applied to the background.
			if (sprite == null) {
				_backImage.color = Color.clear;
			} else {
				_backImage.color = Color.white;
			}
			_backImage.sprite = sprite;
		}

		/// <summary>
		/// 状態用取得情報の表示を設定
		/// </summary>
		public void SetStateActive(bool active)
		{
			// Lets callers override the label visibility that the per-kind routine set during
			// SetObject.
			_stateObject.SetActive(active);
		}

		/// <summary>
		/// コスチューム用情報を設定
		/// </summary>
		/// <param name="masterCostume"></param>
		private void SetCostumeObject(MasterCostumeRecord masterCostume)
		{
			// Null hides the whole costume panel. Otherwise the CG icon is shown only for records
			// whose IsCGRarity is true.
			if (masterCostume == null) {
				_costumeObject.SetActive(false);
			} else {
				_costumeObject.SetActive(true);
				_costumeCGIcon.SetActive(masterCostume.IsCGRarity);
			}
		}

		/// <summary>
		/// スキル用情報を設定
		/// </summary>
		/// <param name="masterSkill"></param>
		private void SetSkillObject(MasterSkillRecord masterSkill)
		{
			if (masterSkill == null) {
				_skillObject.SetActive(false);
			} else {
				// Both star groups are hidden first, so a skill that is neither a field nor a
				// bench skill shows only the shared skill panel and its special info.
				_skillObject.SetActive(true);

				// 表示の初期化
				_skillFieldObject.SetActive(false);
				_skillBenchObject.SetActive(false);

				if(masterSkill.IsFieldSkill) {
					// フィールドスキル
					_skillFieldObject.SetActive(true);
					// Stars are lit by index below Rarity. With Rarity 3 and five star objects,
					// indices 0 to 2 show and 3 to 4 hide. A Rarity above the array length lights
					// all of them.
					for(int i = 0; i < _skillFieldStarObjects.Length; i++) {
						_skillFieldStarObjects[i].SetActive(i < masterSkill.Rarity);
					}
				} else if (masterSkill.IsBenchSkill) {
					// ベンチスキル
					_skillBenchObject.SetActive(true);
					for(int i = 0; i < _skillBenchStarObjects.Length; i++) {
						_skillBenchStarObjects[i].SetActive(i < masterSkill.Rarity);
					}
				}

				// スキルの特殊情報の設定
				_skillSpecialView.SetDisplaySkillSpecial(masterSkill.SkillId);
			}
		}
	}
}
