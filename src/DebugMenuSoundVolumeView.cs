/*
 * Controls one audio category's volume: a slider holds the volume as a fraction and a label shows
 * it as a percentage. Initialize binds the category and loads a stored value from PlayerPrefs when
 * one exists. Initialize and every button then call OnValueChangedVolume, which pushes the slider
 * value to AudioManager and refreshes the label. Stored values are only read here, never written.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuSoundVolumeView : MonoBehaviour
    {
        #region Serializable

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Text _volumeText;

        #endregion


        #region privateMember

        private AudioTypeEnum _type;

        #endregion


        #region public method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="type"></param>
        public void Initialize(AudioTypeEnum type)
        {
            this._type = type;
            // The slider's current value is the fallback when no key is stored; an AudioTypeEnum
            // value outside the three cases also keeps it.
            float volume = this._slider.value;

            switch (type)
            {
                case AudioTypeEnum.BGM:
                    if (PlayerPrefs.HasKey("BGM_VOLUME"))
                    {
                        volume = PlayerPrefs.GetFloat("BGM_VOLUME");
                    }
                    break;
                case AudioTypeEnum.SE:
                    if (PlayerPrefs.HasKey("SE_VOLUME"))
                    {
                        volume = PlayerPrefs.GetFloat("SE_VOLUME");
                    }
                    break;
                case AudioTypeEnum.VOICE:
                    if (PlayerPrefs.HasKey("VOICE_VOLUME"))
                    {
                        volume = PlayerPrefs.GetFloat("VOICE_VOLUME");
                    }
                    break;
            }

            this._slider.value = volume;

            OnValueChangedVolume();
        }

        /// <summary>
        /// １％増加ボタンコールバック
        /// </summary>
        public void OnButtonPlusOne()
        {
            // Slider clamps its value to its min and max, so repeated presses stop at the ends
            // instead of overshooting.
            this._slider.value += 0.01f;
            OnValueChangedVolume();
        }

        /// <summary>
        /// １０％増加ボタンコールバック
        /// </summary>
        public void OnButtonPlusTen()
        {
            this._slider.value += 0.1f;
            OnValueChangedVolume();
        }

        /// <summary>
        /// １％減少ボタンコールバック
        /// </summary>
        public void OnButtonMinusOne()
        {
            this._slider.value -= 0.01f;
            OnValueChangedVolume();
        }

        /// <summary>
        /// １０％減少ボタンコールバック
        /// </summary>
        public void OnButtonMinusTen()
        {
            this._slider.value -= 0.1f;
            OnValueChangedVolume();
        }

        /// <summary>
        /// テキスト反映コールバック
        /// </summary>
        public void OnValueChangedVolume()
        {
            AudioManager.Instance.ControlCategoryVolume(this._type, this._slider.value);
            // The label shows the fraction as a percent with one decimal, e.g. 0.455 gives
            // "45.5％".
            this._volumeText.SetText("{0:f1}％", this._slider.value * 100);
        }

        #endregion
    }
}
