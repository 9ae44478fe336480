/*
 * One row in the little-present item list. Init hides the row. SetItemData copies an item's master
 * values into the row's own ItemData, shows the name and count, and makes the row visible only
 * when the count is positive. LoadItemImage then fetches the item sprite, and the favourite
 * character icon when there is one. Taps hand the row's image and ItemData to the select-item
 * view. ItemData also works out how many of the item can be used at once, on one character or on a
 * pair.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Chara;
using Allavo.Domain.Item;
using Allavo.Domain.Core;

namespace Allavo.View.Practice.LittlePresent
{
	using Chara = Domain.Chara.Chara;
	public class PracticeItemListLayoutView : MonoBehaviour
	{
        /// <summary>
        /// Per-row item record. It is a reference type, so any view that receives it shares this
        /// object rather than a copy, and its fields can be written by other views. The four index
        /// and id fields for the people are not filled by SetItemData.
        /// </summary>
        public class ItemData
        {
			public int itemId;
			public int itemNum;
			public string itemName;
			public int allavo;
			public int shoot;
			public int dribble;
			public int pass;
			public int defense;
			public int favoriteCharaId;
			public int oneOnly;
			public int onePersonCharaIndex;
			public int twoPersonCharaIndex;
			public int onePersonCharaId;
			public int twoPersonCharaId;
			/// <summary>
			/// Returns how many uses bring chara.Shoot to 9999 or more, rounding up. For example,
			/// Shoot 9800 and an item bonus of 100 give ceil(199 / 100) = 2. It returns 999 when
			/// the item adds no shoot, so this stat does not limit the count. It returns 0 or less
			/// once Shoot is already at or above 9999.
			/// </summary>
			public int GetSelectableNumShoot(Chara chara)
			{
				int num = 999;
				if (shoot > 0)
				{
					num = Mathf.CeilToInt((9999f - chara.Shoot) / (float)shoot);
				}
				return num;
			}
			/// <summary>
			/// Same rule as the shoot version, applied to Dribble.
			/// </summary>
			public int GetSelectableNumDribble(Chara chara)
			{
				int num = 999;
				if (dribble > 0)
				{
					num = Mathf.CeilToInt((9999f - chara.Dribble) / (float)dribble);
				}
				return num;
			}
			/// <summary>
			/// Same rule, applied to Pass.
			/// </summary>
			public int GetSelectableNumPass(Chara chara)
			{
				int num = 999;
				if (pass > 0)
				{
					num = Mathf.CeilToInt((9999f - chara.Pass) / (float)pass);
				}
				return num;
			}
			/// <summary>
			/// Same rule, applied to Defense.
			/// </summary>
			public int GetSelectableNumDefense(Chara chara)
			{
				int num = 999;
				if (defense > 0)
				{
					num = Mathf.CeilToInt((9999f - chara.Defense) / (float)defense);
				}
				return num;
			}
			/// <summary>
			/// The parameter is the current allavo value and this.allavo is the item's per-use
			/// bonus. The limit is 99999. For example, a current value of 99000 and a bonus of 300
			/// give ceil(999 / 300) = 4.
			/// </summary>
			public int GetSelectableNumAllavo(int allavo)
			{
				int num = 999;
				if (this.allavo > 0)
				{
					num = Mathf.CeilToInt((99999f - (float)allavo) / (float)this.allavo);
				}
				return num;
			}
			/// <summary>
			/// A targetId of -1 is the one-person case: the held count is capped by the smallest
			/// limit over all four stats and the costume allavo. For example, 5 held, a shoot limit
			/// of 2 and the rest at 999 give 2. In the pair case only the pair's allavo limit
			/// applies. Any limit of 0 or less means one stat is already full, so the result is 0.
			/// </summary>
			public int GetSelectableNum(int charaId, int targetId)
			{
				int num = 0;
				if (targetId == -1)
				{ // 一人の場合
					Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
					int num2  = GetSelectableNumShoot(chara);
					int num3  = GetSelectableNumDribble(chara);
					int num4  = GetSelectableNumPass(chara);
					int num5  = GetSelectableNumDefense(chara);
					int num6 = GetSelectableNumAllavo(chara.Costume.Allavo);
					num = itemNum;
					if (num2 > 0 && num3 > 0 && num4 > 0 && num5 > 0 && num6 > 0)
					{
						if (num2 >= 0 && num > num2) num = num2;
						if (num3 >= 0 && num > num3) num = num3;
						if (num4 >= 0 && num > num4) num = num4;
						if (num5 >= 0 && num > num5) num = num5;
						if (num6 >= 0 && num > num6) num = num6;
					}
					else
					{
						num = 0;
					}
				}
				else
				{
					int value = GlobalData.Instance.CharaAllavoList.GetAllavo(charaId, targetId);
					int num2 = GetSelectableNumAllavo(value);
					num = itemNum;
					if (num2 > 0)
					{
						if (num2 >= 0 && num > num2) num = num2;
					}
					else
					{
						num = 0;
					}
				}
				return num;
			}
        }

		[SerializeField] private Image _itemImage;
		[SerializeField] private Image _favoriteIconImage;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _valueText;
		[SerializeField] private Text _oneOnlyText;
		[SerializeField] private PracticeSelectItemView _selectItemView;
        [SerializeField] private BoxCollider2D _collider;

		/// <summary>
		/// One ItemData per row, reused and overwritten on each SetItemData call.
		/// </summary>
		private ItemData _itemData = new ItemData();

		/// <summary>
		/// Drops the sprite and data references when the row is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			_itemImage.sprite = null;
			_favoriteIconImage.sprite = null;
			_itemData = null;
		}

		public void Init()
		{
			_nameText.color = Color.white;
			_nameText.text = string.Empty;
			_valueText.color = Color.white;
			_valueText.text = string.Empty;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Needs master item data loaded, because the result of Find is used directly.
		/// </summary>
		public void SetItemData(int itemId, int itemNum)
		{
			var tmpItemData = MasterDataManager.Instance.MasterItem.Find(itemId);

			_itemData.itemId = itemId;
			_itemData.itemNum = itemNum;
			_itemData.itemName = tmpItemData.name;
			_itemData.allavo = tmpItemData.allavo;
			_itemData.shoot = tmpItemData.shoot;
			_itemData.dribble = tmpItemData.dribble;
			_itemData.pass = tmpItemData.pass;
			_itemData.defense = tmpItemData.defense;
			_itemData.favoriteCharaId = tmpItemData.favorite_chara_id;
			_itemData.oneOnly = tmpItemData.one_only;

			_nameText.color = Color.white;
			_valueText.color = Color.white;
			_nameText.text = _itemData.itemName;
			_valueText.text = _itemData.itemNum + "個";

			if(_itemData.oneOnly == 0){
				_oneOnlyText.gameObject.SetActive(false);
			}else{
				_oneOnlyText.gameObject.SetActive(true);
			}

			// A count of 0 or less leaves the row's active state unchanged. Both images turn fully
			// transparent until their sprites arrive, so no previous item's picture shows in the
			// meantime.
			if (_itemData.itemNum > 0)
			{
				_itemImage.color = Color.clear;
				_favoriteIconImage.color = Color.clear;
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Only the item asset load is waited on; the favourite icon load runs without being
		/// awaited. An itemId of 0 or less loads nothing.
		/// </summary>
		public IEnumerator LoadItemImage()
		{
			if (_itemData.itemId > 0)
            {
                if (_itemData.favoriteCharaId > 0)
                    GameAssetManager.Instance.LoadCharaIconImage(_itemData.favoriteCharaId, SetFavorirteIconImage);
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.Item, _itemData.itemId, SetItemImage);
            }
		}

		/// <summary>
		/// The collider is switched on only here, after the item sprite arrives.
		/// </summary>
		public void SetItemImage(Sprite itemImage)
		{
			_itemImage.color = Color.white;
			_itemImage.sprite = itemImage;
            _collider.enabled = true;
        }

        public void SetFavorirteIconImage(Sprite iconImage)
        {
            _favoriteIconImage.color = Color.white;
            _favoriteIconImage.sprite = iconImage;
        }

		/// <summary>
		/// Returns true only when this row holds itemId, so the caller can stop searching. A count
		/// of zero or less hides the row.
		/// </summary>
		public bool UpdateItemData(int itemId, int itemNum)
		{
			bool result = false;
			if (itemId == _itemData.itemId)
			{
				_itemData.itemNum = itemNum;
				_valueText.text = _itemData.itemNum.ToString()+ "個";
				if (_itemData.itemNum <= 0) gameObject.SetActive(false);
				result = true;
			}
			return result;
		}

		public void OnSelectItem()
		{
			AudioManager.Instance.PlaySE((int)AUDIO_SE.PRESENT_SELECT);
			_selectItemView.SelectItem(_itemImage, _itemData);
		}

		public void OnSelectChara()
		{
			_selectItemView.HandOverLittlePresent();
		}
	}
}
