/*
 * Wraps a UserConfigResponse so the audio volumes, notification, text speed and adventure
 * skip/auto settings read from and write to that stored response. No value is range-checked.
 */
using UnityEngine;
using Amazing;
using Allavo.Infrastructure.WebAPI.User;

namespace Allavo.Domain.Core
{
	public class UserConfig
	{
		public enum TtextSpeedEnum:int {
			SROW = 0,
			NORMAL = 1,
			FAST = 2,
		};

		private UserConfigResponse _userConfig;
		
		public UserConfig(UserConfigResponse userConfig){
			_userConfig = userConfig;
		}
		
		public float bgmVolume {
			get {
				return _userConfig.bgmVolume;
			}
		}
				
		public float seVolume {
			get {
				return _userConfig.seVolume;
			}
		}
		
		public float voiceVolume {
			get {
				return _userConfig.voiceVolume;
			}
		}
		
		public int isNotification {
			get {
				return _userConfig.isNotification;
			}
		}
		
		/// <summary>
		/// Held as a plain int; it is meant to match TtextSpeedEnum, 0 to 2, but is not checked
		/// against it.
		/// </summary>
		public int textSpeed {
			get {
				return _userConfig.textSpeed;
			}
		}
		
		public int isAdvSkip {
			get {
				return _userConfig.isAdvSkip;
			}
		}
		
		public int isAdvAuto {
			get {
				return _userConfig.isAdvAuto;
			}
		}
		
		public void SetBgmVolume(float value) {
			_userConfig.bgmVolume = value;
		}
		
		public void SetSeVolume(float value) {
			_userConfig.seVolume = value;
		}
		
		public void SetVoiceVolume(float value) {
			_userConfig.voiceVolume = value;
		}
		
		public void SetIsNotification(int value) {
			_userConfig.isNotification = value;
		}
		
		public void SetTextSpeed(int value) {
			_userConfig.textSpeed = value;
		}
		
		public void SetIsAdvSkip(int value) {
			_userConfig.isAdvSkip = value;
		}
		
		public void SetIsAdvAuto(int value) {
			_userConfig.isAdvAuto = value;
		}
	}
}
