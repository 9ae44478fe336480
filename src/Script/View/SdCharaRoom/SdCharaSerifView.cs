/*
 * Shows a serif text above a target transform for a time that grows with the text length,
 * following the target each frame until it hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Allavo.View.SdCharaRoom
{
	public class SdCharaSerifView : ViewMonoBehaviour
	{
		private const float BASE_FKDS_HEIGHT = 40f;

		[SerializeField]
		private Transform _fkdsTransform;
		
		[SerializeField]
		private Text _serifText;
		
		[SerializeField]
		private Transform _targetTransform;
		
		private RectTransform _fkdsRectTransform;
		
		private string _nowSerifText = string.Empty;
		
		public void Display( string serif, Transform target)
		{
			// A serif already on screen is not replaced.
			if(gameObject.activeSelf)return ;
			
			this._nowSerifText = serif;
			
			this._targetTransform = target;
			
			this._serifText.text = _nowSerifText;
			
			int serifLine = (_nowSerifText.Split( new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries ) ).Length;
			float posRate = 20f;
			
			// The height grows by 20 for each extra line: three lines give 40 + 2 * 20 = 80.
			float fkdsHeight = BASE_FKDS_HEIGHT + (serifLine - 1) * posRate;
			
			if(_fkdsRectTransform == null)
			{
				_fkdsRectTransform = (RectTransform)_fkdsTransform;
			}
			
			Vector2 serifSize = _fkdsRectTransform.sizeDelta;
			serifSize.y = fkdsHeight;
			_fkdsRectTransform.sizeDelta = serifSize;
			
			SetFkdsPos(_targetTransform.position);
			
			this.gameObject.SetActive(true);
			
			StartCoroutine(Wait());
		}
		
		public void Hide()
		{
			if(gameObject.activeSelf)
			{
				this.gameObject.SetActive(false);
			}
			this._targetTransform = null;
		}
		
		private void SetFkdsPos(Vector3 pos)
		{
			pos.z = transform.position.z;
			
			// Keeps this view's own z and places it 0.3 above the target.
			pos.y += 0.3f;
			
			transform.position = pos;
		}
		
		private IEnumerator Wait()
		{
			// The view stays for ten frames per character, so 12 characters give 120 frames. If
			// Hide clears the target, the loop ends early.
			int waitCnt = _nowSerifText.Length * 10;
			
			for(int i = 0; i < waitCnt; i++)
			{
				if(this._targetTransform == null)break;
							
				SetFkdsPos(_targetTransform.position);
				yield return null;
			}
			
			
			Hide();
		}
	}
}
