/*
 * Holds one tab's button and exchange tab id, and writes the same tab name to both its on and off
 * labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Allavo.View.Exchange
{
    public class ExchangeTabButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
		[SerializeField] private Text _onTabNameText;
		[SerializeField] private Text _offTabNameText;

        /// <summary>
        /// ボタン
        /// </summary>
        public Button Button
        {
            get { return _button; }
        }

        /// <summary>
        /// 交換情報
        /// </summary>
		public int ExchangeTabId
        {
			get;
            // Set only by Initialize.
            private set;
        }


        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize(int exchangeTabId, string tabName)
        {
            this.ExchangeTabId = exchangeTabId;
			_onTabNameText.text = tabName;
			_offTabNameText.text = tabName;
        }
    }
}
