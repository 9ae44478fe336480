/*
 * Draws one day of the login bonus list. SetContents stores the content and picks the costume
 * layout for object type 3 or the generic layout otherwise, then styles it as already received,
 * received today or upcoming. LoadAsset afterwards fetches the reward icon, and LoadAssetComplete
 * puts it in place with the right transparency. The three Image properties read _content, so
 * SetContents must run before them.
 */
namespace Allavo.View.LoginBonus
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Amazing.Unity;
    using Allavo.Core;
    using Allavo.Domain.Core;
    using Allavo.Domain.LoginBonus;
    using UniRx;
    class LoginBonusObjectView : ViewMonoBehaviour
    {
        [SerializeField] GameObject _costumeObject;
        [SerializeField] Image _costumeBackImage;
        [SerializeField] Image _costumeObjectImage;
        [SerializeField] Image _costumeGetImage;
        [SerializeField] Animator _costumeAnimator;

        [SerializeField] GameObject _otherObject;
        [SerializeField] Image _otherBackImage;
        [SerializeField] Image _otherObjectImage;
        [SerializeField] Image _otherGetImage;
        [SerializeField] Animator _otherAnimator;

        [SerializeField] Text _loginDayText;
        [SerializeField] Text _numText;

        private LoginBonusContent _content;
        /// <summary>
        /// Each getter picks the costume or generic image from the current content's object type,
        /// matching whichever layout SetContents activated.
        /// </summary>
        private Image BackImage { get { return (_content.RewardObject.objectType == 3?_costumeBackImage:_otherBackImage); } }
        private Image ObjectImage { get { return (_content.RewardObject.objectType == 3?_costumeObjectImage:_otherObjectImage); } }
        private Image GetImage { get { return (_content.RewardObject.objectType == 3?_costumeGetImage:_otherGetImage); } }

        public void Initialize()
        {
        }

        public void SetContents(LoginBonusContent content)
        {
            _content = content;
            gameObject.SetActive(true);
            _loginDayText.text = string.Format("{0}日目", _content.LoginDay);
            if (_numText != null)
            {
                // The count line is hidden when objectNum is zero or negative, though its text is
                // still written.
                _numText.gameObject.SetActive((content.RewardObject.objectNum > 0));
                _numText.text = string.Format("{0} 個", content.RewardObject.objectNum);
            }
            Animator animator = null;
            if (_content.RewardObject.objectType == 3)
            {
                _costumeObject.SetActive(true);
                _otherObject.SetActive(false);
                animator = _costumeAnimator;
            }
            else
            {
                _costumeObject.SetActive(false);
                _otherObject.SetActive(true);
                animator = _otherAnimator;
            }
            // Received days are drawn at half alpha with no get mark and a stopped animator, today
            // shows the mark and runs the animator, and later days are opaque with no mark or
            // animation; scale is reset to one in every branch so no earlier state carries over.
            if (_content.GotFlag)
            {
                GetImage.gameObject.SetActive(false);
                BackImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                BackImage.gameObject.transform.localScale = Vector3.one;
                ObjectImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                ObjectImage.gameObject.transform.localScale = Vector3.one;
                if (animator != null)
                {
                    animator.enabled = false;
                }
            }
            else if (_content.NowGetFlag)
            {
                GetImage.gameObject.SetActive(true);
                BackImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                BackImage.gameObject.transform.localScale = Vector3.one;
                ObjectImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                ObjectImage.gameObject.transform.localScale = Vector3.one;
                if (animator != null)
                {
                    animator.enabled = true;
                }
            }
            else
            {
                GetImage.gameObject.SetActive(false);
                BackImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                BackImage.gameObject.transform.localScale = Vector3.one;
                ObjectImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                ObjectImage.gameObject.transform.localScale = Vector3.one;
                if (animator != null)
                {
                    animator.enabled = false;
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator LoadAsset()
        {
            if (_content != null)
            {
                // The icon is made transparent until the load completes, so the previous sprite
                // does not show in the meantime.
                ObjectImage.color = Color.clear;
                // Plain items load through ItemAssetManager's Item category and every other reward
                // through RewardObject itself, both ending in LoadAssetComplete; with no content
                // nothing happens.
                if (_content.RewardObject.IsItem())
                {
                    yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.Item, _content.RewardObject.objectId, ImageSize.Format.S, LoadAssetComplete);
                }
                else
                {
                    yield return _content.RewardObject.LoadAsset(LoadAssetComplete);
                }
            }
        }

        private void LoadAssetComplete(Sprite asset)
        {
            ObjectImage.sprite = asset;
            // Restores the colour that LoadAsset cleared: half alpha for received days, opaque
            // white otherwise.
            if (_content.GotFlag)
            {
                ObjectImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else
            {
                ObjectImage.color = Color.white;
            }
        }
    }
}
