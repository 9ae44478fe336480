/*
 * Shows before-and-after event and exchange point totals with signed differences; closing plays
 * the cancel sound and hides the window.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Audio;
using Allavo.Scene;

namespace Allavo.View.Exchange
{
	public class ExchangeAutoConvertWindow : MonoBehaviour
	{
		[SerializeField]
		private Text _empText;
		[SerializeField]
		private Text _empDiffText;
		[SerializeField]
		private Text _exchangePointText;
		[SerializeField]
		private Text _exchangePointDiffText;
		[SerializeField]
		private Text _convertPointText;

		public void Show( int beforeEMP, int afterEMP, int beforeExchangePoint, int afterExchangePoint )
		{
			gameObject.SetActive( true );

			int empDiff = afterEMP - beforeEMP;
			_empText.text = afterEMP.ToString();
			// +#;-#; gives +30 for 30, -30 for -30, and an empty string for zero, since the third
			// section is empty.
			_empDiffText.text = empDiff.ToString("+#;-#;");

			int epDiff = afterExchangePoint - beforeExchangePoint;
			_exchangePointText.text = afterExchangePoint.ToString();
			_exchangePointDiffText.text = epDiff.ToString("+#;-#;");

			// Plain ToString here, so a positive conversion amount shows without a plus sign.
			_convertPointText.text = epDiff.ToString();
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE( (int)AudioManager.SE.CANCEL );
			gameObject.SetActive( false );
		}
	}
}
