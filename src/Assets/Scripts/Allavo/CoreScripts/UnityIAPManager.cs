/*
 * Runs in-app purchasing through a store listener. Initialize is a coroutine: it fetches the shop
 * list from the server and registers each product as a consumable. It then sets the key, payload
 * and callbacks, starts the listener, and waits for the ready callback and for any saved receipt
 * to be cleared. BuyProduct hands a product id to the listener. The callbacks registered in
 * Initialize then save the receipt to PlayerPrefs and run ExecProcessPurchase, which sends the
 * receipt to the server, confirms the transaction, deletes the saved keys and calls the buyer's
 * callback.
 */
namespace Allavo.Core
{
    using System.Collections;
    using Amazing.Unity;
    using Allavo.Infrastructure.WebAPI.Shop;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Purchasing;


    public class UnityIAPManager : Amazing.Unity.SingletonMonoBehaviour<UnityIAPManager>
    {
        /// <summary>
        /// Created once in Awake; every wrapper method delegates to it, so none of them may be
        /// called before Awake.
        /// </summary>
        private UnityIAPStoreListener _storeListener;
        /// <summary>
        /// Set by CallbackOnInitialized. ReInitialize leaves it true, so a later Initialize passes
        /// the listener wait at once.
        /// </summary>
        private bool _isStoreListenerInitialized;
        private bool _isInitialized;
        /// <summary>
        /// Holds only the most recent BuyProduct callback; a second purchase started before the
        /// first completes replaces it.
        /// </summary>
        private System.Action _buyProductCallback;

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public void Awake()
        {
            if (_storeListener == null)
            {
                _storeListener = new UnityIAPStoreListener();
            }
        }

        /// <summary>
        /// 再初期化
        /// </summary>
        public void ReInitialize()
        {
            // Clears only the completed flag, so the next Initialize fetches the shop list and
            // registers the products again.
            _isInitialized = false;
        }

        // 初期化
        public IEnumerator Initialize()
        {
            if (_isInitialized)
            {
                yield break;
            }

            // 課金情報取得します
            var requestParam = new ShopListAPIRequest();
            var api = new ShopListAPI();
            api.Request(requestParam, (response) =>
            {
                var globalData = Domain.Core.GlobalData.Instance;
                globalData.UpdateProductList(response.products);
                globalData.SetIsDisplayTapjoy(response.isDisplayTapjoy);
            });
            // Polls once per frame; the product list below is read from GlobalData only after the
            // request completes.
            while (!api.IsCompleted)
            {
                yield return null;
            }

            var storeName = GetStoreName();
            var globalData2 = Domain.Core.GlobalData.Instance;
            List<Allavo.Domain.Shop.Product> products = globalData2.ProductList.GetProducts();
            for (int i = 0; i < products.Count; i++)
            {
                var product = products[i];

                // Each product maps its store-specific id to the fixed store name, while the
                // listener tracks it by ProductId.
                var ids = new UnityEngine.Purchasing.IDs {
                    { product.StoreProductId, storeName },
                };
                var unityIAPProduct = new UnityIAPProduct(product.ProductId, ProductType.Consumable, ids);
                AddProduct(unityIAPProduct);
            }

            // Google Play 公開鍵設定
            SetGooglePublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // Payload設定
            var userId = PlayerPrefs.GetInt("UserId");
            // The user id saved in PlayerPrefs becomes the purchase payload; GetInt yields 0 when
            // none was saved.
            _storeListener.SetPayload(userId.ToString());

            // 初期化完了
            SetCallbackOnInitialized(CallbackOnInitialized);
            
            // 購入
            SetCallbackProcessPurchase(CallbackProcessPurchase);
            
            // PlayerPrefs保存
            SetCallbackPlayerPrefsSave(CallbackPlayerPrefsSave);

            // 初期化実行
            _storeListener.InitializeIAP();
            while (!_isStoreListenerInitialized)
            {
                yield return null;
            }

            // レシートがあったら再送信
            while (PlayerPrefs.HasKey("PURCHASE_RECEIPT"))
            {
                // A receipt saved by CallbackPlayerPrefsSave stays until ExecProcessPurchase
                // deletes it, so initialization does not complete while such a purchase is still
                // unprocessed.
                yield return null;
            }

            _isInitialized = true;
        }

        private void CallbackOnInitialized(IStoreController storeController)
        {
            _isStoreListenerInitialized = true;
        }

        private void CallbackProcessPurchase(PurchaseEventArgs e)
        {
            // Runs the server round trip as a coroutine on this object, so the purchase callback
            // itself returns at once.
            StartCoroutine(ExecProcessPurchase(e));
        }

