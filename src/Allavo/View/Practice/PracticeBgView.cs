/*
 * Holds the clubroom and ground backgrounds and fades a black overlay over BLACKOUT_FRAME frames.
 * Callers run BlackoutBg and BlackoutResetBg as coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習所の背景（部室とグラウンド）と暗転.
	/// </summary>
	public class PracticeBgView : MonoBehaviour {
		/// <summary>暗転にかけるフレーム数.</summary>
		private const int BLACKOUT_FRAME = 10;

		[SerializeField] private Image _clubroomBgImage;
		[SerializeField] private Image _groundBgImage;
		/// <summary>暗転用の黒い板.</summary>
		[SerializeField] private Image _blackoutImage;

		public void SetClubroomBgImage(Sprite sprite)
		{
			this._clubroomBgImage.sprite = sprite;
		}

		public void SetGroundBgImage(Sprite sprite)
		{
			this._groundBgImage.sprite = sprite;
		}

		/// <summary>暗転.</summary>
		public IEnumerator BlackoutBg()
		{
			return this.FadeBlackout(0f, 1f);
		}

		/// <summary>暗転から戻す.</summary>
		public IEnumerator BlackoutResetBg()
		{
			return this.FadeBlackout(1f, 0f);
		}

		private IEnumerator FadeBlackout(float from, float to)
		{
			this._blackoutImage.gameObject.SetActive(true);
			Color color = this._blackoutImage.color;
			for (int i = 1; i <= BLACKOUT_FRAME; i++) {
				// The step starts at i = 1, so the first frame already changes; fading to black
				// gives alpha 0.1, 0.2, up to 1.0 over ten frames.
				color.a = Mathf.Lerp(from, to, (float)i / BLACKOUT_FRAME);
				this._blackoutImage.color = color;
				yield return null;
			}
			// The overlay stays active after fading to black and is deactivated after fading back
			// to clear.
			this._blackoutImage.gameObject.SetActive(to > 0f);
		}
	}
}
