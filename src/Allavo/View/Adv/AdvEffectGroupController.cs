/*
 * Shows and hides full-screen effect images and plays each one's sound. _effectImages and
 * _effectSeIds are parallel arrays indexed by effectType - 1, so effectType starts at 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.Adv
{
public class AdvEffectGroupController : MonoBehaviour
{
	// 演出ごとの画像と効果音（effectType - 1 番目）
	[SerializeField] private Image[]	_effectImages;
	[SerializeField] private int[]		_effectSeIds;

	public void SetImage(Texture2D image)
	{
		// One sprite covering the whole texture, with its pivot at the centre, is shared by every
		// effect image.
		Sprite sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
		for (int i = 0; i < _effectImages.Length; ++i)
		{
			_effectImages[i].sprite = sprite;
		}
	}

	// 演出を表示（volume は濃さ）、delayTimeSE 秒後に効果音
	public void ScriptEffect(int effectType, float volume, float delayTimeSE)
	{
		Image effectImage = _effectImages[effectType - 1];
		Color color = effectImage.color;
		// volume becomes the image alpha, clamped to 0–1: 1.5 gives 1, and -0.2 gives 0.
		color.a = Mathf.Clamp01(volume);
		effectImage.color = color;
		effectImage.gameObject.SetActive(true);
		StartCoroutine(PlaySECoroutine(_effectSeIds[effectType - 1], delayTimeSE));
	}

	public void ScriptEffectEnd(int effectType)
	{
		_effectImages[effectType - 1].gameObject.SetActive(false);
	}

	private IEnumerator PlaySECoroutine(int seId, float delayTime)
	{
		// With no delay, or while the script is being skipped, the sound plays at once.
		if (delayTime > 0.0f && AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
		{
			yield return new WaitForSeconds(delayTime);
		}
		Singleton<AudioManager>.Instance.PlaySE(seId);
	}
}
}
