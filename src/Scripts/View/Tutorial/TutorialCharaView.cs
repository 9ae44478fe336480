/*
 * Tutorial character overlay with a message window, a dimming overlay and a pointer icon. Show
 * loads the prefab from Resources once, caches it statically and returns a new initialized
 * instance showing the message. Enable and Disable fade the whole canvas in or out over four
 * frames, and each first stops any fade still running so only one fade runs at a time. Taps reach
 * the callback set by SetTouchCallback only after Initialize and while no loading is in progress.
 */
using System;
using System.Collections;
using Amazing.Unity;
using Allavo.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Tutorial
{
    public class TutorialCharaView : MonoBehaviour
    {
        /// <summary> プレハブ </summary>
        private static GameObject _prefab = null;

        /// <summary> キャンバス  </summary>
        [SerializeField]
        private Canvas _canvas;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private Transform _imageGroupTransform;        

        /// <summary> オーバレイのイメージ </summary>
        [SerializeField]
        private Image _overlayImage;

        /// <summary> ウィンドウ文字列 </summary>
        [SerializeField]
        private Text _windowText;

        /// <summary>
        /// サポーターアイコン
        /// </summary>
        [SerializeField]
        private RectTransform _supportIcon;

        /// <summary>
        /// Last parent the icon was moved under, used to skip reparenting when the parent has not
        /// changed.
        /// </summary>
        private Transform _supportIconParent;

        /// <summary> 初期化が完了しているか? TapCallbackで使うため用意 </summary>
        private bool _initialized;

        private Action _touchCallback;

        private IEnumerator _enableCoroutine;
        private IEnumerator _disableCoroutine;

        /// <summary>
        /// True from the start of a fade-in until a fade-out runs to its end.
        /// </summary>
        private bool _isEnable = true;
        public bool IsEnable { get { return _isEnable; } }

        // オーバレイ色
        Color _defaultOverlayColor = new Color(0f, 0f, 0f, 0.5f);
        /// <summary>
        /// Half-transparent black when the overlay is shown and fully transparent otherwise; the
        /// overlay object stays active in both cases.
        /// </summary>
        Color _clearOverlayColor = new Color(0f, 0f, 0f, 0);

        static public TutorialCharaView Show(string message)
        {
            if (_prefab == null)
            {
                // The prefab is loaded only on the first call and shared by every later instance.
                _prefab = Resources.Load("Prefabs/Tutorial/TutorialChara") as GameObject;
            }

            var obj = GameObject.Instantiate(_prefab);

            var tutorialCharaView = obj.GetComponent<TutorialCharaView>();
            tutorialCharaView.Initialize();
            tutorialCharaView.UpdateMessage(message);

            return tutorialCharaView;
        }

        public void Initialize()
        {
            _canvas.worldCamera = Camera.main;

            // Each new instance starts with the message group in the center position.
            _imageGroupTransform.localPosition = _imageGroupCenterPos;

            _initialized = true;
        }

        /// <summary>
        /// キャンバスの設定を変更する
        /// </summary>
        public void ChangeCanvasSetting(Camera cmera)
        {
            _canvas.worldCamera = cmera;
            _canvas.sortingLayerName = "UI";
        }

        /// <summary>
        /// Returns without calling anything before Initialize, while loading is in progress, or
        /// when no callback is set.
        /// </summary>
        public void TapCallback()
        {
            // 初期化が完了するまでは処理を行わない
            if (!_initialized)
            {
                return;
            }

            // ローディング中は処理を行わない
            if (Loading.Instance.IsLoading)
            {
                return;
            }

            if (_touchCallback != null)
            {
                _touchCallback();
            }
        }
        /// <summary>
        /// Offsets for the message group: 130 up, centered, or 170 down.
        /// </summary>
        private readonly Vector2 _imageGroupUpperPos = new Vector2(0.0f, 130.0f);
        private readonly Vector2 _imageGroupCenterPos = new Vector2(0.0f, 0.0f);
        private readonly Vector2 _imageGroupLowerPos = new Vector2(0.0f, -170.0f);

        /// <summary>
        /// Stops whichever fade is running and clears its handle, so a new fade starts from the
        /// current alpha without another fade working against it.
        /// </summary>
        private void EndStopCoroutine()
        {
            if (_enableCoroutine != null)
            {
                StopCoroutine(_enableCoroutine);
                _enableCoroutine = null;
            }
            if (_disableCoroutine != null)
            {
                StopCoroutine(_disableCoroutine);
                _disableCoroutine = null;
            }
        }
        public void Enable()
        {
            EndStopCoroutine();
            _enableCoroutine = EnableCoroutine();
            StartCoroutine(_enableCoroutine);
        }
        public void Disable()
        {
            EndStopCoroutine();
            _disableCoroutine = DisableCoroutine();
            StartCoroutine(_disableCoroutine);
        }
        public void UpdateMessage(string message, bool isOverlayDisplay = true)
        {
            _windowText.text = message;

            SetOverlayColor(isOverlayDisplay);
        }
        /// <summary>
        /// Moves the message group to the given local position; the upper, center and lower helpers
        /// pass the fixed offsets declared above.
        /// </summary>
        public void UpdateMessageSelectPos(string message, Vector2 pos, bool isOverlayDisplay = true)
        {
            _imageGroupTransform.localPosition = pos;
            _windowText.text = message;
            SetOverlayColor(isOverlayDisplay);
        }
        public void UpdateMessageUpperPos(string message, bool isOverlayDisplay = true)
        {
            UpdateMessageSelectPos(message, _imageGroupUpperPos, isOverlayDisplay);
        }
        public void UpdateMessageCenterPos(string message, bool isOverlayDisplay = true)
        {
            UpdateMessageSelectPos(message, _imageGroupCenterPos, isOverlayDisplay);
        }
        public void UpdateMessageLowerPos(string message, bool isOverlayDisplay = true)
        {
            UpdateMessageSelectPos(message, _imageGroupLowerPos, isOverlayDisplay);
        }
        public void SetOverlayColor(bool isOverlayDisplay)
        {
            if (isOverlayDisplay)
            {
                _overlayImage.color = _defaultOverlayColor;
            }
            else
            {
                _overlayImage.color = _clearOverlayColor;
            }
        }
        public void SetSupportIconParent(Transform parent = null)
        {
            // A null parent means the overlay image's parent.
            if (parent==null)
            {
                parent = _overlayImage.transform.parent;
            }

            if (parent != _supportIconParent)
            {
                // Transform.SetParent keeps the icon's world position by default.
                _supportIcon.SetParent(parent);
                _supportIconParent = parent;
            }
        }
        public void SetSupportIconAnchor(RectTransform target)
        {
            _supportIcon.anchorMin = target.anchorMin;
            _supportIcon.anchorMax = target.anchorMax;
        }
        public void SetSupportIconRotate(Vector3 eulerAngles)
        {
            _supportIcon.eulerAngles = eulerAngles;
        }
        /// <summary>
        /// The scale is uniform on all three axes; islocalPos chooses whether pos is read in parent
        /// space or in world space.
        /// </summary>
        public void ShowSupportIcon(Vector3 pos, float scale = 1.0f, bool islocalPos=false)
        {
            if (islocalPos)
            {
                _supportIcon.localPosition = pos;
            }
            else
            {
                _supportIcon.position = pos;
            }
            _supportIcon.localScale = Vector3.one * scale;
            _supportIcon.gameObject.SetActive(true);
        }

        public void MoveSupportIcon(Vector3 pos, bool islocalPos= false)
        {
            if (islocalPos)
            {
                _supportIcon.localPosition = pos;
            }
            else
            {
                _supportIcon.position = pos;
            }
        }
        public void HideSupportIcon()
        {
            _supportIcon.gameObject.SetActive(false);
        }
        public void SetTouchCallback(Action callback)
        {
            _touchCallback = callback;
        }

        IEnumerator EnableCoroutine()
        {
            _overlayImage.gameObject.SetActive(true);
            _isEnable = true;
            // Adds 0.25 per frame from the current alpha: from 0 it passes 0.25, 0.5, 0.75 and 1.
            // The final assignment sets exactly 1, even when a fade-out was cut short partway.
            float alpha = _canvasGroup.alpha;

            for (int i = 0; i < 4; i++)
            {
                alpha += 0.25f;
                _canvasGroup.alpha = alpha;

                yield return null;
                // Ends early once EndStopCoroutine has cleared the handle.
                if (_enableCoroutine == null)
                {
                    yield break;
                }
            }
            _canvasGroup.alpha = 1f;

            _enableCoroutine = null;
        }

        /// <summary>
        /// Mirror of the fade-in; _isEnable turns false and the overlay is hidden only when the
        /// fade runs to its end, not when it is cut short.
        /// </summary>
        IEnumerator DisableCoroutine()
        {
            float alpha = _canvasGroup.alpha;

            for (int i = 0; i < 4; i++)
            {
                alpha -= 0.25f;
                _canvasGroup.alpha = alpha;

                yield return null;
                if (_disableCoroutine == null)
                {
                    yield break;
                }
            }
            _canvasGroup.alpha = 0f;
            _isEnable = false;
            _overlayImage.gameObject.SetActive(false);
            _disableCoroutine = null;
        }
    }
}