        private IEnumerator ExecProcessPurchase(PurchaseEventArgs e)
        {
            var requestParam = new ShopPurchaseAPIRequest();
            // Read from PlayerPrefs, so it is 0 if no age type was ever saved.
            requestParam.ageType = PlayerPrefs.GetInt("AgeType");
            requestParam.receipt = e.purchasedProduct.receipt;
            requestParam.productId = e.purchasedProduct.definition.id; // ProductID
            var api = new ShopPurchaseAPI();
            api.Request(requestParam, (response) =>
            {
                var globalData = Domain.Core.GlobalData.Instance;
                globalData.UpdateSStar(response.sstar);
                globalData.UpdatePurchaseLimit(response.purchaseLimit);
                // The count list is updated only when it exists; the other fields are updated
                // unconditionally.
                if (globalData.PurchaseCountList != null)
                {
                    globalData.PurchaseCountList.Update(response.purchaseCount);
                }
                // Zero means the response carries no new login bonus time.
                if (response.updateLoginBonusTime != 0) { 
                    Allavo.Domain.Core.GlobalData.Instance.UpdateLoginBonusNextTime(response.updateLoginBonusTime);
                }
            });
            // Only completion is checked before the transaction is confirmed and the saved keys
            // are removed.
            while (!api.IsCompleted)
            {
                yield return null;
            }

            // 購入トランザクションを終了する（コンシューマブルのみ
            Amazing.Unity.SingletonMonoBehaviour<UnityIAPManager>.Instance.ConfirmPendingPurchase(e.purchasedProduct.definition.id);

            // レシートとかの削除
            PlayerPrefs.DeleteKey("PURCHASE_RECEIPT");
            PlayerPrefs.DeleteKey("PURCHASE_PRODUCT_ID");
            PlayerPrefs.DeleteKey("PURCHASE_STORE_PRODUCT_ID");
            // Saving writes the deletions to disk; removing PURCHASE_RECEIPT is what ends the wait
            // at the end of Initialize.
            PlayerPrefs.Save();

            // タップジョイ
            AdvertiseTapjoy.GetInstance().TrackPurchase(e.purchasedProduct.definition.id, (int)e.purchasedProduct.metadata.localizedPrice);
            // パーティー
            Advertise.PartyTrackPaymentObserve(e.purchasedProduct.definition.id, 1, (int)e.purchasedProduct.metadata.localizedPrice, (int)Amazing.TrackingCurrency.JPY);

            // 支払う呼び出し
            if (_buyProductCallback != null)
            {
                // Calls the callback from the last BuyProduct; it is not cleared afterwards, so it
                // stays set for later purchases.
                _buyProductCallback();
            }
        }

        private void CallbackPlayerPrefsSave(PurchaseEventArgs e)
        {
            // Persists the receipt and both product ids, so a purchase not yet sent to the server
            // survives a restart and holds back Initialize until it is processed.
            PlayerPrefs.SetString("PURCHASE_RECEIPT", e.purchasedProduct.receipt);
            PlayerPrefs.SetString("PURCHASE_PRODUCT_ID", e.purchasedProduct.definition.id);
            PlayerPrefs.SetString("PURCHASE_STORE_PRODUCT_ID", e.purchasedProduct.definition.storeSpecificId);
            PlayerPrefs.Save();
        }

        public void AddProduct(UnityIAPProduct product)
        {
            _storeListener.AddProduct(product);
        }

        public Product GetProduct(string productId)
        {
            return _storeListener.GetProduct(productId);
        }

        public void SetGooglePublicKey(string key)
        {
            _storeListener.SetGooglePublicKey(key);
        }

        public void SetCallbackOnInitialized(System.Action<IStoreController> callback)
        {
            _storeListener.SetCallbackOnInitialized(callback);
        }

        public void SetCallbackProcessPurchase(System.Action<PurchaseEventArgs> callback)
        {
            _storeListener.SetCallbackProcessPurchase(callback);
        }

        public void SetCallbackProcessFailed(System.Action<Product, PurchaseFailureReason> callback)
        {
            _storeListener.SetCallbackProcessFailed(callback);
        }

        public void SetCallbackPlayerPrefsSave(System.Action<PurchaseEventArgs> callback)
        {
            _storeListener.SetCallbackPlayerPrefsSave(callback);
        }

        public string GetStoreName()
        {
            // Fixed store name, used in Initialize as the key for each product's store id.
            return "GooglePlay";
        }

        public void BuyProduct(string productId, System.Action callback)
        {
            _buyProductCallback = callback;
            _storeListener.BuyProduct(productId);
        }

        public void ConfirmPendingPurchase(string productId)
        {
            // Looks the product up by ProductId, the same id ExecProcessPurchase takes from the
            // purchase event.
            Product product = GetProduct(productId);
            _storeListener.ConfirmPendingPurchase(product);
        }


    }

}
