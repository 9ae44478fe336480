/*
 * Wraps the Tapjoy SDK behind a lazily created singleton that scenes talk to through a swappable
 * delegate. Initialize subscribes this object's handlers to the SDK's static placement, currency,
 * video and connect events, and every handler except the two connect ones forwards to the current
 * scene delegate. Scenes install their own delegate with SetSceneDelegate and fall back to a
 * shared default through ClearDelegate. CreatePlacement requests content and keeps the placement
 * for ShowContents. The remaining public methods pass user data and tracking calls straight to the
 * SDK.
 */
using UnityEngine;
using Allavo;
using Allavo.Core;
using TapjoyUnity;

//-------------------------------------------------------------------
//-------------------------------------------------------------------
// 広告を表示するクラス
//-------------------------------------------------------------------
public class AdvertiseTapjoy
{
	// 分析のカテゴリ
	public static readonly string CATEGORY_ALLAVO = "allavo";
	// Singleton
	private static AdvertiseTapjoy _inst = null;
	/// <summary>
	/// One static instance reused by every ClearDelegate call, so after Initialize the forwarding
	/// handlers always have an object to call until a scene installs its own.
	/// </summary>
	private static AdvertiseTapjoySceneDelegate _defaultDelegate = new AdvertiseTapjoySceneDelegate();

	// シーン側が実装するデリゲート
	private AdvertiseTapjoySceneDelegate _sceneDelegate;
	public  string samplePlacementName	= "iap1";
	/// <summary>
	/// Replaced by each CreatePlacement call and read by ShowContents, so only the most recently
	/// created placement can be shown.
	/// </summary>
	public  TJPlacement _lastPlacement;
	public  TJPlacement directPlayPlacement;
	public  TJPlacement samplePlacement;
	public  string output				= string.Empty;
	public	bool		shouldPreload;
	public	bool		contentIsReadyForPlacement;
	
	/// <summary>
	/// Creates the instance on the first call and returns that same one afterwards; Initialize must
	/// still be called separately before any SDK events reach it.
	/// </summary>
	public static AdvertiseTapjoy GetInstance()
	{
		if(_inst == null){
			_inst = new AdvertiseTapjoy();
		}

		return _inst;
	}

	/// <summary>
	/// Member names are used verbatim as placement names by CreatePlacement, so renaming a member
	/// changes which placement is requested.
	/// </summary>
	public enum PLACEMENT_TYPE
	{
		Shop, 			// ショップ表示のプレースメント名
	}

	// 初期化
	public void Initialize()
	{
		// These are subscriptions to static SDK events; OnDisable removes them with matching -=
		// lines, so the two lists have to be kept in step when a handler is added or dropped.
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		// Connect失敗
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;

		// プレースメントリクエスト完了
		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		// プレースメントリクエスト失敗
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		// プレースメントコンテンツのロード完了
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		// プレースメントコンテンツ表示
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		// プレースメントコンテンツ非表示
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

		// プレースメントタイプがパーチェスのとき購入のリクエストが来ます
		TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
		// プレースメントタイプがリワードのとき報酬のリクエストが来ます
		TJPlacement.OnRewardRequest += HandleOnRewardRequest;

		// currency 入手 完了
		Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
		// currency 入手 失敗
		Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
		// currency 消費 完了
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		// currency 消費 失敗
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		// currency 残量の問い合わせ 完了
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		// currency 残量の問い合わせ 失敗
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		// earned currencyのデフォルトアラート
		Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

		// 動画広告開始
		Tapjoy.OnVideoStart += HandleVideoStart;
		// 動画広告エラー
		Tapjoy.OnVideoError += HandleVideoError;
		// 動画広告終了
		Tapjoy.OnVideoComplete += HandleVideoComplete;

		// Done last so that events arriving after initialization reach the default delegate rather
		// than whatever was set earlier.
		ClearDelegate();
	}
	
	/// <summary>
	/// The class does not derive from MonoBehaviour, so Unity never calls this; it runs only when
	/// code calls it explicitly.
	/// </summary>
	public void OnDisable()
	{
		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
		Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		Tapjoy.OnVideoStart -= HandleVideoStart;
		Tapjoy.OnVideoError -= HandleVideoError;
		Tapjoy.OnVideoComplete -= HandleVideoComplete;

		ClearDelegate();
	}

