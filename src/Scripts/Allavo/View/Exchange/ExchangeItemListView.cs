/*
 * Builds the tabbed grid of exchange entries and shows it. Initialize copies each tab's entries
 * from the global master exchange list into _exchangeTabList, then sizes and configures the
 * ScrollManager and shows the first tab. SetExchangeTab swaps the visible entries and saves and
 * restores a scroll rate for each tab. It also records each added entry in _objectIndex, so
 * ObjectSpriteCallback can find the cells to refresh when an image finishes loading.
 * RecreateExchangeTabList rebuilds a tab's cached list without redrawing it; SetExchangeTab does
 * the redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Exchange;
using Allavo.Domain.Gadget;
using Allavo.View.Common;
using Allavo.View.Gadget;

namespace Allavo.View.Exchange
{
	/// <summary>
	/// アイテム一覧.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649")]
	public class ExchangeItemListView : ViewMonoBehaviour
	{
		/// <summary>
		/// アイテム一覧の表示用スクロールマネージャー
		/// </summary>
		[SerializeField]
		ScrollManager _scrollManager; 

		/// <summary>
		/// 交換できるものがない時に表示するオブジェクト
		/// </summary>
		[SerializeField]
		GameObject _noneObject;

		/// <summary>
		/// 交換できるものがない時のメッセージ
		/// </summary>
		[SerializeField]
		Text _noneObjectText;

		/// <summary>
		/// Stays -1 until the first tab is selected, so the first SetExchangeTab stores the
		/// starting scroll rate under this key.
		/// </summary>
		int _selectExchangeTabId = -1;
		ObjectSprite _objectSprite;
		/// <summary>
		/// These hold the cached entries by tab id, the scroll rate by tab id, and the entry by
		/// scroll object index for the current tab.
		/// </summary>
		Dictionary<int, List<MasterExchange>> _exchangeTabList = new Dictionary<int, List<MasterExchange>>();
		Dictionary<int, float> _scrollPosition = new Dictionary<int, float>();
		Dictionary<int, MasterExchange> _objectIndex = new Dictionary<int, MasterExchange>();

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(List<int> exchangeTabIdList)
		{
			_objectSprite = Singleton<ObjectSprite>.CreateInstance ();
			_objectSprite.Initialize (this);

			for(int i=0; i<exchangeTabIdList.Count; ++i)
			{
				CreateExchangeTabList(exchangeTabIdList[i]);
			}

			//最低限１列は入るか
			float pane_height = this.rectTransform.rect.height;
			// Counts the rows that fit in the pane height after outer spacing, each row being its
			// base height plus top and bottom margins. For example, a height of 600 with 10+10
			// spacing and rows of 100+5+5 gives floor(580/110) = 5.
			int maxRows = Mathf.FloorToInt((pane_height - (_scrollManager.SpacingLeftTop + _scrollManager.SpacingRightBottom)) / (_scrollManager.BaseSizeVector.y + _scrollManager.Top + _scrollManager.Bottom));
			_scrollManager.SetMaxRows(maxRows);


			// The first argument is five times that row count; the init callback runs
			// ExchangeItemView.Initialize on each created object.
			_scrollManager.Initialize(maxRows*5, 1,
				(GameObject obj) =>
				{
					var view = obj.GetComponent<ExchangeItemView>();
					view.Initialize();
				},
				null
			);

			_scrollManager.SetUpdateCallback(
				(GameObject obj, object objParam) => 
				{
					// The update callback receives the MasterExchange passed to AddObject, fills
					// the cell, and shows whatever the loader returns now; ObjectSpriteCallback
					// updates the image later.
					var exchange = (MasterExchange)objParam;
					var view = obj.GetComponent<ExchangeItemView>();
					view.SetObject(exchange);
					view.UpdateImage(_objectSprite.LoadAsset(exchange.ObjectType, exchange.ObjectId, ObjectSpriteCallback, ImageSize.Format.S));
				}
			);

			_scrollManager.StartScroll();


			// The tab id list must be non-empty; its first id is shown.
			SetExchangeTab(exchangeTabIdList[0]);
		}

		/// <summary>
		/// リストを生成
		/// </summary>
		/// <param name="tabId"></param>
		void CreateExchangeTabList(int tabId)
		{
			// Replaces any existing list for the tab with a fresh copy of the current master
			// entries.
			if(_exchangeTabList.ContainsKey(tabId))
			{
				_exchangeTabList.Remove(tabId);
			}

			_exchangeTabList.Add(tabId, new List<MasterExchange>());

			var exchangeList = GlobalData.Instance.MasterExchangeList;

			//タブの交換リストの取得
			List<MasterExchange> tabList = exchangeList.GetMasterExchangesByTabId(tabId);

			for(int i=0; i<tabList.Count; ++i)
			{
				_exchangeTabList[tabId].Add(tabList[i]);
			}

		}

		public void RecreateExchangeTabList(int tabId)
		{
			CreateExchangeTabList(tabId);
		}


		/// <summary>
		/// 交換タブ切り替え.
		/// </summary>
		/// <param name="exchangeTabId">Exchange tab identifier.</param>
		public void SetExchangeTab(int exchangeTabId)
		{
			//表示物を一度クリア
			_scrollManager.ClearObject ();
			// Cleared together with the scroll objects, so its keys refer only to cells of the
			// current tab.
			_objectIndex.Clear();

			//移動前のスクロール位置を保存しておく
			_scrollPosition[_selectExchangeTabId] = _scrollManager.GetScrollRate ();

			//過去情報から移動先のスクロール位置を検索して復元
			if(_scrollPosition.ContainsKey(exchangeTabId))
			{
				_scrollManager.SetScrollPos(_scrollPosition[exchangeTabId]);
			}
			else
			{
				_scrollManager.SetScrollPos(0);
			}

			_selectExchangeTabId = exchangeTabId;

			// The tab must already have been built by CreateExchangeTabList, because the
			// dictionary indexer throws for a missing key.
			var tabList = _exchangeTabList[_selectExchangeTabId];
			for(int i=0; i<tabList.Count; ++i)
			{
				AddObject (i, tabList[i]);
			}

			// Refreshes every cell after all the entries have been added.
			_scrollManager.CallUpdateCallbackAllReverse();

			// The empty message shows only when the tab has no entries.
			_noneObject.SetActive(_exchangeTabList[_selectExchangeTabId].Count <= 0);
			_noneObjectText.text = "交換できるものがありません";

		}

		/// <summary>
		/// 交換アイテム追加.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="masterExchange">Master exchange.</param>
		void AddObject(int index, MasterExchange masterExchange)
		{
			// Keyed by the manager's ObjectNum read before the add, which is the index later
			// passed to GetObjectFromObjectIndex.
			_objectIndex[_scrollManager.ObjectNum] = masterExchange;

			//追加
			_scrollManager.AddObject(masterExchange, false);
		}

		void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
		{
			// Scans every recorded entry, so every cell showing the same object gets the sprite;
			// cells with no live view are skipped.
			foreach(int key in _objectIndex.Keys)
			{
				if(_objectIndex[key].ObjectType == objectType && _objectIndex[key].ObjectId == objectId)
				{
					var view = _scrollManager.GetObjectFromObjectIndex<ExchangeItemView>(key, null);
					if(view != null)
					{
						view.UpdateImage(_objectSprite.GetSprite(objectType, objectId, format));
					}
				}
			}
		}
	}
}
