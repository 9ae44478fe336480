/*
 * Shows emotion icons at positions given by the script and pulses their scale. Each emotion type's
 * running animation is tracked in _emotionCoroutines so it can be stopped by type, and starting a
 * type stops its previous run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
public class AdvEmotionView : ViewMonoBehaviour
{
	// 感情アイコン（emotionType - 1 番目）
	[SerializeField] private Image[]	_emotionImages;

	private const int LOOP_FRAME = 30;

	private Dictionary<int, IEnumerator> _emotionCoroutines = new Dictionary<int, IEnumerator>();

	// 感情アイコンを横に並べた画像を切り分ける
	public void setImage(Texture2D image)
	{
		float size = image.height;
		for (int i = 0; i < _emotionImages.Length; ++i)
		{
			// Icons are squares as tall as the strip: with a height of 64, icon 2 is cut from x
			// 128, so the strip must be at least count × height wide.
			_emotionImages[i].sprite = Sprite.Create(image, new Rect(size * i, 0, size, size), new Vector2(0.5f, 0.5f));
		}
	}

	// loopNum 回揺らして消す（0なら止めるまで）
	public void scriptPlayEmotion(float posX, float posY, int emotionType, int loopNum)
	{
		scriptStopEmotion(emotionType);
		Image emotionImage = _emotionImages[emotionType - 1];
		emotionImage.transform.localPosition = new Vector3(posX, posY);
		emotionImage.gameObject.SetActive(true);
		IEnumerator coroutine = EmotionCoroutine(emotionType, emotionImage, loopNum);
		_emotionCoroutines[emotionType] = coroutine;
		StartCoroutine(coroutine);
	}

	public void scriptStopEmotion(int emotionType)
	{
		IEnumerator coroutine;
		if (_emotionCoroutines.TryGetValue(emotionType, out coroutine))
		{
			StopCoroutine(coroutine);
			_emotionCoroutines.Remove(emotionType);
		}
		_emotionImages[emotionType - 1].gameObject.SetActive(false);
	}

	public void StopAll()
	{
		StopAllCoroutines();
		_emotionCoroutines.Clear();
		for (int i = 0; i < _emotionImages.Length; ++i)
		{
			_emotionImages[i].gameObject.SetActive(false);
		}
	}

	private IEnumerator EmotionCoroutine(int emotionType, Image emotionImage, int loopNum)
	{
		// A loopNum of 0 keeps the condition true until the animation is stopped; a negative
		// loopNum runs no passes and hides the icon at once.
		for (int loop = 0; loopNum == 0 || loop < loopNum; ++loop)
		{
			for (int i = 0; i < LOOP_FRAME; ++i)
			{
				// Scale rises from 1.0 to 1.2 at frame 15 and falls back toward 1.0 by frame 29,
				// giving one pulse per 30-frame pass.
				float scale = 1.0f + 0.2f * Mathf.Sin(Mathf.PI * i / LOOP_FRAME);
				emotionImage.transform.localScale = new Vector3(scale, scale, 1.0f);
				yield return null;
			}
		}
		emotionImage.gameObject.SetActive(false);
		// A run that ends on its own removes its own entry, so a later stop finds nothing to stop.
		_emotionCoroutines.Remove(emotionType);
	}
}
}