	#region 外部から呼び出す処理

	// シーン切り替え時にデリゲートを登録する
	public void SetSceneDelegate(AdvertiseTapjoySceneDelegate delegateObj)
	{
		// Only one delegate is held at a time; setting a new one means the previous scene's
		// delegate stops receiving any events.
		_sceneDelegate = delegateObj;
	}

	// シーン切り替え時にデリゲートをクリアする
	public void ClearDelegate()
	{
		_sceneDelegate = _defaultDelegate;
	}

	// バージョン設定
	public void SetAPPDataVersion()
	{
		// The app version comes from ApplicationConfig, so events reported to the SDK are tagged
		// with the running build's version.
		Tapjoy.SetAppDataVersion(ApplicationConfig.GetApplicationVersion());
	}

	// ユーザー識別情報の設定
	public void SetUserID(string userId)
	{
		Tapjoy.SetUserID(userId);
	}

	// ユーザーレベルを設定する
	public void SetUserDataLv(int lv)
	{
		Tapjoy.SetUserLevel(lv);
	}

	// ユーザーのSNSフレンド数を設定する
	public void SetUserFriendCount(int cnt)
	{
		Tapjoy.SetUserFriendCount(cnt);
	}

	// プレースメントの作成
	public void CreatePlacement(PLACEMENT_TYPE placementType)
	{
		// The enum member's name becomes the placement name, e.g. PLACEMENT_TYPE.Shop gives
		// "Shop".
		string typeName = placementType.ToString();
		_lastPlacement = TJPlacement.CreatePlacement(typeName);
		// The request is asynchronous; its outcome arrives later through
		// HandlePlacementRequestSuccess or HandlePlacementRequestFailure and then
		// HandlePlacementContentReady.
		_lastPlacement.RequestContent();
	}

	// コンテンツの表示
	public bool ShowContents()
	{
		// Both checks must pass before showing; calling this before the content-ready event
		// arrives returns false and shows nothing, and the caller may retry later.
		if( !_lastPlacement.IsContentAvailable() ) {
			return false;
		}
		if( !_lastPlacement.IsContentReady() ) {
			return false;
		}

		_lastPlacement.ShowContent();
		return true;
	}

	// PurchaseRequest
	public void TrackPurchase(string ProductID, int price)
	{
		// The currency code is fixed to JPY, so price is taken as a whole yen amount.
		Tapjoy.TrackPurchase(ProductID, "JPY", price, null);
	}

	// イベントトラック
	public void TrackEvent(string category, string name, int value=1)
	{
		// With the default value, TrackEvent(category, name) records a single occurrence.
		Tapjoy.TrackEvent(category, name, value);
	}

	// TapjoyPushNotificationの有効無効の設定
	public void SetPushNotificationEnable(int isEnable)
	{
		// Goes through Unity's Android Java bridge, fetching a Java singleton and calling an
		// instance method with the flag, so it only works on Android with that Java class present.
		AndroidJavaClass obj = new AndroidJavaClass("jp.co.amazing.zalrinixjar.zalrinixActivity");
		AndroidJavaObject jo = obj.CallStatic<AndroidJavaObject>("GetInstance");
		jo.Call("SetTapjoyNotificationEnable", isEnable);
	}
	#endregion

	#region tapjoyからのイベントハンドラ
	// Connect成功
	void HandleOnConnectSuccess()
	{
	}

	// Connect失敗
	void HandleOnConnectFailure()
	{
	}

