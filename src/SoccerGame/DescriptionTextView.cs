using UnityEngine;

namespace Allavo.View.SoccerGame
{
	/// <summary>
	/// Toggles the four phase hint texts. Init leaves all of them hidden.
	/// </summary>
	public class DescriptionTextView : Amazing.ViewMonoBehaviour
	{
        [SerializeField]
        private GameObject _textDribble = null;
        [SerializeField]
        private GameObject _textPass = null;
        [SerializeField]
        private GameObject _textShoot = null;
        [SerializeField]
        private GameObject _textDefense = null;

        /// <summary>
        /// Init this instance.
        /// </summary>
        public void Init()
        {
            SetTextDribbleActive(false);
            SetTextPassActive(false);
            SetTextShootActive(false);
            SetTextDefenseActive(false);
        }

        /// <summary>
        /// ドリブルのテキスト表示.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetTextDribbleActive(bool isActive)
        {
            // SetActive is called only when the state actually changes, so repeated calls with the
            // same value do nothing. The other three setters follow the same rule.
            if (_textDribble.activeSelf != isActive)
            {
                _textDribble.SetActive(isActive);
            }
        }

        /// <summary>
        /// パスのテキスト表示.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetTextPassActive(bool isActive)
        {
            if (_textPass.activeSelf != isActive)
            {
                _textPass.SetActive(isActive);
            }
        }

        /// <summary>
        /// シュートのテキスト表示.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetTextShootActive(bool isActive)
        {
            if (_textShoot.activeSelf != isActive)
            {
                _textShoot.SetActive(isActive);
            }
        }

        /// <summary>
        /// ディフェンスのテキスト表示.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetTextDefenseActive(bool isActive)
        {
            if (_textDefense.activeSelf != isActive)
            {
                _textDefense.SetActive(isActive);
            }
        }
	}
}
