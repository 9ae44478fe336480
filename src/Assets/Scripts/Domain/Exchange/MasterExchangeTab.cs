/*
 * Wraps exchange-shop tab master records, each giving a tab ID and a display name, and keeps them
 * in MasterExchangeTabList, which is built from a response array and searched by tab ID. Updates
 * only replace the response inside tabs whose ID already exists and never add tabs. A lookup
 * returns the first tab with that ID, or null.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Exchange;

namespace Allavo.Domain.Exchange {

	/// <summary>
	/// 交換所タブマスタデータ
	/// </summary>
	public class MasterExchangeTab {

		/// <summary> レスポンス </summary>
		private MasterExchangeTabResponse _response;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MasterExchangeTab( MasterExchangeTabResponse response )
		{
			// Both properties read from this response, so UpdateResponse swaps their values
			// together.
			_response = response;
		}

		/// <summary>
		/// 交換所タブID
		/// </summary>
		public int ExchangeTabId {
			get { return _response.exchangeTabId; }
		}

		/// <summary>
		/// 交換所タブ名称
		/// </summary>
		public string TabName {
			get { return _response.tabName; }
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="response">レスポンス</param>
		public void UpdateResponse( MasterExchangeTabResponse response )
		{
			_response = response;
		}
	}

	/// <summary>
	/// 交換所タブマスタデータリスト
	/// </summary>
	public class MasterExchangeTabList {

		/// <summary> 交換所タブマスタリスト </summary>
		private List<MasterExchangeTab> _masterExchangeTabs = new List<MasterExchangeTab>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MasterExchangeTabList( MasterExchangeTabResponse[] responses )
		{
			// A null array leaves the list empty instead of throwing.
			if( responses == null ){
				return;
			}
			for( int i = 0; i < responses.Length; i++ ){
				var masterCharaTab = new MasterExchangeTab( responses[ i ] );
				_masterExchangeTabs.Add( masterCharaTab );
			}
		}

		/// <summary>
		/// レスポンスを更新する
		/// </summary>
		/// <param name="responses">レスポンス</param>
		public void UpdateMasterExchangeList( MasterExchangeTabResponse[] responses )
		{
			if( responses == null ){
				return;
			}
			// Responses whose exchangeTabId matches no existing tab are ignored, and every
			// matching tab receives the response.
			for( int i = 0; i < responses.Length; i++ ){
				var response = responses[ i ];
				for( int j = 0; j < _masterExchangeTabs.Count; j++ ){
					if( _masterExchangeTabs[ j ].ExchangeTabId == response.exchangeTabId ){
						_masterExchangeTabs[ j ].UpdateResponse( response );
					}
				}
			}
		}

		/// <summary>
		/// 交換所タブIDでマスタ交換所タブを取得する
		/// </summary>
		/// <param name="exchangeTabId">交換所タブID</param>
		/// <returns>マスタ交換所タブ</returns>
		public MasterExchangeTab GetMasterExchangeTab( int exchangeTabId )
		{
			// Searches in construction order and returns the first match. It returns null when
			// nothing matches, so callers must check the result before reading TabName.
			for( int i = 0; i < _masterExchangeTabs.Count; i++ ){
				if( _masterExchangeTabs[ i ].ExchangeTabId == exchangeTabId ){
					return _masterExchangeTabs[ i ];
				}
			}
			return null;
		}
	}
}
