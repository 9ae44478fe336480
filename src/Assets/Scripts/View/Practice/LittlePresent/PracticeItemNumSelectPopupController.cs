/*
 * Manages a one-person amount popup and a two-person one, opened together over an overlay.
 * _displayView and _hideView record which one is in front, and Switching swaps them and tells
 * both. HidePopUp is handed to both views in Setup as their close callback. SelectTwoPerson
 * fetches the SD texture of a picked partner for the two-person view and advances the tutorial.
 * MoveIn and MoveOut slide the popup group horizontally over several frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.View.SdChara;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeItemNumSelectPopupController : MonoBehaviour
    {
		[SerializeField] private PracticeItemNumSelectPopupView _oneParsonView;
		[SerializeField] private PracticeItemNumSelectPopupView _twoParsonView;

		[SerializeField] private GameObject _overlay;

		[SerializeField] private Transform _popupGroupObj;

		[SerializeField] private PracticeScene _practiceScene;

		private PracticeItemNumSelectPopupView _displayView;
		private PracticeItemNumSelectPopupView _hideView;

		public void Setup()
		{
			_oneParsonView.Setup(HidePopUp);
			_twoParsonView.Setup(HidePopUp);

		}

		public void DisplayPopup(Image itemImage, Texture sdTexture, PracticeItemListLayoutView.ItemData itemData, bool isTutorial)
		{

			_overlay.SetActive(true);

			_oneParsonView.DisplayPopup(itemImage, sdTexture, itemData, true, true, isTutorial);
			_twoParsonView.DisplayPopup(itemImage, sdTexture, itemData, false, false, isTutorial);

			_displayView = _oneParsonView;
			_hideView = _twoParsonView;
		}

		/// <summary>
		/// The null check makes a second call do nothing. Only the back view is hidden here.
		/// </summary>
		private void HidePopUp()
        {
            if (_displayView != null)
            {
                _displayView = null;

                _hideView.HidePopUp(false);
                _hideView = null;

                _overlay.SetActive(false);
            }
        }

		/// <summary>
		/// Finds the partner's SD view by its index in the SD controller and uses that view's
		/// texture.
		/// </summary>
		public void SelectTwoPerson(int charaId)
		{
			var controller = _practiceScene.SdController;
			var index = controller.GetCharaIndex(charaId);
			var view = controller.GetCharaView(index);
			var sdTexture = view.GetCharaTexture();

			_twoParsonView.SelectTwoPerson(charaId, sdTexture);

			_practiceScene.OnLittlePresenttwoPersonCharaTutorial();
		}

		public bool IsDisplay()
		{
			if (_displayView == null) return false;
			return _displayView.IsDisplay();
		}

		public void OnSwitching()
		{
			AudioManager.Instance.PlaySE((int)AUDIO_SE.DECIDE);
			Switching();
		}

		/// <summary>
		/// Works only while both references are set, that is, after DisplayPopup and before
		/// HidePopUp.
		/// </summary>
		public void Switching()
		{
			if (_displayView != null && _hideView != null)
			{
				var backView = _hideView;
				_hideView = _displayView;
				_displayView = backView;

				_displayView.Switching();
				_hideView.Switching();
			}
		}

		public void MoveIn()
		{
			StartCoroutine(MoveInCoroutine());
		}

		/// <summary>
		/// The step starts at 360 and shrinks to 0.65 of itself each frame. Starting from x =
		/// -1024, the steps pass 1024 after about thirteen frames, and then x is snapped to 0.
		/// </summary>
		IEnumerator MoveInCoroutine()
		{
			var pos = _popupGroupObj.localPosition;
			var addX = 360f;
            var endPosX = 0f;
            while (pos.x < endPosX)
            {
                pos.x += addX;
                addX *= 0.65f;
                _popupGroupObj.localPosition = pos;
                yield return null;
            }
            pos.x = endPosX;
			_popupGroupObj.localPosition = pos;
		}

		public void MoveOut()
		{
			StartCoroutine(MoveOutCoroutine());
		}

		/// <summary>
		/// Mirror of MoveInCoroutine: it steps left with the same decay and snaps x to -1024.
		/// </summary>
		IEnumerator MoveOutCoroutine()
		{
			var pos = _popupGroupObj.localPosition;
			var addX = -360f;
            var endPosX = -1024f;
            while (pos.x > endPosX)
			{
                pos.x += addX;
                addX *= 0.65f;
                _popupGroupObj.localPosition = pos;
				yield return null;
			}
            pos.x = endPosX;
            _popupGroupObj.localPosition = pos;
		}
    }
}