	// TJPlacementリクエスト完了
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
		// Each handler below hands the SDK's arguments unchanged to whichever delegate is
		// currently set.
		_sceneDelegate.HandlePlacementRequestSuccess(placement);
	}

	// TJPlacementリクエスト失敗
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		_sceneDelegate.HandlePlacementRequestFailure(placement, error);
	}

	// TJPlacementコンテンツロード完了
	public void HandlePlacementContentReady(TJPlacement placement)
	{
		_sceneDelegate.HandlePlacementContentReady(placement);
	}

	// TJPlacementコンテンツ表示
	public void HandlePlacementContentShow(TJPlacement placement)
	{
		_sceneDelegate.HandlePlacementContentShow(placement);
	}

	// TJPlacementコンテンツ非表示
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		_sceneDelegate.HandlePlacementContentDismiss(placement);
	}


	// OnPurchaseRequest
	void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
	{
		// Completed is called only after the delegate returns, so the delegate has to finish its
		// handling synchronously; the request is completed no matter what the delegate did.
		_sceneDelegate.HandleOnPurchaseRequest(placement, request, productId);
		request.Completed();
	}

	// OnRewardRequest
	void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
	{
		_sceneDelegate.HandleOnRewardRequest(placement, request, itemId, quantity);
		// Same order as for purchases: the delegate grants the reward first, then the request is
		// reported as completed.
		request.Completed();
	}

	// Currency入手完了
	public void HandleAwardCurrencyResponse(string currencyName, int balance)
	{
		_sceneDelegate.HandleAwardCurrencyResponse(currencyName, balance);
	}

	// Currency入手失敗
	public void HandleAwardCurrencyResponseFailure(string error)
	{
		_sceneDelegate.HandleAwardCurrencyResponseFailure(error);
	}

	// Currency残量問い合わせ完了
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		_sceneDelegate.HandleGetCurrencyBalanceResponse(currencyName, balance);
	}

	// Currency残量問い合わせ失敗
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		_sceneDelegate.HandleGetCurrencyBalanceResponseFailure(error);
	}

	// Currency消費完了
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		_sceneDelegate.HandleSpendCurrencyResponse(currencyName, balance);
	}

	// Currency消費失敗
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		_sceneDelegate.HandleSpendCurrencyResponseFailure(error);
	}

	// Currency獲得
	public void HandleEarnedCurrency(string currencyName, int amount)
	{
		// シーン側から実装された時点でこのユーザー実装のイベントハンドラが呼ばれる。
		// その後"HandleEarnedCurrency"からアラートを表示させる
		_sceneDelegate.HandleEarnedCurrency(currencyName, amount);

		// Runs after the delegate for every earned-currency event, whichever delegate is
		// installed.
		Tapjoy.ShowDefaultEarnedCurrencyAlert();
	}


	// ビデオ開始
	public void HandleVideoStart()
	{
		_sceneDelegate.HandleVideoStart();
	}

	/// <summary>
	/// The status text from the SDK is passed through unchanged for the delegate to interpret.
	/// </summary>
	public void HandleVideoError(string status)
	{
		_sceneDelegate.HandleVideoError(status);
	}

	public void HandleVideoComplete()
	{
		_sceneDelegate.HandleVideoComplete();
	}
	#endregion

	//---------------------------------------------------
	// UI側が実装するデリゲートの基底クラス
	//---------------------------------------------------
	public class AdvertiseTapjoySceneDelegate
	{
		/// <summary>
		/// Every method here is a virtual no-op except HandleEarnedCurrency, so a scene subclass
		/// overrides only the events it needs.
		/// </summary>
		public virtual void HandleShowOffers(){}
		public virtual void HandleShowOffersFailure(string error){}
		
		public virtual void HandlePlacementRequestSuccess(TJPlacement placement){}
		public virtual void HandlePlacementRequestFailure(TJPlacement placement, string error){}
		public virtual void HandlePlacementContentReady(TJPlacement placement){}
		public virtual void HandlePlacementContentShow(TJPlacement placement){}
		public virtual void HandlePlacementContentDismiss(TJPlacement placement){}

		public virtual void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId){}
		public virtual void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity){}
		public virtual void HandleAwardCurrencyResponse(string currencyName, int balance){}
		public virtual void HandleAwardCurrencyResponseFailure(string error){}
		public virtual void HandleGetCurrencyBalanceResponse(string currencyName, int balance){}
		public virtual void HandleGetCurrencyBalanceResponseFailure(string error){}
		public virtual void HandleSpendCurrencyResponse(string currencyName, int balance){}
		public virtual void HandleSpendCurrencyResponseFailure(string error){}

		/// <summary>
		/// The default implementation shows the SDK's stock alert instead of doing nothing.
		/// </summary>
		public virtual void HandleEarnedCurrency(string currencyName, int amount){
			// デフォルトアラートを表示する
			Tapjoy.ShowDefaultEarnedCurrencyAlert();
		}
		

		public virtual void HandleVideoStart(){}
		public virtual void HandleVideoError(string status){}
		public virtual void HandleVideoComplete(){}
	}
}
