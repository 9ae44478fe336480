/*
 * Animates an info band that opens from a thin strip to full height, holds, then stretches and
 * fades before deactivating. ShowBandInfoBar resets the state, and Update steps it each frame
 * while shown.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Allavo.View.Common
{
	public class BandInfoBar : MonoBehaviour
	{
		[SerializeField]
		Text _infoText;

		[SerializeField]
		CanvasGroup _group;

		const int AnimationCountMax = 50;

		Vector3 _defaultScale = new Vector3(1f, 0.05f, 1f);

		Vector3 _nowtScale = new Vector3(1f, 0.05f, 1f);

		float _scaleRate;

		float _scaleRateDefault = 1.01f;

		bool _showBandFlg = false;

		int _animationCount = 0;

		void Start()
		{
			if(!_showBandFlg)
			{
				gameObject.SetActive(false);
			}
		}

		void Update()
		{
			if(!_showBandFlg)
			{
				return;
			}


			_animationCount ++;
			if(_nowtScale.y < 1)
			{
				// The rate itself rises 1.35x per frame, so y goes 0.05 to 0.0505, 0.069, 0.127,
				// 0.315, then 1.057 clamped to 1, opening in five frames.
				_nowtScale.y *= _scaleRate;
				_scaleRate *= 1.35f;
				if(_nowtScale.y > 1)
				{
					_nowtScale.y = 1;
				}
				transform.localScale = _nowtScale;
			}
			// After 50 frames, alpha drops 0.2 per frame while the band keeps stretching by 1.05x.
			if(_animationCount >= AnimationCountMax)
			{
				_nowtScale.y *= 1.05f;
				transform.localScale = _nowtScale;
				_group.alpha -= 0.2f;
				_group.alpha = Mathf.Clamp(_group.alpha, 0, 1);
				if(_group.alpha == 0f)
				{
					_showBandFlg = false;
					gameObject.SetActive(false);
				}
			}
		}

		public void ShowBandInfoBar()
		{
			_showBandFlg = true;
			_animationCount = 0;
			_group.alpha = 1;


			// Vector3 is a struct, so this copies the default and later edits leave it untouched.
			_nowtScale = _defaultScale;
			transform.localScale = _nowtScale;
			_scaleRate = _scaleRateDefault;
			gameObject.SetActive(true);
		}

		public void SetInfoText(string text)
		{
			_infoText.text = text;
		}

		public bool IsShowBand()
		{
			return _showBandFlg;
		}
	}
}
