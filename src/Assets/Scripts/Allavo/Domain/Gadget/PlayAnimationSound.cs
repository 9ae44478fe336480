/*
 * A component whose sound-effect and voice calls forward to AudioManager. While sound is off,
 * which is its starting state, a call is dropped if the boot loader is not ready or loading is
 * active. SetPlaySoundOn bypasses that check, so playback proceeds regardless.
 */
using UnityEngine;

using Amazing.Audio;
using Amazing.Unity;

using Allavo.Core;
using Allavo.View.Common;

namespace Allavo.Domain.Gadget
{
    public class PlayAnimationSound : MonoBehaviour
    {
        private bool _isPlaySound;

        public PlayAnimationSound()
        {
        }

        public void SetPlaySoundOff()
        {
            _isPlaySound = false;
        }

        public void SetPlaySoundOn()
        {
            _isPlaySound = true;
        }

        #region IfExample
        public void PlaySE(int se)
        {
            if (!_isPlaySound)
            {
                if (!BootLoader.Instance.IsReady())
                {
                    return;
                }

                if (Loading.Instance.IsLoading)
                {
                    return;
                }
            }
            AudioManager.Instance.PlaySE(se);
        }

        /// <summary>
        /// Runs the voice load as a coroutine on this component, so the load stops if this
        /// GameObject is deactivated or destroyed.
        /// </summary>
        public void LoadVoice(int voice)
        {
            StartCoroutine(CriAudioAssetManager.Instance.LoadVOICE(voice, false));
        }

        public void PlayVoice(int voice)
        {
            if (!_isPlaySound)
            {
                if (!BootLoader.Instance.IsReady())
                {
                    return;
                }

                if (Loading.Instance.IsLoading)
                {
                    return;
                }
            }

            AudioManager.Instance.PlayVOICE(voice);
        }
        #endregion
    }
}
