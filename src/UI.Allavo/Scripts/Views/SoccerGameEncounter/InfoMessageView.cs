/*
 * Animates Text elements with coroutines that advance one step per frame. A fade-in can add a
 * slide or scale entrance; a hold follows, then a fade-out with a slide exit, after which the
 * text's object is deactivated. FadeInCoroutine starts FadeOutCoroutine itself. The movement
 * coroutines run alongside the fades as separate coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;

public class InfoMessageView : MonoBehaviour
{
	enum MoveType
	{
		None,
		Start,
		Result,
	}

	[SerializeField]
	private Text _messageText;
	[SerializeField]
	private Text _resultText;
	[SerializeField]
	private Text _scoreText;

	public void DisplaySoccerStart()
	{
	}
	public void DisplayHalfTime()
	{
	}
	public void DisplaySoccerResult()
	{
	}

	/// <summary>
	/// Alpha starts at 0 and rises by 0.2 per frame, so full opacity takes five frames. A sound
	/// effect then plays when seNo is not -1, and displayWait frames pass before the fade-out
	/// begins.
	/// </summary>
	private IEnumerator FadeInCoroutine(MoveType moveInType, MoveType moveOutType, Text text, int seNo = -1, int displayWait = 20, int hideTime = 5)
	{
		GameObject obj = text.gameObject;
		Color color = text.color;
		color.a = 0f;
		float alpha = color.a;

		obj.SetActive( true );

	switch (moveInType)
		{
			case MoveType.Start:StartCoroutine( FrameInCoroutine( text ) );break;
			case MoveType.Result:StartCoroutine( ScaleInCoroutine( text ) ); break;
			default:break;
		}

		while (alpha < 1.0f)
		{
			alpha += 0.2f;
			if( 1f < alpha)
			{
				alpha = 1f;
			}

			color.a = alpha;

			text.color = color;

			yield return null;
		}

		if (seNo != -1)
		{
			Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(seNo);
		}

		for ( int i = 0; i < displayWait; ++i)
		{
			yield return null;
		}

		StartCoroutine( FadeOutCoroutine( moveOutType, text, hideTime ) );
	}

	private IEnumerator FadeOutCoroutine(MoveType moveType, Text text, int hideTime = 5)
	{
		GameObject obj = text.gameObject;
		Color color = text.color;
		float alpha = color.a;

		// Alpha falls by 1/hideTime per frame, so the default of 5 takes five frames from full
		// opacity to 0.
		float subAlpha = 1.0f / hideTime;

		switch (moveType)
		{
			case MoveType.Start: StartCoroutine( FrameOutCoroutine( text ) ); break;
			case MoveType.Result: StartCoroutine( FrameOutCoroutine( text ) ); break;
			default: break;
		}

		while (alpha > 0)
		{
			alpha -= subAlpha;

			if( alpha < 0f)
			{
				alpha = 0f ;
			}

			color.a = alpha;

			text.color = color;

			yield return null;
		}

		obj.SetActive( false );
	}

	private IEnumerator FrameInCoroutine( Text text)
	{
		// The text starts at x = -44 and moves right by 20, then 15.2, then 11.55, each step 0.76
		// of the last, until the step is 0.1 or less. That takes 20 frames and ends near x = 39.
		text.transform.localPosition = new Vector3( -44,0,0 );
		Transform objTransform = text.transform;

		Vector3 pos = objTransform.localPosition;

		float addX = 20f;
		float rateX = 0.76f;

		while(0.1f < addX)
		{
			pos.x += addX;
			addX *= rateX;
			objTransform.localPosition = pos;
			yield return null;
		}
	}

	private IEnumerator FrameOutCoroutine( Text text)
	{
		Transform objTransform = text.gameObject.transform;
		Vector3 pos = objTransform.localPosition;

		// Ten steps, starting at 0.4 and each 1.93 times the last, push the text right by about
		// 308 units in total.
		float addX = 0.4f;
		float rateX = 1.93f;

		for ( int i = 0; i < 10; ++i )
		{
			pos.x += addX;
			addX *= rateX;
			objTransform.localPosition = pos;
			yield return null;
		}
	}

	private IEnumerator ScaleInCoroutine(Text text)
	{
		// Scale drops from 2 by 0.3 per frame through 1.7, 1.4 and 1.1 to 0.8. It then grows by
		// 0.1 per frame back to about 1, which gives a small overshoot.
		float scaleValue = 2f;
		text.transform.localScale = new Vector3( scaleValue, scaleValue, scaleValue );

		Transform objTransform = text.transform;
		Vector3 scale = objTransform.localScale;

		float subScale = 0.3f;

		while (1 < scaleValue)
		{
			scaleValue -= subScale;

			scale.x = scaleValue;
			scale.y = scaleValue;
			scale.z = scaleValue;

			objTransform.localScale = scale;
			yield return null;
		}

		while (scaleValue < 1f)
		{
			scaleValue += 0.1f;
			scale.x = scaleValue;
			scale.y = scaleValue;
			scale.z = scaleValue;

			objTransform.localScale = scale;
			yield return null;
		}
	}
}
