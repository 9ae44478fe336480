/*
 * Pops a stat gain above a character. Each public setter picks one of six texts and a label, then
 * calls SetPracticeResult. That method moves the whole view to the target and starts the bounce
 * coroutine for that text. Each text runs its own coroutine, so several stats can animate at once.
 */
using System.Collections;
using Amazing;
using Amazing.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
	/// <summary>
	/// 練習結果でキャラの頭上に上昇値を跳ねさせる演出.
	/// </summary>
	public class PlacticeResultParamView : MonoBehaviour
	{
		[SerializeField]
		private Text _resultParamAllavoText = null;

		[SerializeField]
		private Text _resultParamExpText = null;

		[SerializeField]
		private Text _resultParamShootText = null;

		[SerializeField]
		private Text _resultParamDribbleText = null;

		[SerializeField]
		private Text _resultParamPassText = null;

		[SerializeField]
		private Text _resultParamDefenseText = null;

		public void SetPracticeResultAllavo(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamAllavoText, "キズナ値", addValue, targetTransform);
		}

		public void SetPracticeResultExp(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamExpText, "経験値", addValue, targetTransform);
		}

		public void SetPracticeResultShoot(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamShootText, "シュート", addValue, targetTransform);
		}

		public void SetPracticeResultDribble(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamDribbleText, "ドリブル", addValue, targetTransform);
		}

		public void SetPracticeResultPass(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamPassText, "パス", addValue, targetTransform);
		}

		public void SetPracticeResultDefense(int addValue, Transform targetTransform)
		{
			SetPracticeResult(_resultParamDefenseText, "ディフェンス", addValue, targetTransform);
		}

		private void SetPracticeResult(Text paramText, string paramName, int addValue, Transform targetTransform)
		{
			transform.position = targetTransform.position;

			// Shows a smaller label line with the gain beneath it, for example +5 under the stat
			// name.
			paramText.text = "<size=22>" + paramName + "\n</size>" + "+" + addValue;
			StartCoroutine(ParamUpMove(paramText));
		}

		private IEnumerator ParamUpMove(Text paramText)
		{
			// パラメータ増加時の効果音
			Singleton<AudioManager>.Instance.PlaySE((int)SdCriAwb.SeId.SdJumpLv);

			Transform textTransform = paramText.transform;
			// The start point is jittered by up to 15 either way, so x lies between -15 and 15 and
			// y between 15 and 45.
			Vector2 pos = new Vector2(UnityEngine.Random.Range(-15.0f, 15.0f), 30 + UnityEngine.Random.Range(-15.0f, 15.0f));
			textTransform.localPosition = pos;

			Color color = paramText.color;
			color.a = 1;
			paramText.color = color;
			paramText.gameObject.SetActive(true);

			// Over 20 frames the step starts at 12.3 and drops by 1.15 each frame. The text climbs
			// about 72 by the eleventh frame, then sinks back to end about 27.5 above its start.
			float upSpeedY = 12.3f;
			const float subSpeed = 1.15f;
			for (int i = 0; i < 20; ++i)
			{
				pos.y += upSpeedY;
				upSpeedY -= subSpeed;
				textTransform.localPosition = pos;

				// 後半は消えていく
				if (i >= 15)
				{
					color.a = Mathf.Max(color.a - 1.0f / 5.0f, 0.0f);
					paramText.color = color;
				}
				yield return null;
			}

			color.a = 0;
			paramText.color = color;
			paramText.gameObject.SetActive(false);
		}
	}
}
