/*
 * Shows one exchange entry as a grid cell. SetObject stores the entry and fills the image, name,
 * end time, cost, remaining count, reset text and a point-shortage marker. Clicking the button
 * opens the shared detail view for the stored entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;
using Allavo.View.Common;
using Allavo.View.Gadget;

namespace Allavo.View.Exchange
{
	/// <summary>
	/// 交換アイテム情報の表示.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649")]
	public class ExchangeItemView : ViewMonoBehaviour
	{
		[SerializeField] ExchangeItemDetailView _exchangeItemDetailView;
		[SerializeField] Button _button;
		[SerializeField] CommonObjectView _commonObjectView;
		[SerializeField] Text _itemNameText;
		[SerializeField] Text _exchangeEndTimeText;
		[SerializeField] Text _exchangePointText;
		[SerializeField] Text _exchangeNumText;
		[SerializeField] Text _resetTimeText;
		[SerializeField] Text _exchangePointShortageText;

		MasterExchange _masterExchange;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Clearing first keeps repeated Initialize calls from stacking click handlers.
			_button.onClick.RemoveAllListeners ();
			_button.onClick.AddListener (
				()
				=>
				{
					// Entries that fail CanExchange ignore the click, so the detail view does not
					// open for them.
					if(_masterExchange.CanExchange() == false)
					{
						return;
					}

					_exchangeItemDetailView.Open(_masterExchange);
				}
			);
		}

		/// <summary>
		/// オブジェクト設定
		/// </summary>
		public void SetObject(MasterExchange masterExchange)
		{
			_masterExchange = masterExchange;

			//アイテムの画像情報
			int objectType = masterExchange.ObjectType;
			int objectId = masterExchange.ObjectId;
			int objectNum = masterExchange.ObjectNum;

			_commonObjectView.SetObject(objectType, objectId, objectNum, false);
			_itemNameText.text = RewardObject.getObjectName(objectType, objectId);
			_exchangeEndTimeText.text = masterExchange.GetEndTimeText();
			_exchangePointText.text = masterExchange.ExchangePoint.ToString();

			_exchangeNumText.text = masterExchange.GetRemainExchangeNumText();
		    _resetTimeText.text = masterExchange.GetExchangeResetTypeText();

			var globalData = GlobalData.Instance;
			// The shortage text is shown when the player's points cannot cover one unit.
			bool bHasPoint = globalData.ExchangePoint.HasPoint(masterExchange.ExchangePoint);
			_exchangePointShortageText.gameObject.SetActive(!bHasPoint);
		}

		/// <summary>
		/// 画像更新
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public void UpdateImage(Sprite sprite)
		{
			_commonObjectView.UpdateImage(sprite);
		}
		/// <summary>
		/// 背景更新
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public void UpdateBackImage(Sprite sprite)
		{
			_commonObjectView.UpdateBackImage(sprite);
		}
	}
}
