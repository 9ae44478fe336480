/*
 * Fades a single full-screen image toward or away from a colour over a number of frames. All three
 * script entry points go through StartFade, which stops any fade still running, so only the latest
 * fade drives the image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvFadeFlashGroupController : MonoBehaviour
{
	[SerializeField] private Image	_screenImage;

	private IEnumerator _fadeCoroutine;

	// 指定色へ frameTime かけて覆う
	public void ScriptFadeInScreen(float colorR, float colorG, float colorB, float colorA, int frameTime)
	{
		Color color = _screenImage.color;
		color.a = 0.0f;
		_screenImage.color = color;
		StartFade(new Color(colorR, colorG, colorB, 0.0f), new Color(colorR, colorG, colorB, colorA), frameTime);
	}

	// 今の色から frameTime かけて透明へ
	public void ScriptFadeOutScreen(int frameTime)
	{
		Color color = _screenImage.color;
		StartFade(color, new Color(color.r, color.g, color.b, 0.0f), frameTime);
	}

	// 指定色で光らせて frameTime かけて消す
	public void ScriptFlashScreen(float colorR, float colorG, float colorB, float colorA, int frameTime)
	{
		StartFade(new Color(colorR, colorG, colorB, colorA), new Color(colorR, colorG, colorB, 0.0f), frameTime);
	}

	private void StartFade(Color from, Color to, int frameTime)
	{
		if (_fadeCoroutine != null)
		{
			StopCoroutine(_fadeCoroutine);
		}
		_fadeCoroutine = FadeCoroutine(from, to, frameTime);
		StartCoroutine(_fadeCoroutine);
	}

	private IEnumerator FadeCoroutine(Color from, Color to, int frameTime)
	{
		_screenImage.gameObject.SetActive(true);
		// With a frameTime of 4, the colour steps at t = 0.25, 0.5, 0.75 and 1; with 0 or less,
		// the loop is skipped and the target is set directly.
		for (int i = 1; i <= frameTime; ++i)
		{
			_screenImage.color = Color.Lerp(from, to, (float)i / frameTime);

			// SKIP処理
			if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
			{
				// This yield is skipped while skip mode is on, so the whole loop then runs within
				// one frame.
				yield return null;
			}
		}
		_screenImage.color = to;
		// A fully transparent target hides the image so it no longer covers the screen.
		_screenImage.gameObject.SetActive(to.a > 0.0f);
		_fadeCoroutine = null;
	}
}
}
