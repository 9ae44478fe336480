/*
 * Runs the shop screen, where the player buys S stars with in-app purchases, restores CP,
 * registers a birthday and opens web pages. Start is a coroutine that shows the loading overlay
 * and waits for base initialization and the purchase manager. It then loads the background, wires
 * each view to this scene, picks the first panel and registers the purchase-failure handler before
 * hiding the overlay. ChangeShopState is the single switch between panels and pop-ups. The views
 * call back into the public methods to refresh balances and toggle the buy buttons.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Allavo.Scene
{
	public class ShopScene : SceneBase
	{
		/// <summary>
		/// The first three values each show exactly one of the three panels. RecoveryCP and
		/// UpdateDisplay only open the shared pop-up and leave the current panel as it is.
		/// </summary>
		public enum ShopState
		{
			ShopTop = 1,
			RegisterBirthday = 2,
			BuySStar = 3,
			RecoveryCP = 4,
			UpdateDisplay = 5
		}

		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private UserCPView _userCPView;

		[SerializeField]
		private UserSStarView _userSStarView;

		[SerializeField]
		private ShopTopView _shopTopView;

		[SerializeField]
		private RegisterBirthdayView _registerBirthdayView;

		[SerializeField]
		private BuySStarView _buySStarView;

		[SerializeField]
		private PopUpWindow _popUpWindow;

		[SerializeField]
		private GameObject _webViewPrefab;

		[SerializeField]
		private GameObject _parentObject;

		[SerializeField]
		private Transform _globalMenuParent;

		private GlobalMenuView _globalMenuView;

		private WebView _webView;

		private TapjoyLoadingViewController _tapjoyLoadingViewController;

		private System.Collections.IEnumerator Start()
		{
			( SingletonMonoBehaviour<Loading>.Instance ).Show( 0f );
			yield return Initialize();
			( SingletonMonoBehaviour<UnityIAPManager>.Instance ).ReInitialize();
			if( ! ( SingletonMonoBehaviour<UnityIAPManager>.Instance ).IsInitialized )
			{
				yield return ( SingletonMonoBehaviour<UnityIAPManager>.Instance ).Initialize();
			}
			yield return LoadAsset();
			_popUpWindow.Initialize();
			_shopTopView.Initialize( this );
			_registerBirthdayView.Initialize( this );
			_buySStarView.Initialize( this );
			_userCPView.Refresh();
			_userSStarView.Refresh();
			// Guards against creating a second global menu if this field is already set.
			if( _globalMenuView == null )
			{
				GameObject go = Resources.Load<GameObject>( "Prefabs/Common/GlobalMenu" );
				_globalMenuView = UIUtil.Instantiate<GlobalMenuView>( go, _globalMenuParent, false );
				_globalMenuView.Initialize();
			}
			// With no stored "AgeType" key the player must register a birthday before buying. Once
			// the key exists the scene opens straight on the purchase panel; ShopTop is never the
			// starting state.
			if( PlayerPrefs.HasKey( "AgeType" ) == false )
			{
				ChangeShopState( ShopState.RegisterBirthday );
			}
			else
			{
				ChangeShopState( ShopState.BuySStar );
			}
			// Falls back to this object's parent as the container for the web view.
			if( _parentObject == null )
			{
				_parentObject = gameObject.transform.parent.gameObject;
			}
			_webView = UIUtil.Instantiate<WebView>( _webViewPrefab, _parentObject.transform, false );
			_webView.Initialize();
			(
				SingletonMonoBehaviour<UnityIAPManager>.Instance ).SetCallbackProcessFailed(
				( System.Action<Product, PurchaseFailureReason> )CallbackProcessFailed
			);
			( SingletonMonoBehaviour<Loading>.Instance ).Hide( 0.5f );
		}

		public System.Collections.IEnumerator LoadAsset()
		{
			int bgId = ( SingletonMonoBehaviour<BgAssetManager>.Instance ).GetBgId( BgBaseId.Shop, BgTimeZoneId.Noon );
			yield return
				( SingletonMonoBehaviour<BgAssetManager>.Instance ).LoadAsset(
				bgId,
				( Sprite sprite ) => {
					_bgImage.sprite = sprite;
				}
				);
		}

		public void ChangeShopState( ShopState shopState )
		{
			switch( shopState )
			{
			case ShopState.ShopTop:
			{
				_registerBirthdayView.gameObject.SetActive( false );
				_buySStarView.gameObject.SetActive( false );
				_shopTopView.gameObject.SetActive( true );
			}
			break;
			case ShopState.RegisterBirthday:
			{
				_shopTopView.gameObject.SetActive( false );
				_buySStarView.gameObject.SetActive( false );
				_registerBirthdayView.gameObject.SetActive( true );
			}
			break;
			case ShopState.BuySStar:
			{
				_shopTopView.gameObject.SetActive( false );
				_registerBirthdayView.gameObject.SetActive( false );
				_buySStarView.gameObject.SetActive( true );
				_buySStarView.Show();
			}
			break;
			// Two-button pop-up. Confirming closes it and starts the recovery request; cancelling
			// only closes it.
			case ShopState.RecoveryCP:
			{
				_popUpWindow.SetButtonOne( false );
				_popUpWindow.SetWindowText( "Sスター10個でCPを全回復します", 20 );
				_popUpWindow.SetTrueButtonText( "回復する", 20 );
				_popUpWindow.SetTrueOnClickCallback(
					() => {
						_popUpWindow.UpdatePopUp( false );
						StartCoroutine( RequestUserRecoveryCpAPI() );
					}
				);
				_popUpWindow.SetFalseButtonText( "やめる", 20 );
				_popUpWindow.SetFalseOnClickCallback(
					() => {
						_popUpWindow.UpdatePopUp( false );
					}
				);
				_popUpWindow.UpdatePopUp( true );
			}
			break;
			// One-button notice. OK reloads the "Shop" scene, so Start runs again and rebuilds the
			// product display.
			case ShopState.UpdateDisplay:
			{
				_popUpWindow.SetButtonOne( true );
				_popUpWindow.SetWindowText( "商品の更新がありました\n再読込します", 20 );
				_popUpWindow.SetCloseButtonText( "OK", 20 );
				_popUpWindow.SetCloseOnClickCallback(
					() => {
						_popUpWindow.UpdatePopUp( false );

						AllavoSceneManager ksm = ( SingletonMonoBehaviour<AllavoSceneManager>.Instance );
						ksm.LoadScene( "Shop" );
					}
				);
				_popUpWindow.UpdatePopUp( true );
			}
			break;
			default:
				break;
			}
		}

		/// <summary>
		/// Reads the S star balance already updated in GlobalData, then redraws the purchase panel.
		/// </summary>
		public void BuyProdudctCallback()
		{
			GlobalData gData = GlobalData.Instance;
			_userSStarView.UpdateUserSStarText( gData.SStar.GetBalance() );
			_buySStarView.Show();
		}

		/// <summary>
		/// The response callback applies the result. The coroutine polls IsCompleted once per frame
		/// and ends when the request reports completion.
		/// </summary>
		private System.Collections.IEnumerator RequestUserRecoveryCpAPI()
		{
			UserRecoveryCpAPIRequest requestParam = new UserRecoveryCpAPIRequest();
			UserRecoveryCpAPI api = new UserRecoveryCpAPI();
			api.Request(
				requestParam,
				( UserRecoveryCpAPIResponse response ) => {
					CallbackUserRecoveryCpAPI( response );
				}
			);
			while( api.IsCompleted == false ) { yield return null; }
		}

		/// <summary>
		/// Stores the returned user and S star data in GlobalData first, so the balance shown is
		/// the new one.
		/// </summary>
		private void CallbackUserRecoveryCpAPI( UserRecoveryCpAPIResponse response )
		{
			GlobalData gData = GlobalData.Instance;
			gData.UpdateUser( response.user );
			gData.UpdateSStar( response.sstar );
			_userSStarView.UpdateUserSStarText( gData.SStar.GetBalance() );
		}

		/// <summary>
		/// The URL must be set before OpenWebView, which shows whatever target was last set.
		/// </summary>
		public void OnClickLawButton( string url )
		{
			Singleton<AudioManager>.Instance.PlaySE( 1 );
			_webView.SetJumpUrl( url );
			_webView.OpenWebView();
		}

		public void OnClickButtonBack()
		{
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene( "Clubroom" );
		}

		public void ShowTapjoyLoading()
		{
			_tapjoyLoadingViewController = TapjoyLoadingViewController.Show();
		}

		/// <summary>
		/// Expects ShowTapjoyLoading to have been called first, since it uses the controller stored
		/// there.
		/// </summary>
		public void HideTapjoyLoading()
		{
			_tapjoyLoadingViewController.Hide();
		}

		/// <summary>
		/// 購入ボタンを押せるかどうかを設定します
		/// </summary>
		/// <param name="v"> バリュー</param>
		public void SetAllBuyButtonInteractable( bool v )
		{
			// Forwarded only while the purchase panel is active; otherwise the call has no effect.
			if( _buySStarView.gameObject.activeSelf )
			{
				_buySStarView.SetAllBuyButtonInteractable( v );
			}
		}

		/// <summary>
		/// 失敗時のコールバック
		/// </summary>
		/// <param name="i">product</param>
		/// <param name="p">失敗理由</param>
		private void CallbackProcessFailed( Product i, PurchaseFailureReason p )
		{
			// Any failure, whatever the product or reason, re-enables the buy buttons if the
			// purchase panel is showing.
			if( _buySStarView.gameObject.activeSelf )
			{
				_buySStarView.SetAllBuyButtonInteractable( true );
			}
		}
	}
}
