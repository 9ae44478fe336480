/*
 * Fills in a pop-up that shows up to two key-item slots, numbered 1 and 2, each with a header, a
 * text field with a tail marker, an optional button and an item image. Callers first call
 * ResetActive to return the window to a blank one-slot state, then call the setters for whichever
 * slot they need. Every slot-2 setter switches on the slot-2 container itself, so slot 2 appears
 * only when something is assigned to it. Any slot number other than 1 or 2 is ignored. The image
 * setter is a coroutine, so callers must run it with StartCoroutine.
 */
using System.Collections;
using Amazing.Unity;
using Allavo.Core;
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Clubroom
{
    public class ChapterKeyPopUpWindowView : PopUpWindow
    {
        [SerializeField]
        private GameObject _field1Object;

        [SerializeField]
        private GameObject _field2Object;

        [SerializeField]
        private Text _header1Text;

        [SerializeField]
        private Text _field1Text;

        [SerializeField]
        private GameObject _tail1Text;

        [SerializeField]
        private Image _keyItem1Image;

        [SerializeField]
        private Button _field1Button;

        [SerializeField]
        private Text _header2Text;

        [SerializeField]
        private Text _field2Text;

        [SerializeField]
        private GameObject _tail2Text;

        [SerializeField]
        private Image _keyItem2Image;

        [SerializeField]
        private Button _field2Button;

        /// <summary>
        /// Fully transparent white, so an empty slot's image stays active but draws nothing until a
        /// sprite is loaded.
        /// </summary>
        private Color _defaultImageColor = new Color(1f, 1f, 1f, 0f);

        /// <summary>
        /// Opaque white, so a loaded sprite is drawn with its own colours and no tint.
        /// </summary>
        private Color _attachImageColor = new Color(1f, 1f, 1f, 1f);

        /// <summary>
        /// Returns the window to a blank state: the slot-1 container is shown and slot 2 is hidden,
        /// every header, field, tail and button is hidden, and both images are made transparent.
        /// Call it before reusing the window so that values from an earlier use do not carry over.
        /// Each SetActive call is made only when the state would change.
        /// </summary>
        public void ResetActive()
        {
            if (!_field1Object.activeSelf)
            {
                _field1Object.SetActive(true);
            }

            if (_field2Object.activeSelf)
            {
                _field2Object.SetActive(false);
            }

            if (_header1Text.gameObject.activeSelf)
            {
                _header1Text.gameObject.SetActive(false);
            }

            if (_field1Text.gameObject.activeSelf)
            {
                _field1Text.gameObject.SetActive(false);
            }

            if (_tail1Text.activeSelf)
            {
                _tail1Text.SetActive(false);
            }

            if (_field1Button.gameObject.activeSelf)
            {
                _field1Button.gameObject.SetActive(false);
            }

            _keyItem1Image.color = _defaultImageColor;

            if (_header2Text.gameObject.activeSelf)
            {
                _header2Text.gameObject.SetActive(false);
            }

            if (_field2Text.gameObject.activeSelf)
            {
                _field2Text.gameObject.SetActive(false);
            }

            if (_tail2Text.activeSelf)
            {
                _tail2Text.SetActive(false);
            }

            if (_field2Button.gameObject.activeSelf)
            {
                _field2Button.gameObject.SetActive(false);
            }

            _keyItem2Image.color = _defaultImageColor;
        }

        /// <summary>
        /// Shows the header of slot 1 or 2 and sets its text; for slot 2 it also reveals the slot-2
        /// container.
        /// </summary>
        public void SetTextHeader(int number, string text)
        {
            if (number == 1)
            {
                _header1Text.gameObject.SetActive(true);
                _header1Text.text = text;
            }
            else if (number == 2)
            {
                if (!_field2Object.activeSelf)
                {
                    _field2Object.SetActive(true);
                }

                _header2Text.gameObject.SetActive(true);
                _header2Text.text = text;
            }
        }

        /// <summary>
        /// Shows the field text and its tail marker together, so the tail is visible only while the
        /// slot has field text.
        /// </summary>
        public void SetTextField(int number, string text)
        {
            if (number == 1)
            {
                _field1Text.gameObject.SetActive(true);
                _field1Text.text = text;
                _tail1Text.SetActive(true);
            }
            else if (number == 2)
            {
                if (!_field2Object.activeSelf)
                {
                    _field2Object.SetActive(true);
                }

                _field2Text.gameObject.SetActive(true);
                _field2Text.text = text;
                _tail2Text.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the slot's button and makes the given callback its only click listener, so calling
        /// this again replaces the earlier action instead of adding to it.
        /// </summary>
        public void SetButtonActionField(int number, UnityAction callback)
        {
            if (number == 1)
            {
                _field1Button.gameObject.SetActive(true);
                _field1Button.onClick.RemoveAllListeners();
                _field1Button.onClick.AddListener(callback);
            }
            else if (number == 2)
            {
                if (!_field2Object.activeSelf)
                {
                    _field2Object.SetActive(true);
                }

                _field2Button.gameObject.SetActive(true);
                _field2Button.onClick.RemoveAllListeners();
                _field2Button.onClick.AddListener(callback);
            }
        }

        /// <summary>
        /// Coroutine that waits until this window's GameObject is active, then loads the key-item
        /// sprite for itemId and places it in the chosen slot. The image turns opaque only inside
        /// the load callback, so it stays invisible while loading and if the callback is never
        /// called.
        /// </summary>
        public IEnumerator SetKeyItemImage(int number, int itemId)
        {
            if (number == 1)
            {
                while (!gameObject.activeSelf)
                {
                    yield return null;
                }

                yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.KeyItem, itemId, delegate(Sprite asset)
                {
                    _keyItem1Image.sprite = asset;
                    _keyItem1Image.color = _attachImageColor;
                });
            }
            else if (number == 2)
            {
                // The slot-2 container is revealed before the wait, so the slot becomes visible
                // even while the sprite is still loading.
                if (!_field2Object.activeSelf)
                {
                    _field2Object.SetActive(true);
                }

                while (!gameObject.activeSelf)
                {
                    yield return null;
                }

                yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.KeyItem, itemId, delegate(Sprite asset)
                {
                    _keyItem2Image.sprite = asset;
                    _keyItem2Image.color = _attachImageColor;
                });
            }
        }
    }
}
