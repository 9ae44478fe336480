using UnityEngine;
using UnityEngine.UI;
using Amazing.Audio;

namespace Allavo.View.Exchange
{
	// EMPを交換ポイントに変換した結果
	public class ExchangeManualConvertResultWindow : MonoBehaviour
	{
		[SerializeField]
		private Text _convertEMPText;

		/// <summary>
		/// Shows only the EMP amount that was converted.
		/// </summary>
		public void Show( int convertEMP )
		{
			gameObject.SetActive( true );
			_convertEMPText.text = convertEMP.ToString();
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE( AudioManager.SE.CANCEL );
			gameObject.SetActive( false );
		}
	}
}
