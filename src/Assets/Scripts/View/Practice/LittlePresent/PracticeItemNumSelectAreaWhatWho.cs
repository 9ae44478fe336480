/*
 * Item and character part of the amount popup. It shows the item sprite, name and held count, and
 * the SD views of the receiver and an optional partner. It also keeps the item's per-use bonuses.
 * UpdateParamView and UpdateAllavoView combine those bonuses with the slider's count, through
 * GetAddParam, to preview the gains. OnePersonCharaId and TwoPersonCharaId are read by the button
 * and slider areas to compute selectable counts. A partner id of -1 means the one-person case.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Amazing;
using Allavo.Domain;
using Allavo.Scene;
using Allavo.View.SdChara;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeItemNumSelectAreaWhatWho : MonoBehaviour
    {
		[SerializeField] private Image _itemImage;
		[SerializeField] private Text _itemNameText;
		[SerializeField] private Text _itemHaveNumText;
        [SerializeField] private GameObject _sdCharaViewObj;
		[SerializeField] private PracticeStatusView _sdCharaOnePersonStatusView;
		[SerializeField] private PracticeStatusView _sdCharaaTwoPersonStatusView;
		[SerializeField] private SdCharaPopUpView _sdCharaOnePersonPopUpView;
		[SerializeField] private SdCharaPopUpView _sdCharaTwoPersonPopUpView;
		[SerializeField] private PracticeStatusAllavoView _allavoView;
		[SerializeField] private PracticeItemNumSelectAreaNumSelect _areaNumSelect;

		private int _addShootDefault;
		private int _addDribbleDefault;
		private int _addPassDefault;
		private int _addDefenseDefault;
		private int _addAllavoDefault;

		/// <summary>
		/// -1 means no character chosen.
		/// </summary>
		private int _onePersonCharaId = -1;
		private int _twoPersonCharaId = -1;
		private int _favoriteCharaId = -1;
		public int OnePersonCharaId { get { return _onePersonCharaId; } }
		public int TwoPersonCharaId { get { return _twoPersonCharaId; } }

		public void Setup()
		{
			_itemNameText.text = string.Empty;
			_itemHaveNumText.text = string.Empty;
		}

		/// <summary>
		/// If the row's sprite has not loaded yet, a coroutine copies it over once it appears. The
		/// partner is reset to -1 each time the popup opens.
		/// </summary>
		public void DisplayPopup(Image itemImage, Texture sdTexture, PracticeItemListLayoutView.ItemData itemData, bool isActive)
		{
			if (itemImage.sprite == null)
			{
				StartCoroutine(WaitLoadTexture(itemImage));
			}
			else
			{
				_itemImage.sprite = itemImage.sprite;
			}
			_itemNameText.text = itemData.itemName;
			_itemHaveNumText.text = "所持数 : "+itemData.itemNum;

			_onePersonCharaId = itemData.onePersonCharaId;
			_twoPersonCharaId = -1;
			_favoriteCharaId = itemData.favoriteCharaId;

			_addShootDefault = itemData.shoot;
			_addDribbleDefault = itemData.dribble;
			_addPassDefault= itemData.pass;
			_addDefenseDefault = itemData.defense;
			_addAllavoDefault = itemData.allavo;

			// SD表示
			_sdCharaOnePersonPopUpView.SetTexture(sdTexture, isActive);
			_sdCharaOnePersonStatusView.ShowView(_onePersonCharaId);
			UpdateAllavoView();
			UpdateParamView();

            _sdCharaViewObj.SetActive(true);
		}

        public void HidePopUp()
        {
			_sdCharaOnePersonPopUpView.HidePopUp();
            // The two-person view may be unassigned, so it is null-checked everywhere.
            if (_sdCharaTwoPersonPopUpView != null) _sdCharaTwoPersonPopUpView.HidePopUp();
            _sdCharaViewObj.SetActive(false);
        }

		public void Switching()
		{
			_sdCharaOnePersonPopUpView.Switching();
            if (_sdCharaTwoPersonPopUpView != null) _sdCharaTwoPersonPopUpView.Switching();
		}

		/// <summary>
		/// Without a two-person view the call does nothing, so no partner is recorded.
		/// </summary>
		public void SelectTwoPerson(int charaId, Texture sdTexture)
		{
			if (_sdCharaTwoPersonPopUpView != null)
			{
				_twoPersonCharaId = charaId;

				// SD表示
				_sdCharaTwoPersonPopUpView.SetTexture(sdTexture, false);
				_sdCharaaTwoPersonStatusView.ShowView(_twoPersonCharaId);
				UpdateAllavoView();

				UpdateParamView();
			}
		}

		/// <summary>
		/// Stat gains never use the favourite rate, and a partner receives the same gains as the
		/// first character.
		/// </summary>
		public void UpdateParamView()
		{
			bool isFavorite = false;
			int addShoot = _areaNumSelect.GetAddParam(_addShootDefault, isFavorite);
			int addDribble = _areaNumSelect.GetAddParam(_addDribbleDefault, isFavorite);
			int addPass = _areaNumSelect.GetAddParam(_addPassDefault, isFavorite);
			int addDefense = _areaNumSelect.GetAddParam(_addDefenseDefault, isFavorite);

			_sdCharaOnePersonStatusView.UpdateParam(addShoot, addDribble, addPass, addDefense);
			if (_twoPersonCharaId != -1)
			{
				_sdCharaaTwoPersonStatusView.UpdateParam(addShoot, addDribble, addPass, addDefense);
			}
		}

		public void UpdateAllavoView()
		{
			// The item counts as favourite if either person matches. For example, favourite 12,
			// receiver 5 and partner 12 gives favourite.
			bool isFavorite = _onePersonCharaId == _favoriteCharaId || _twoPersonCharaId == _favoriteCharaId;
			int addAllavo = _areaNumSelect.GetAddParam(_addAllavoDefault, isFavorite);
			if (_twoPersonCharaId == -1)
			{
				_allavoView.UpdateView(_onePersonCharaId, addAllavo, true);
			}
			else
			{
				_allavoView.UpdateView(_onePersonCharaId, _twoPersonCharaId, addAllavo, true);
			}
		}

		/// <summary>
		/// Checks the source image once per frame until its sprite is set.
		/// </summary>
		private IEnumerator WaitLoadTexture(Image itemImage)
		{
			Sprite sprite = itemImage.sprite;
			while (sprite == null)
			{
				sprite = itemImage.sprite;
				yield return null;
			}
			_itemImage.sprite = itemImage.sprite;
		}

		/// <summary>
		/// Returns null when no sprite is shown. The result is passed to the SD present animations.
		/// </summary>
		public Texture2D GetItemTexture()
		{
			if (_itemImage.sprite == null) return null;
			return _itemImage.sprite.texture;
		}
    }
}
