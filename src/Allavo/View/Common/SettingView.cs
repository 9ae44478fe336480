/*
 * A settings window that loads the current UserConfig into its sliders and toggles and sends them
 * to the server on save. Saving runs as a coroutine. It builds the request from the widgets, and
 * the API callback copies the server's answer back into UserConfig and into the boot-time saved
 * config. The window closes only after the request completes. Closing without saving just hides
 * the window, so any widget changes are discarded.
 */
using System;
using System.Collections;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// 設定 (音量・通知・テキスト速度・ADVのスキップとオート)
	/// </summary>
	public class SettingView : MonoBehaviour
	{
		[SerializeField]
		private Slider _bgmVolumeSlider;
		[SerializeField]
		private Slider _seVolumeSlider;
		[SerializeField]
		private Slider _voiceVolumeSlider;

		[SerializeField]
		private Toggle _notificationToggle;
		[SerializeField]
		private Toggle _advSkipToggle;
		[SerializeField]
		private Toggle _advAutoToggle;

		// テキスト速度 (UserConfig.TtextSpeedEnum の順)
		[SerializeField]
		private Toggle[] _textSpeedToggles;

		public void ShowWindowView()
		{
			UserConfig config = GlobalData.Instance.UserConfig;
			_bgmVolumeSlider.value = config.bgmVolume;
			_seVolumeSlider.value = config.seVolume;
			_voiceVolumeSlider.value = config.voiceVolume;
			// Config flags are stored as ints, and any nonzero value turns the toggle on.
			_notificationToggle.isOn = config.isNotification != 0;
			_advSkipToggle.isOn = config.isAdvSkip != 0;
			_advAutoToggle.isOn = config.isAdvAuto != 0;
			for (int i = 0; i < _textSpeedToggles.Length; i++)
			{
				// Only the toggle whose index equals textSpeed is switched on. A textSpeed outside
				// the array leaves every toggle off.
				_textSpeedToggles[i].isOn = i == config.textSpeed;
			}
			gameObject.SetActive(true);
		}

		public void OnClickSaveButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CONFIRM);
			StartCoroutine(RequestUserConfigAPI());
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE(DefineSE.CANCEL);
			gameObject.SetActive(false);
		}

		private IEnumerator RequestUserConfigAPI()
		{
			UserConfigAPIRequest requestParam = new UserConfigAPIRequest();
			requestParam.bgmVolume = _bgmVolumeSlider.value;
			requestParam.seVolume = _seVolumeSlider.value;
			requestParam.voiceVolume = _voiceVolumeSlider.value;
			requestParam.isNotification = _notificationToggle.isOn ? 1 : 0;
			requestParam.isAdvSkip = _advSkipToggle.isOn ? 1 : 0;
			requestParam.isAdvAuto = _advAutoToggle.isOn ? 1 : 0;
			// FindIndex returns the first toggle that is on, or -1 when none is on, and Math.Max
			// turns -1 into 0. For example, toggles off, on, off give 1.
			requestParam.textSpeed = Math.Max(0, Array.FindIndex(_textSpeedToggles, toggle => toggle.isOn));

			UserConfigAPI api = new UserConfigAPI();
			api.Request(requestParam, (UserConfigResponse response) =>
			{
				// The local config takes the values returned in the response, not the values that
				// were sent.
				UserConfig config = GlobalData.Instance.UserConfig;
				config.SetBgmVolume(response.bgmVolume);
				config.SetSeVolume(response.seVolume);
				config.SetVoiceVolume(response.voiceVolume);
				config.SetIsNotification(response.isNotification);
				config.SetIsAdvSkip(response.isAdvSkip);
				config.SetIsAdvAuto(response.isAdvAuto);
				config.SetTextSpeed(response.textSpeed);
				BootLoader.SaveConfig(response);
			});
			// The window stays open until the API reports completion, and it closes afterwards
			// whatever the callback did.
			while (!api.IsCompleted)
			{
				yield return null;
			}
			gameObject.SetActive(false);
		}
	}
}
