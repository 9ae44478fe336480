/*
 * Applies script commands to the ADV background: ScriptDisplayBg swaps the sprite, the sepia calls
 * toggle a SepiaTone effect, and ScriptShakeScreen runs a shake coroutine. The shake offsets this
 * transform from the position captured in Start. ScriptShakeEndScreen only sets flags, which the
 * running shake reads on its next frame to stop or to restart its countdown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Allavo.View.Adv
{
public class AdvBgGroupController : MonoBehaviour
{
	[SerializeField] private Image		_bgImage;
	[SerializeField] private SepiaTone	_sepiaTone;

	/// <summary>
	/// Rest position from Start. Each shake frame adds its offset to it, and the end of a shake
	/// restores it.
	/// </summary>
	private Vector2		_localPosition = new Vector2(0.0f, 0.0f);
	private Vector2		_addShakePosition = new Vector2(0.0f, 0.0f);

	/// <summary>
	/// The running shake, so a new one can stop it first. It is cleared when the shake ends, after
	/// which ScriptShakeEndScreen does nothing.
	/// </summary>
	private IEnumerator _shakeCoroutine = null;
	private bool		isShakeEndScript = false;
	private int			shakeEndTime = 0;

	private void Start()
	{
		_localPosition = this.transform.localPosition;
	}

	public void ScriptDisplayBg(Sprite image)
	{
		_bgImage.sprite = image;
	}

	public void ScriptShakeScreen(float shakePowerX, float shakePowerY, int frameTime)
	{
		// The new shake sets the position from _localPosition every frame, so the stopped shake's
		// offset is overwritten.
		if (_shakeCoroutine != null)
		{
			this.StopCoroutine(_shakeCoroutine);
		}
		_shakeCoroutine = ShakeCoroutine(shakePowerX, shakePowerY, frameTime);
		StartCoroutine(_shakeCoroutine);
	}

	public void ScriptShakeEndScreen(int frameTime)
	{
		if(_shakeCoroutine == null)
		{
			return;
		}
		isShakeEndScript = true;
		// A positive frameTime restarts the countdown for a fade-out; zero or less ends the shake
		// on the next frame.
		shakeEndTime = frameTime;
	}

	public void ScriptSepia()
	{
		_sepiaTone.enabled = true;
	}

	public void ScriptSepiaEnd()
	{
		_sepiaTone.enabled = false;
	}

	private IEnumerator ShakeCoroutine(float shakePowerX, float shakePowerY, int frameTime)
	{
		int			timeCnt = frameTime; 
		Vector2		addPos = new Vector2(0.0f, 0.0f);
		_addShakePosition = addPos;

		//thisのローカル座標と_localPositionから
		bool		isEnd = false;
		int			loopCnt = 0;
		float		rate = 1.0f;
		while (isEnd == false)
		{
			if (isShakeEndScript == true)
			{
				if(0 < shakeEndTime)
				{
					frameTime = shakeEndTime;
					timeCnt = frameTime;
				}
				else
				{
					isEnd = true;
				}
				isShakeEndScript = false;
			}

			// On even steps, rate = remaining/total × 1.5, capped at 1. With frameTime 30 it stays
			// 1 until 20 frames remain, then drops to 0.05 at 1 frame left.
			if ((loopCnt % 2) == 0)
			{
				if (0 < frameTime)
				{
					rate = ((float)timeCnt / (float)frameTime) * 1.5f;
					if (rate > 1.0f)
					{
						rate = 1.0f;
					}
				}
			}

			// A 13-step cycle of offsets scaled by power and rate; each step lasts two frames
			// except step 12.
			if (loopCnt == 0 || loopCnt == 1)
			{
				addPos.x = (shakePowerX * 1.0f) * rate;
				addPos.y = (shakePowerY * 1.0f) * rate;
			}
			else if (loopCnt == 2 || loopCnt == 3)
			{
				addPos.x = -(shakePowerX * 2.0f) * rate;
				addPos.y = -(shakePowerY * 2.0f) * rate;
			}
			else if (loopCnt == 4 || loopCnt == 5)
			{
				addPos.x = (shakePowerX * 2.0f) * rate;
				addPos.y = (shakePowerY * 1.0f) * rate;
			}
			else if (loopCnt == 6 || loopCnt == 7)
			{
				addPos.x = -(shakePowerX * 1.5f) * rate;
				addPos.y = (shakePowerY * 0.5f) * rate;
			}
			else if (loopCnt == 8 || loopCnt == 9)
			{
				addPos.x = (shakePowerX * 1.5f) * rate;
				addPos.y = -(shakePowerY * 1.5f) * rate;
			}
			else if (loopCnt == 10 || loopCnt == 11)
			{
				addPos.x = -(shakePowerX * 1.5f) * rate;
				addPos.y = (shakePowerY * 1.5f) * rate;
			}
			else if (loopCnt == 12)
			{
				addPos.x = (shakePowerX * 1.0f) * rate;
				addPos.y = -(shakePowerY * 1.0f) * rate;
			}
			loopCnt++;
			if (loopCnt > 12)
			{
				loopCnt = 0;
			}
			_addShakePosition = addPos;
			this.transform.localPosition = _localPosition + _addShakePosition;

			//frameTimeだけ-1した座標分をloopCnt周期で代入
			if (0 < timeCnt)
			{
				timeCnt--;
				if (timeCnt == 0)
				{
					break; //ループ終了
				}
			}

			yield return null;
		}
		this.transform.localPosition = _localPosition;
		isShakeEndScript = false;
		_shakeCoroutine = null;
	}
}
}
