/*
 * Animates a character blink by swapping a face group and a blink group. ScriptBlink places the
 * blink image at the face position and restarts a single per-frame coroutine. CancelBlink stops it
 * and shows the face again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvCharaBlinkFaceView : ViewMonoBehaviour
{
	[SerializeField] private CanvasGroup	_blinkGroup;
	[SerializeField] private CanvasGroup	_faceGroup;
	[SerializeField] private Image			_blinkImage;
	
	private IEnumerator						_blinkCoroutine;
	
	public void ScriptBlink(Sprite faceImage, Sprite blinkImage, int interval, Vector2 facePos)
	{
		_blinkImage.sprite = blinkImage;
		_blinkImage.SetNativeSize();
		_blinkImage.transform.localPosition = facePos;

		CancelBlink();
		_blinkCoroutine = BlinkCoroutin(faceImage, blinkImage, interval);
		StartCoroutine(_blinkCoroutine);
	}

	public void CancelBlink()
	{
		if (_blinkCoroutine != null)
		{
			this.StopCoroutine(_blinkCoroutine);
		}
		_blinkCoroutine = null;
		_blinkGroup.alpha = 0.0f;
		_faceGroup.alpha = 1.0f;
	}

	private IEnumerator BlinkCoroutin(Sprite faceImage, Sprite blinkImage, int interval)
	{
		const int BLINK_CHANGE_WAIT	= 4;
		const int BLINK_WAIT		= 13;

		// Random.Range with ints excludes the max, so interval 100 waits 85 to 119 frames.
		int intervalTime =  UnityEngine.Random.Range(interval - 15, interval + 20);
		int intervalCnt = 0;

		int blinkChangeTime = 0;
		int blinkTime = 0;
		while (true)
		{
			// After the wait, the groups swap at change step 0 and the face sprite is set at step
			// 3. blinkTime then counts up: the blink sprite is restored at 17, and at 20 the face
			// group returns and the counters reset.
			if(blinkChangeTime >= BLINK_CHANGE_WAIT)
			{
				blinkTime++;
				if(blinkTime > BLINK_WAIT)
				{
					if (blinkTime == BLINK_WAIT + BLINK_CHANGE_WAIT)
					{
						_blinkImage.sprite = blinkImage;
					}
					if(blinkTime >= BLINK_WAIT + BLINK_CHANGE_WAIT + (BLINK_CHANGE_WAIT - 1))
					{
						_blinkGroup.alpha = 0.0f;
						_faceGroup.alpha = 1.0f;

						intervalTime = UnityEngine.Random.Range(interval - 15, interval + 20);
						intervalCnt = 0;

						blinkChangeTime = 0;
						blinkTime = 0;
					}
				}
			}
			else if(intervalCnt > intervalTime)
			{
				if (blinkChangeTime == 0)
				{
					_blinkGroup.alpha = 1.0f;
					_faceGroup.alpha = 0.0f;
				}
				else if (blinkChangeTime == BLINK_CHANGE_WAIT - 1)
				{
					_blinkImage.sprite = faceImage;
				}
				blinkChangeTime++;
			}
			else
			{
				intervalCnt++;
			}

			yield return null;
			// Leaves the loop when CancelBlink cleared the handle.
			if (_blinkCoroutine == null)
			{
				break;
			}
		}
	}
}
}
