/*
 * Shows a message bubble. setup sets the text and sprite, scales the bubble to the text's line
 * count and longest line, places it on screen, and starts a scale-in animation that chains into a
 * fade-out and then deactivates the object. The static _pos and _scale arrays hold the two most
 * recent positions and scales across all instances, so random placements are nudged away from
 * recent bubbles. ChangeText swaps the text and sprite and recomputes size, without calling setPos
 * or starting the animation.
 */
using UnityEngine;
using System.Collections;
using Amazing;

namespace Allavo.View.Soccer
{
	public class SoccerFkdsView : MonoBehaviour
	{
		[SerializeField]
		private TextMesh _messageText;

		private SpriteRenderer _fkdsSpriteRenderer;

		private Sprite _fkdsSprite;

		private float _margin = 65f;
		private int _fontSize = 18;

		private Vector2 _spriteSize;

		private static Vector3[] _pos = { Vector3.zero, Vector3.zero};
		private static Vector3[] _scale = { Vector3.zero, Vector3.zero};

		private Vector3 _baseScale;
		private float _scaleRate = 1f;
		
		private float POS_RATE = 1.65f;
		private int _charaId;
		public int CharaId { get { return _charaId; } }

		public void setup ( int charaId, string message, Sprite fkdsSprite, int cnt, bool isOrder )
		{
			_charaId = charaId;
			_messageText.text		= message;
			_fkdsSprite				= fkdsSprite;
			if ( _fkdsSpriteRenderer == null) {
				_fkdsSpriteRenderer	= GetComponent<SpriteRenderer>();
			}
			_fkdsSpriteRenderer.sprite		= _fkdsSprite;

			_fontSize				= _messageText.fontSize;
			_spriteSize				= _fkdsSprite.textureRect.size;

			_fkdsSpriteRenderer.color		= Color.white;
			_messageText.color		= Color.black;
			setSize();
			setPos( cnt, isOrder );
			
			StartCoroutine(scaleIn());
		}

		public void ChangeText(string message, Sprite fkdsSprite)
		{
			_messageText.text = message;
			_fkdsSprite = fkdsSprite;
			if (_fkdsSpriteRenderer == null)
			{
				_fkdsSpriteRenderer = GetComponent<SpriteRenderer>();
			}

			_fkdsSpriteRenderer.sprite = _fkdsSprite;

			_fontSize = _messageText.fontSize;
			_spriteSize = _fkdsSprite.textureRect.size;

			_fkdsSpriteRenderer.color = Color.white;
			_messageText.color = Color.black;
			setSize();
		}
		
		private void setPos(int cnt, bool isOrder)
		{
			
			// Ordered placement uses two rows 1.5 apart: cnt 0–5 go in the lower row and 6 and up
			// in the upper row. For example, cnt 2 gives x = -0.75 and cnt 7 gives x = -1.25, both
			// before jitter. A larger cnt gives a smaller z.
			if (isOrder)
			{
				float tPosX = 0f;
				float tPosY = 0f;

				if  ( cnt < 6 )
				{
					tPosX = -3.75f + cnt * 1.5f;
					tPosY = -1.3f;
					tPosY +=  Random.Range( 0f, 0.7f );
				}
				else
				{
					tPosX = -2.75f + ( cnt - 6 ) * 1.5f;
					tPosY = 1.3f;
					tPosY += Random.Range( -0.7f, 0f );
				}

				tPosX += Random.Range( -0.35f, 0.35f );

				Vector3 pos = new Vector3( tPosX, tPosY, -( cnt / 10f ) );

				// Scales the position by the screen size relative to a 1000×600 reference, so a
				// 2000×1200 screen doubles both x and y.
				float screenRateW = (float)Screen.width / (float)1000;
				float screenRateH = (float)Screen.height / (float)600;
				
				pos.x *= screenRateW;
				pos.y *= screenRateH;

				pos *= POS_RATE;

				this.transform.position = pos;
			}
			else
			{

			
				float tPosX = 0f;
				float tPosY = 0f;

				tPosX = Random.Range( -3f, 3f );
				tPosY = Random.Range( -1.35f, 1.35f );

				Vector3 pos = new Vector3( tPosX, tPosY, -( cnt / 10f ) );

				// The overlap check and clamp below work in this once-scaled space, and POS_RATE
				// is applied a second time after the screen scaling.
				pos *= POS_RATE;

				// If the new position lies within 1.75 of either recent bubble, it picks a point
				// on a circle of radius 1.75 around that bubble, within ±15° of the direction
				// toward the new position. The bubble is shifted by that offset times the stored
				// bubble's scale, clamped back into range, and its z is restored.
				for ( int i = 0; i < 2; i++ )
				{
					Vector3 keepPos 	= _pos[i];
					Vector3 keepScale 	= _scale[i];

					float distance	= MathUtility.getDistance2D( pos, keepPos );

					if ( distance < 1.75f )
					{
						float angle		= MathUtility.getFromToAngle( keepPos, pos );
						int		angle1	= (int)angle - 15;
						int		angle2	= (int)angle + 15;
						Vector3 newPos	= MathUtility.getPosOfCircleForThread( keepPos, 1.75f, angle1, angle2 );

						Vector3 adjustPos = newPos - keepPos;
						adjustPos.x *= keepScale.x;
						adjustPos.y *= keepScale.y;

						pos += adjustPos;
						pos.x = Mathf.Clamp( pos.x, -3f, 3f );
						pos.y = Mathf.Clamp( pos.y, -1.35f, 1.35f );
						pos.z = -( cnt / 10f );
					}
				}

				float screenRateW = (float)Screen.width / (float)1000;
				float screenRateH = (float)Screen.height / (float)600;
				
				pos.x *= screenRateW;
				pos.y *= screenRateH;

				pos *= POS_RATE;

				this.transform.position = pos;
				// Shifts the history so that index 0 always holds the newest bubble.
				_pos[1] = _pos[0];
				_pos[0] = pos;
				
			}
		}
		
