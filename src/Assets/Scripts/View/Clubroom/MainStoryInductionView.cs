/*
 * Controls an overlay for the main story with a close button. Show records whether it was opened
 * for the tutorial and makes the overlay visible. Closing plays the cancel sound, hides the
 * overlay and then runs the callback given to SetCloseCallback. It also asks the clubroom scene to
 * play a character voice, but only in tutorial mode and only after SetClubroomScene has been
 * called.
 */
using System;
using Amazing.Audio;
using Allavo.Audio;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Clubroom
{
    public class MainStoryInductionView : MonoBehaviour
    {
        [SerializeField]
        private Button _closeButton;

        private Action _closeCallback;

        private bool _isTutorial;

        private ClubroomScene _clubroomScene;

        public void Show(bool isTutorial = false)
        {
            _isTutorial = isTutorial;
            base.gameObject.SetActive(true);
        }

        public void SetCloseCallback(Action callback)
        {
            _closeCallback = callback;
        }

        /// <summary>
        /// Hides the overlay before the close callback runs, so the callback sees it already
        /// inactive; a null callback is skipped.
        /// </summary>
        public void OnClickCloseButton()
        {
            AudioManager.Instance.PlaySE(CommonAudioData.CommonAudio.Cancel);
            _closeButton.enabled = true;
            CallClubroomCharaVoice();
            base.gameObject.SetActive(false);
            if (_closeCallback != null)
            {
                _closeCallback();
            }
        }

        public void SetClubroomScene(ClubroomScene clubroomScene)
        {
            _clubroomScene = clubroomScene;
        }

        private void CallClubroomCharaVoice()
        {
            // The bool cast uses Unity's object check, so this is false both when no scene was
            // given and when that scene has been destroyed.
            if (_isTutorial && (bool)_clubroomScene)
            {
                _clubroomScene.PlayClubroomCharaVoice();
            }
        }
    }
}
