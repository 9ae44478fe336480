/*
 * Shows a sprite behind a message text and plays a pop-in, settle and fade on it by itself. setup
 * fills the image and text, sizes both from the message's line layout, places the object and
 * starts scaleIn; scaleIn ends by starting fadeOut, which deactivates the object. ChangeText swaps
 * the content and resizes it without moving the object or starting an animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Allavo.View.SoccerLoad
{
	public class SoccerLoadFkdsView : ViewMonoBehaviour
	{
		public int CharaId { get { return _charaId; } }

		[SerializeField] private Image _fkdsImage;
		[SerializeField] private Text _messageText;
		[SerializeField] private SoccerLoadFkdsController _controller;

		private Sprite _fkdsSprite;
		private Vector2 _spriteSize;
		private Vector3 _baseScale;
		private int _charaId;

		private float _margin = 65;
		private int _fontSize = 18;
		private float _scaleRate = 1;

		public void setup(int charaId, string message, Sprite fkdsSprite, Vector3 pos)
		{
			_charaId = charaId;
			
			_messageText.text = message;

			_fkdsSprite = fkdsSprite;
			if( _fkdsImage == null ){
				_fkdsImage = GetComponent< Image >();
			}
			_fkdsImage.sprite = _fkdsSprite;

			_fontSize = _messageText.fontSize;
			_spriteSize = _fkdsSprite.textureRect.size;

			// Colors are reset to opaque because fadeOut leaves both the image and the text at
			// alpha 0.
			_fkdsImage.color = Color.white;
			_messageText.color = Color.black;

			setSize();

			transform.position = pos;

			StartCoroutine(scaleIn());

		}

		public void ChangeText( string message, Sprite fkdsSprite )
		{
			_messageText.text = message;
			
			_fkdsSprite = fkdsSprite;
			if( _fkdsImage == null ){
				_fkdsImage = GetComponent< Image >();
			}
			_fkdsImage.sprite = _fkdsSprite;
			
			_fontSize = _messageText.fontSize;
			_spriteSize = _fkdsSprite.textureRect.size;
			
			_fkdsImage.color = Color.white;
			_messageText.color = Color.black;
			
			setSize();
		}
		
		private void setSize()
		{
			int start = 0;
			int end = -1;
			int row = 0;
			int maxLetterNum = 0;

			do {
				end = _messageText.text.IndexOf("\n", start);
				int letterNum = 0;
				if (end == -1) {
					letterNum = _messageText.text.Length - start;
				}
				else {
					letterNum = end - start;
				}

				if (maxLetterNum < letterNum) {
					maxLetterNum = letterNum;
				}
				start = end + 1;
				row++;

			} while (end != -1);

			if (row == 1) {
				maxLetterNum = _messageText.text.Length;
			}

			// Lines are laid out as columns: the row count drives x and the longest line drives y.
			// For "ab\ncde" with font size 18 and margin 65, rows is 2 and the longest line is 3,
			// giving (101, 119).
			Vector2 size = new Vector2(row * _fontSize + _margin, maxLetterNum * _fontSize + _margin);
			
			var ratioX = size.x / _spriteSize.x;
			var ratioY = size.y / _spriteSize.y;
			
			var baseScale = Vector3.one;
			// The axes are crossed, so the text's x scale divides by the y stretch and its y scale
			// divides by the x stretch.
			baseScale.x /= ratioY;
			baseScale.y /= ratioX;
			
			_messageText.transform.localScale = baseScale;
			
			// The random factor is applied after the text scale is set, so only the root scale
			// varies between appearances.
			var scale = Random.Range(0.7f, 1.25f);
			baseScale *= scale;
			
			_baseScale = baseScale;
			
			// Starts at 1.9 times the base scale for scaleIn to shrink. _scaleRate is a field, so
			// a scaleIn still running continues from 1.9 when ChangeText calls setSize.
			_scaleRate = 1.9f;
			transform.localScale = _baseScale * _scaleRate;

			RectTransform rectTransform = (RectTransform)transform;

			var rectSize = rectTransform.sizeDelta;
			
			var wSize = rectSize.x;
			rectSize.x = rectSize.y * 0.7f * ratioY;
			rectSize.y = wSize * 0.7f * ratioX;

			_messageText.rectTransform.sizeDelta = rectSize;
			
			_controller.EntryScale( transform.localScale );
			
			gameObject.SetActive(true);
		}

		IEnumerator scaleIn()
		{
			for( int i = 0; i < 10; i++ )
			{
				// Ten steps of 0.93 take the rate from 1.9 to about 0.92. A frame is yielded only
				// on even steps, so this spans five frames.
				_scaleRate *= 0.93f;
				transform.localScale = _baseScale * _scaleRate;

				if( (i%2) == 0 ){
					yield return null;
				}

			}
			
			for( int i = 0; i < 3; i++ )
			{
				// Three frames of 1.06 overshoot to about 1.10, then two frames of 0.95 bring the
				// rate to about 0.99 before it is set to exactly 1.
				_scaleRate *= 1.06f;
				transform.localScale = _baseScale * _scaleRate;
				yield return null;
			}
			
			for( int i = 0; i < 2; i++ )
			{
				_scaleRate *= 0.95f;
				transform.localScale = _baseScale * _scaleRate;
				yield return null;
			}
			
			_scaleRate = 1;
			transform.localScale = _baseScale * _scaleRate;

			for( int i = 0; i < 20; i++ )
			{
				yield return null;
			}
			
			StartCoroutine(fadeOut());
		}

		IEnumerator fadeOut()
		{
			float alpha = 1.0f;

			Color fkdsColor = _fkdsImage.color;
			Color textColor = _messageText.color;

			while( alpha > 0 )
			{
				// Alpha drops by 0.085 per frame and is clamped at 0, so the fade takes 12 frames.
				alpha -= 0.085f;
				if( alpha < 0 )
				{
					alpha = 0;
				}

				fkdsColor.a = alpha;
				textColor.a = alpha;

				_fkdsImage.color = fkdsColor;
				_messageText.color = textColor;
				
				yield return null;
			}
			
			gameObject.SetActive(false);
		}
	}
}