		private void setSize()
		{
			// Scans for "\n" to count lines (column) and find the longest line. For "ab\ncde" this
			// gives column 2 and length 3, so with font size 18 and margin 65 texSize is (101,
			// 119).
			int lineBreakPos	= 0;
			int i				= -1;
			int column			= 0;
			int length			= 0;
			do
			{
				i = _messageText.text.IndexOf( "\n", lineBreakPos );

				int tLength = 0;

				if  ( i == -1 )
				{
					tLength = _messageText.text.Length - lineBreakPos;
				}
				else
				{
					tLength = i - lineBreakPos;
				}

				if ( length < tLength )
				{
					length = tLength;
				}

				lineBreakPos = i + 1;

				++column;
			}
			while ( i != -1 );

			if ( column == 1 )
			{
				length = _messageText.text.Length;
			}

			Vector2 texSize 	= new Vector2( column * _fontSize + _margin, length * _fontSize + _margin );
			float sizeRateW		= texSize.x / _spriteSize.x;
			float sizeRateH		= texSize.y / _spriteSize.y;

			Vector3 scale 		= Vector3.one;
			scale.x 			*= sizeRateW;
			scale.y 			*= sizeRateH;
			this.transform.localScale	= scale;

			scale 						= Vector3.one;
			// The text gets the inverse ratios, swapped between axes, from those applied to the
			// bubble.
			scale.x 					/= sizeRateH;
			scale.y 					/= sizeRateW;
			_messageText.transform.localScale	= scale;

			// Randomises the size between 0.7 and 1.25, records that as the base scale, and starts
			// at 1.9 times it for scaleIn.
			float scaleRate				= Random.Range( 0.7f, 1.25f );
			this.transform.localScale	*= scaleRate;
			_baseScale					= this.transform.localScale;

			_scaleRate					= 1.9f;
			this.transform.localScale	= _baseScale * _scaleRate;

			// Records the starting scale into the shared history used by setPos's overlap
			// adjustment.
			_scale[1]					= _scale[0];
			_scale[0]					= this.transform.localScale;

			gameObject.SetActive( true );
		}

		private IEnumerator scaleIn()
		{
			// Shrinks by 0.93 ten times, yielding on every other step: 1.9 × 0.93^10 ≈ 0.92. Three
			// frames at 1.06 bring it to about 1.10, and two at 0.95 to about 0.99. It then snaps
			// to 1 and holds for 20 frames before fading.
			for ( int i = 0; i < 10; ++i )
			{
				_scaleRate = _scaleRate * 0.93f;
				transform.localScale = _baseScale * _scaleRate;
				
				if ( i % 2 == 0 )
				{
					yield return null;
				}
			}		
			
			for ( int i = 0; i < 3; ++i )
			{
				_scaleRate = _scaleRate * 1.06f;
				transform.localScale = _baseScale * _scaleRate;
				yield return null;
			}
			
			for ( int i = 0; i < 2; ++i )
			{
				_scaleRate = _scaleRate * 0.95f;
				transform.localScale = _baseScale * _scaleRate;
				yield return null;
			}

			_scaleRate = 1f;
			transform.localScale = _baseScale * _scaleRate;

			for ( int i = 0; i < 20; ++i )
			{
				yield return null;
			}
			
			StartCoroutine(fadeOut());
		}

		private IEnumerator fadeOut()
		{
			float alpha = 1f;

			Color fkdsColor	= _fkdsSpriteRenderer.color;
			Color textColor	= _messageText.color;

			// Alpha drops 0.085 per frame and is clamped to zero on the twelfth frame, after which
			// the object is deactivated.
			while ( alpha > 0f )
			{
				alpha -= 0.085f;

				if ( alpha < 0f )
				{
					alpha = 0f;
				}

				fkdsColor.a	= alpha;
				textColor.a	= alpha;

				_fkdsSpriteRenderer.color		= fkdsColor;
				_messageText.color		= textColor;

				yield return null;
			}

			gameObject.SetActive( false );
		}
	}
}
