using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Shop;
using Allavo.Scene;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;

namespace Allavo.View.Shop
{
    /// <summary>
    /// Sスター商品（またはTapjoy）の1セル
    /// </summary>
    class ProductCellView : ViewMonoBehaviour
    {
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _descriptionText;
        [SerializeField] private Text _priceText;
        [SerializeField] private Button _buyButton;

        private ShopScene _shopScene;

        // null ならTapjoyのセル
        private string _productId;

        /// <summary>
        /// 商品を設定
        /// </summary>
        public void ApplyProductId(ShopScene shopScene, string productId)
        {
            _shopScene = shopScene;
            _productId = productId;
            RefreshView();
        }

        /// <summary>
        /// Tapjoy（無料でSスター獲得）を設定
        /// </summary>
        public void ApplyTapjoy(ShopScene shopScene)
        {
            _shopScene = shopScene;
            _productId = null;
            RefreshView();
        }

        /// <summary>
        /// 表示の更新
        /// </summary>
        public void RefreshView()
        {
            // The Tapjoy cell leaves the buy button state as it is.
            if (_productId == null)
            {
                _nameText.text = "無料でSスターを獲得";
                _descriptionText.text = "アプリのインストールなどでSスターがもらえます。";
                _priceText.text = "無料";
                return;
            }

            // The result is used without a check, so the id must be in ProductList.
            Product product = GlobalData.Instance.ProductList.GetProduct(_productId);
            _nameText.text = product.Name;
            _descriptionText.text = product.Description;
            _priceText.text = string.Format("¥{0}", product.Price);
            SetBuyButtonInteractable(true);
        }

        /// <summary>
        /// 購入ボタンのインタラクティブな状態を設定する (今月の残りご利用金額を超える商品は買えない)
        /// </summary>
        public void SetBuyButtonInteractable(bool v)
        {
            int remaining = GlobalData.Instance.PurchaseLimit.GetRemainingPrice();
            // Tapjoy cells and an infinite limit always pass. Otherwise the price must fit what is
            // left: with 5000 left, a 4800 item is enabled and a 6000 one is not.
            _buyButton.interactable = v && (_productId == null || remaining == PurchaseLimit.RemainingPriceInfinite || GlobalData.Instance.ProductList.GetProduct(_productId).Price <= remaining);
        }

        /// <summary>
        /// 購入ボタンクリック
        /// </summary>
        public void OnClickBuyButton()
        {
            Singleton<AudioManager>.Instance.PlaySE(DefineSE.CONFIRM);

            if (_productId == null)
            {
                // The delegate is registered before the placement is requested so that results
                // reach this shop scene.
                var shopTapjoyDelegate = new ShopTapjoyDelegate();
                shopTapjoyDelegate.Init(_shopScene);
                AdvertiseTapjoy.GetInstance().SetSceneDelegate(shopTapjoyDelegate);
                _shopScene.ShowTapjoyLoading();
                AdvertiseTapjoy.GetInstance().CreatePlacement(AdvertiseTapjoy.PLACEMENT_TYPE.Shop);
                return;
            }

            // All buy buttons are disabled first so a second purchase cannot start while one is
            // pending.
            _shopScene.SetAllBuyButtonInteractable(false);
            SingletonMonoBehaviour<UnityIAPManager>.Instance.BuyProduct(_productId, _shopScene.BuyProdudctCallback);
        }
    }
}
