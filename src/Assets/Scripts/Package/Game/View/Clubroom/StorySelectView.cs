/*
 * Drives one story entry in a list: its click callbacks, three text labels, a symbol character
 * image, and the new, key, soccer and coming-soon markers, each set directly on serialized scene
 * objects. Marking it coming soon strips the main button's listeners, so clearing that state needs
 * a fresh SetButtonCallBack call.
 */
using Amazing.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Allavo.View.Clubroom
{
	public class StorySelectView : ViewMonoBehaviour
	{
		[SerializeField]
		Button _thisButton;

		[SerializeField]
		Text _thisFrontalText;

		[SerializeField]
		Text _thisTitleText;

		[SerializeField]
		Text _thisCosumeCPText;

		[SerializeField]
		Image _symbolImage;

		[SerializeField]
		Color _symbolCharaColor = Color.white;

		[SerializeField]
		Button _keyButton;

		[SerializeField]
		GameObject _newText;

		[SerializeField]
		GameObject _soccerIcon;

		[SerializeField]
		GameObject _comingSoon;

        public bool getActive()
        {
            return gameObject.activeSelf;
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

		public void SetActiveNew(bool isActive)
		{
			_newText.SetActive(isActive);
		}

		public void SetButtonCallBack(UnityAction callback)
		{
			// Clears earlier listeners first, so the button only fires the latest callback.
			_thisButton.onClick.RemoveAllListeners();
			_thisButton.onClick.AddListener(callback);
		}

		public void SetText(string frontal, string title, string consumeCP)
		{
			_thisFrontalText.SetText(frontal);
			// Only an exact empty string hides the label; a null value leaves it shown.
			if(frontal == string.Empty)
			{
				_thisFrontalText.gameObject.SetActive(false);
			}
			else
			{
				_thisFrontalText.gameObject.SetActive(true);
			}

			_thisTitleText.SetText(title);
			if(title == string.Empty)
			{
				_thisTitleText.gameObject.SetActive(false);
			}
			else
			{
				_thisTitleText.gameObject.SetActive(true);
			}

			// The cost label is never hidden, even when empty.
			_thisCosumeCPText.SetText(consumeCP);
		}

		/// <summary>
		/// シンボルキャラ表示のon off
		/// </summary>
		public void SetSymbolCharaActive(bool isActive)
		{
			_symbolImage.gameObject.SetActive(isActive);
			// Hides the image by color even while it is active; SetSymbolCharaSprite must follow
			// to show it again in _symbolCharaColor.
			_symbolImage.color = Color.clear;
		}

		/// <summary>
		/// シンボルキャラ表示
		/// </summary>
		public void SetSymbolCharaSprite(Sprite sprite)
		{
			_symbolImage.color = _symbolCharaColor;
			_symbolImage.sprite = sprite;
		}

		/// <summary>
		/// サッカー アイコン表示のon off
		/// </summary>
		public void SetSoccerIconActive(bool isActive)
		{
			_soccerIcon.SetActive(isActive);
		}


		public void SetKeyButtonCallBack(UnityAction callback)
		{
			_keyButton.onClick.RemoveAllListeners();
			// Replaces any previous key callback, as with the main button.
			_keyButton.onClick.AddListener(callback);
		}

		public void SetKeyActive(bool isActive)
		{
			_keyButton.gameObject.SetActive(isActive);
		}

		public void SetComingSoonActive(bool isActive)
		{
			_comingSoon.SetActive(isActive);
			if(isActive)
			{
				// Only the main button is cleared, so the key button keeps its callback, and
				// passing false restores nothing.
				_thisButton.onClick.RemoveAllListeners();
				_newText.SetActive(false);
			}
		}
	}
}
