/*
 * Runs a store-review prompt as a chain of two-button dialogs inside a coroutine that is hosted by
 * the MonoBehaviour given to the constructor. The first dialog asks whether the player is enjoying
 * the game. A positive answer leads to a second dialog that can open the store page. A negative
 * answer leads to a dialog that can open the feedback page. The PopUp prefab and its window are
 * created on the first Show and reused later. IsActive is true from the start of a run until that
 * run ends.
 */
using System.Collections;
using Amazing;
using Amazing.Unity;
using Allavo.Scene;
using Allavo.View.Gadget;
using UnityEngine;

namespace Allavo.View.Clubroom
{
    public class StoreReviewPopupWindow
    {
        private MonoBehaviour _monoBehaviour;

        private Canvas _canvas;

        private GameObject _popUpWindowPrefab;

        private PopUpWindow _popUpWindow;

        private bool _isActive;

        /// <summary>
        /// Lets callers check whether a prompt run is still in progress, so they can wait or avoid
        /// starting a second one.
        /// </summary>
        public bool IsActive => _isActive;

        /// <summary>
        /// belong only hosts the coroutine, and canvas is the parent for the pop-up, so both must
        /// stay alive while a prompt is showing.
        /// </summary>
        public StoreReviewPopupWindow(MonoBehaviour belong, Canvas canvas)
        {
            _monoBehaviour = belong;
            _canvas = canvas;
        }

        public void Show()
        {
            _monoBehaviour.StartCoroutine(ShowCoroutine());
        }

        private IEnumerator ShowCoroutine()
        {
            _isActive = true;
            if (_popUpWindowPrefab == null)
            {
                _popUpWindowPrefab = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
            }

            if (_popUpWindow == null)
            {
                _popUpWindow = UIUtil.Instantiate<PopUpWindow>(_popUpWindowPrefab, _canvas.transform, false);
                _popUpWindow.name = "StoreReviewPopupWindow";
            }

            // The window is initialised on every Show, and its buttons and text are configured
            // only after IsLoaded turns true.
            _popUpWindow.Initialize();
            while (!_popUpWindow.IsLoaded)
            {
                yield return null;
            }

            // Holds the answer of the dialog on screen: -1 while waiting, 1 for the true button
            // and 0 for the false button. It is reset to -1 before each later dialog so that the
            // earlier answer does not end that dialog's wait.
            int isConfirm = -1;
            _popUpWindow.SetButtonOne(false);
            _popUpWindow.SetWindowText(string.Format("楽しんでもらえましたでしょうか？"), 20);
            _popUpWindow.SetTrueButtonText("楽しんでる", 20);
            _popUpWindow.SetFalseButtonText("いまいち", 20);
            _popUpWindow.SetTrueOnClickCallback(delegate
            {
                isConfirm = 1;
            });
            _popUpWindow.SetFalseOnClickCallback(delegate
            {
                isConfirm = 0;
            });
            _popUpWindow.UpdatePopUp(isOpen: true);
            while (isConfirm == -1)
            {
                yield return 0;
            }

            _popUpWindow.UpdatePopUp(isOpen: false);
            if (isConfirm == 1)
            {
                isConfirm = -1;
                _popUpWindow.SetButtonOne(false);
                _popUpWindow.SetWindowText(string.Format("よろしければレビューをお願いします"), 20);
                _popUpWindow.SetTrueButtonText("レビューする", 20);
                _popUpWindow.SetFalseButtonText("レビューしない", 20);
                _popUpWindow.SetTrueOnClickCallback(delegate
                {
                    isConfirm = 1;
                });
                _popUpWindow.SetFalseOnClickCallback(delegate
                {
                    isConfirm = 0;
                });
                _popUpWindow.UpdatePopUp(isOpen: true);
                while (isConfirm == -1)
                {
                    yield return 0;
                }

                _popUpWindow.UpdatePopUp(isOpen: false);
                if (isConfirm == 1)
                {
                    // IsActive is cleared before the store page opens, and yield break skips the
                    // shared reset at the end.
                    _isActive = false;
                    Application.OpenURL(ApplicationConfig.GetStoreUrl());
                    yield break;
                }
            }
            else if (isConfirm == 0)
            {
                isConfirm = -1;
                _popUpWindow.SetButtonOne(false);
                _popUpWindow.SetWindowText(string.Format("改善点があれば参考にさせていただきますので\nお聞かせ願えませんでしょうか？"), 20);
                _popUpWindow.SetTrueButtonText("はい", 20);
                _popUpWindow.SetFalseButtonText("いいえ", 20);
                _popUpWindow.SetTrueOnClickCallback(delegate
                {
                    isConfirm = 1;
                });
                _popUpWindow.SetFalseOnClickCallback(delegate
                {
                    isConfirm = 0;
                });
                _popUpWindow.UpdatePopUp(isOpen: true);
                while (isConfirm == -1)
                {
                    yield return 0;
                }

                _popUpWindow.UpdatePopUp(isOpen: false);
                // Both answers clear IsActive here; only the true button then builds the feedback
                // URL from the server HTML base and the platform type as an integer, for example
                // "...contact/feedback?platformId=2".
                _isActive = false;
                if (isConfirm == 1)
                {
                    string url = ApplicationConfig.GetApplicationServerHtmlURL() + "contact/feedback?platformId=" + System.Convert.ToString((int)ApplicationConfig.GetPlatformType());
                    Application.OpenURL(url);
                    yield break;
                }
            }

            // Reached when the review dialog is declined, and clears IsActive on that path.
            _isActive = false;
        }
    }
}
