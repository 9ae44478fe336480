using UnityEngine;
using UnityEngine.UI;
using Amazing.Audio;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;

namespace Allavo.View.Exchange
{
	// 交換した品物と数
	public class ExchangeExecuteResultWindow : MonoBehaviour
	{
		[SerializeField]
		private Text _messageText;

		public void Show( MasterExchange masterExchange, int exchangeNum )
		{
			gameObject.SetActive( true );
			string name = RewardObject.getObjectName( masterExchange.ObjectType, masterExchange.ObjectId );
			// The total is the per-exchange amount times the exchange count. Example: 3 per
			// exchange and 4 exchanges gives ×12.
			_messageText.text = string.Format( "{0}×{1}を交換しました", name, masterExchange.ObjectNum * exchangeNum );
		}

		public void OnClickCloseButton()
		{
			AudioManager.Instance.PlaySE( AudioManager.SE.CANCEL );
			gameObject.SetActive( false );
		}
	}
}
