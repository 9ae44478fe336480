/*
 * Builds the partner selection list and sends the chosen id back to the club member scene.
 * Initialize runs its body only once. It hides the list through the canvas group, then clones the
 * first serialized item once for the "set to none" entry and once per character, appending each
 * clone. Display activates the window, refreshes every entry after index 0 against the target, and
 * makes the group visible and clickable. Choosing a row or pressing back updates the scene's
 * partner name text and deactivates the window.
 */
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;

namespace Allavo.View.ClubMember
{
	/// <summary>
	/// パートナー一覧クラス
	/// </summary>
	public class PartnerSelectWindow : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _group;

		/// <summary>
		/// パートナーアイテムクラスのリスト
		/// </summary>
		[SerializeField]
		private List<PartnerSelectItem> _layoutViewList;

		/// <summary>
		/// クラブメンバーシーンクラス
		/// </summary>
		private ClubMemberScene _clubMemberScene;

		private int _activeViewNum;

		/// <summary>
		/// トレーニングリストを表示するかどうかのフラグを返す
		/// </summary>
		/// <returns> <c>true</c>, if can show item list, <c>false</c> otherwise.</returns>
		public bool IsCanShowItemList
		{
			get { return _activeViewNum > 0; }
		}

		private bool _isSetEnd;

		/// <summary>
		/// パートナーリストビューを初期化
		/// </summary>
		/// <param name="clubMemberScene">クラブメンバーシーン</param>
		public void Initialize( ClubMemberScene clubMemberScene )
		{
			// This guard keeps a repeat call from cloning the rows a second time.
			if( _isSetEnd )
				return;

			_isSetEnd = true;
			_clubMemberScene = clubMemberScene;

			// Alpha 0 together with no raycasts hides the list and blocks input while leaving it
			// active.
			_group.alpha = 0;
			_group.blocksRaycasts = false;

			CreateCharaList();
		}

		private void CreateCharaList()
		{
			List<Domain.Chara.Chara> charaList = GlobalData.Instance.CharaList.GetCharas();

			int itemCount = _layoutViewList.Count;
			int charaCount = charaList.Count;

			// 自分を含めた配列
			int totalCount = 0;

			GameObject charaObj;
			PartnerSelectItem item;

			// 「未設定」分追加
			charaObj = (GameObject)GameObject.Instantiate( _layoutViewList[ 0 ].gameObject, _layoutViewList[ 0 ].transform.parent );
			item = charaObj.GetComponent<PartnerSelectItem>();
			item.SetCharaData( 0 );
			_layoutViewList.Add( item );

			totalCount++;

			for( int i = 0; i < charaCount; ++i )
			{
				Domain.Chara.Chara chara = charaList[ i ];
				int id = chara.CharaId;

				charaObj = (GameObject)GameObject.Instantiate( _layoutViewList[ 0 ].gameObject, _layoutViewList[ 0 ].transform.parent );
				item = charaObj.GetComponent<PartnerSelectItem>();

				item.SetCharaData( id );

				_layoutViewList.Add( item );

				totalCount++;
			}

			// The template stays at index 0 but is hidden; Display skips that index.
			_layoutViewList[ 0 ].gameObject.SetActive( false );		// テンプレ用オブジェクトを非表示
		}

		/// <summary>
		/// リストを表示
		/// </summary>
		public void Display( int targetId )
		{
			this.gameObject.SetActive( true );

			int len = _layoutViewList.Count;
			for( int i = 0; i < len; ++i )
			{
				// Index 0 is the template row, so it is never refreshed or shown.
				if( i == 0 )
					continue;

				_layoutViewList[ i ].Display( targetId, true );
			}

			_group.alpha = 1.0f;
			_group.blocksRaycasts = true;
		}

		/// <summary>
		/// キャラ選択
		/// </summary>
		public void OnCharaSelect( int charaId )
		{
			// The id, including 0 from the "set to none" row, goes to the scene before the name
			// text is refreshed.
			_clubMemberScene.SetPartnerCharaId( charaId );
			_clubMemberScene.UpdatePartnerCharaNameText();

			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 戻るボタンクリック
		/// </summary>
		public void OnBackButton()
		{
			AudioManager.Instance.PlaySE( (int)AudioInfo.SE.CANCEL );

			// Going back refreshes the name text without setting a partner id.
			_clubMemberScene.UpdatePartnerCharaNameText();

			this.gameObject.SetActive( false );
		}
	}
}
