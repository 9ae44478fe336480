/*
 * Wraps Unity IAP. Products and the Google public key are registered first; then InitializeIAP
 * builds the configuration and starts initialization with this object as the listener. Unity IAP
 * hands the store controller to OnInitialized, which keeps it for lookups and purchases. Before
 * that, GetProduct returns null and BuyProduct reports a failure through the failure callback. A
 * purchase runs the save callback and then the process callback, and stays pending until
 * ConfirmPendingPurchase. Every callback is optional; a null one is skipped.
 */
namespace Allavo.Core
{
    using System.Collections.Generic;
    using UnityEngine.Purchasing;

    /// <summary>
    /// Unity IAP のストアリスナー（商品登録・初期化・購入・購入完了）
    /// </summary>
    public class UnityIAPStoreListener : IStoreListener
    {
        /// <summary>
        /// Only read in InitializeIAP, so products added after that call are not registered with
        /// the store.
        /// </summary>
        private readonly List<UnityIAPProduct> _products = new List<UnityIAPProduct>();
        /// <summary>
        /// Null until OnInitialized runs; ConfirmPendingPurchase must only be called after that.
        /// </summary>
        private IStoreController _storeController;
        private string _googlePublicKey;
        private string _payload;
        private System.Action<IStoreController> _callbackOnInitialized;
        private System.Action<PurchaseEventArgs> _callbackProcessPurchase;
        private System.Action<PurchaseEventArgs> _callbackPlayerPrefsSave;
        private System.Action<Product, PurchaseFailureReason> _callbackProcessFailed;

        public void AddProduct(UnityIAPProduct product)
        {
            _products.Add(product);
        }

        public void SetGooglePublicKey(string key)
        {
            _googlePublicKey = key;
        }

        // 購入ごとにストアへ渡すデベロッパーペイロード
        public void SetPayload(string payload)
        {
            _payload = payload;
        }

        public void SetCallbackOnInitialized(System.Action<IStoreController> callback)
        {
            _callbackOnInitialized = callback;
        }

        public void SetCallbackProcessPurchase(System.Action<PurchaseEventArgs> callback)
        {
            _callbackProcessPurchase = callback;
        }

        public void SetCallbackPlayerPrefsSave(System.Action<PurchaseEventArgs> callback)
        {
            _callbackPlayerPrefsSave = callback;
        }

        public void SetCallbackProcessFailed(System.Action<Product, PurchaseFailureReason> callback)
        {
            _callbackProcessFailed = callback;
        }

        // 登録した商品でストアを初期化する
        public void InitializeIAP()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // The key comes from SetGooglePublicKey, so it has to be set before this call.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(_googlePublicKey);
            for (int i = 0; i < _products.Count; i++)
            {
                builder.AddProduct(_products[i].ProductId, _products[i].Type, _products[i].Ids);
            }
            // The result arrives later, through OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public Product GetProduct(string productId)
        {
            // WithID gives null for an ID the store does not know, so null covers both the
            // uninitialized case and an unknown product.
            return _storeController == null ? null : _storeController.products.WithID(productId);
        }

        public void BuyProduct(string productId)
        {
            Product product = GetProduct(productId);
            if (product == null)
            {
                // Example: before initialization the reason is PurchasingUnavailable; after it, an
                // unknown ID gives ProductUnavailable. The product is null in both cases.
                OnPurchaseFailed(null, _storeController == null ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable);
                return;
            }
            // The payload set most recently by SetPayload goes with this purchase.
            _storeController.InitiatePurchase(product, _payload);
        }

        // サーバーでレシートを検証した後に購入トランザクションを終える
        public void ConfirmPendingPurchase(Product product)
        {
            _storeController.ConfirmPendingPurchase(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Stored before the callback, so the callback can already look up or buy products.
            _storeController = controller;
            if (_callbackOnInitialized != null)
            {
                _callbackOnInitialized(controller);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Only logged; the initialized callback is not called in this case.
            UnityEngine.Debug.LogWarning("UnityIAP initialize failed: " + error);
        }

        // レシートを保存してからサーバーへ送る。完了は ConfirmPendingPurchase まで保留する
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // For each purchase, the save callback runs before the process callback.
            if (_callbackPlayerPrefsSave != null)
            {
                _callbackPlayerPrefsSave(e);
            }
            if (_callbackProcessPurchase != null)
            {
                _callbackProcessPurchase(e);
            }
            // Pending tells Unity IAP to keep the transaction open; it is delivered again on later
            // starts until ConfirmPendingPurchase is called.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (_callbackProcessFailed != null)
            {
                _callbackProcessFailed(product, reason);
            }
        }
    }
}
