using UnityEngine;
using UnityEngine.UI;
using Amazing.Audio;
using Allavo.Scene;

namespace Allavo.View.Exchange
{
	// EMPを交換ポイントに変換する数を選ぶウィンドウ
	public class ExchangeManualConvertWindow : MonoBehaviour
	{
		[SerializeField]
		private Text _empText;
		[SerializeField]
		private Text _exchangePointText;
		[SerializeField]
		private Text _convertEMPText;
		[SerializeField]
		private Text _afterEMPText;
		[SerializeField]
		private Slider _valueSlider;
		[SerializeField]
		private Button _convertButton;

		private ExchangeScene _exchangeScene;
		private int _eventId;
		private int _emp;
		private int _convertEMP;

		public void Show( ExchangeScene exchangeScene, int eventId, int emp, int exchangePoint )
		{
			_exchangeScene = exchangeScene;
			_eventId = eventId;
			_emp = emp;
			_empText.text = emp.ToString();
			_exchangePointText.text = exchangePoint.ToString();
			_valueSlider.minValue = 0;
			// The slider runs from 0 to all of the EMP held.
			_valueSlider.maxValue = emp;
			SetDefaultValue();
			gameObject.SetActive( true );
		}

		// 変換数を0に戻す
		public void SetDefaultValue()
		{
			SetConvertEMP( 0 );
		}

		public void Hide()
		{
			gameObject.SetActive( false );
		}

		private void SetConvertEMP( int convertEMP )
		{
			// Every input passes through here and is clamped to 0..emp. Example: with emp 10,
			// incrementing at 10 stays 10 and leaves 0 after.
			_convertEMP = Mathf.Clamp( convertEMP, 0, _emp );
			// This can raise the slider's change event. Re-entry settles because the value is
			// already whole and in range.
			_valueSlider.value = _convertEMP;
			_convertEMPText.text = _convertEMP.ToString();
			_afterEMPText.text = ( _emp - _convertEMP ).ToString();
			// Converting 0 is disabled.
			_convertButton.interactable = _convertEMP > 0;
		}

		public void OnValueChanged()
		{
			SetConvertEMP( Mathf.RoundToInt( _valueSlider.value ) );
		}

		public void OnClickDecrementButton()
		{
			SetConvertEMP( _convertEMP - 1 );
		}

		public void OnClickIncrementButton()
		{
			SetConvertEMP( _convertEMP + 1 );
		}

		public void OnClickConvertButton()
		{
			AudioManager.Instance.PlaySE( AudioManager.SE.SELECT );
			if( _convertEMP > 0 )
			{
				// Runs on the scene, so the request keeps going if this window is hidden.
				_exchangeScene.StartCoroutine( _exchangeScene.RequestExchangeConvertAPI( _eventId, _convertEMP ) );
			}
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE( AudioManager.SE.CANCEL );
			Hide();
		}
	}
}
