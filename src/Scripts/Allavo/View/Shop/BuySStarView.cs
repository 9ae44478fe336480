/*
 * Builds and refreshes the Sスター purchase list. Initialize stores the ShopScene, hides the template
 * cell and sets up the footer. Show rebuilds one ProductCellView per product from GlobalData, with
 * an optional Tapjoy cell first, and leaves out limited products whose recorded purchase count has
 * reached the limit. RefreshView and SetAllBuyButtonInteractable fan out to the cells already
 * built, and UpdatePurchaseLimitText shows the monthly remaining amount whenever one is reported.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Shop;
using Allavo.Scene;
using Allavo.View.Common;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;

namespace Allavo.View.Shop
{
    /// <summary>
    /// Sスター購入View
    /// </summary>
    class BuySStarView : ViewMonoBehaviour
    {
        [SerializeField] private GameObject _contentObject;
        [SerializeField] private GameObject _productCellObject;
        [SerializeField] private Image _purchaseLimitBGImage;
        [SerializeField] private Text _purchaseLimitText;
        [SerializeField] private FooterInfoBar _footerInfoBar;

        private ShopScene _shopScene;

        // Storeに登録されるProductIdの数だけViewが生成される
        private List<ProductCellView> _productCellViews = new List<ProductCellView>();

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(ShopScene shopScene)
        {
            _shopScene = shopScene;

            // The template stays hidden; each cell is cloned from it and activated on its own.
            _productCellObject.SetActive(false);

            _footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());
            _footerInfoBar.SetInfoText("Sスターを購入できます。おまけのSスターは無償扱いとなります。");
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            // Old cells are destroyed and the list cleared first, so calling Show again does not
            // duplicate rows.
            for (int i = 0; i < _productCellViews.Count; i++)
                Destroy(_productCellViews[i].gameObject);

            _productCellViews.Clear();

            // Tapjoy用のセルを一番上に追加する処理
            if (GlobalData.Instance.IsDisplayTapjoy)
                CreateTapjoyCell();

            GlobalData globalData = GlobalData.Instance;
            List<Product> products = globalData.ProductList.GetSortedProducts();
            for (int i = 0; i < products.Count; i++)
            {
                Product product = products[i];

                // 購入回数制限のある商品のみ
                if (product.LimitCount > 0)
                {
                    // 表示の必要がない場合のみセルを作成しない
                    PurchaseCount purchaseCount = globalData.PurchaseCountList.Get(product.ProductManId);
                    // A null count means no recorded purchases, so the cell is shown. For example,
                    // limit 1 with count 1 is skipped, and limit 3 with count 2 is shown.
                    if (purchaseCount != null && purchaseCount.Count >= product.LimitCount)
                        continue;
                }

                // Cells appear in the order GetSortedProducts returns.
                CreateProductCell(product.ProductId);
            }

            // 引き継がれて無料の月額制限状態時にスターを獲得したら、表示に反映されない対策
            UpdatePurchaseLimitText();
        }

        /// <summary>
        /// ビューの更新
        /// </summary>
        public void RefreshView()
        {
            // Only refreshes existing cells; a product that reaches its limit stays listed until
            // Show runs again.
            for (int i = 0; i < _productCellViews.Count; i++)
                _productCellViews[i].RefreshView();

            UpdatePurchaseLimitText();
        }

        /// <summary>
        /// 全セルの購入ボタンのインタラクティブな状態を設定する
        /// </summary>
        public void SetAllBuyButtonInteractable(bool v)
        {
            for (int i = 0; i < _productCellViews.Count; i++)
                _productCellViews[i].SetBuyButtonInteractable(v);
        }

        /// <summary>
        /// ProductIdを元にProductCellViewを生成
        /// </summary>
        public void CreateProductCell(string productId)
        {
            // The clone is named with the product id suffix and activated before ApplyProductId
            // fills it.
            ProductCellView productCellView = UIUtil.Instantiate<ProductCellView>(_productCellObject, _contentObject.transform, false);
            productCellView.name = productCellView.name + "_" + productId;
            productCellView.gameObject.SetActive(true);
            productCellView.ApplyProductId(_shopScene, productId);

            _productCellViews.Add(productCellView);
        }

        /// <summary>
        /// Tapjoy用のProductCellViewを生成
        /// </summary>
        public void CreateTapjoyCell()
        {
            ProductCellView productCellView = UIUtil.Instantiate<ProductCellView>(_productCellObject, _contentObject.transform, false);
            productCellView.name = productCellView.name + "_Tapjoy";
            productCellView.gameObject.SetActive(true);
            productCellView.ApplyTapjoy(_shopScene);

            _productCellViews.Add(productCellView);
        }

        //----- ボタンイベント -----//

        /// <summary>
        /// 戻るボタンクリック
        /// </summary>
        public void OnClickBackButton()
        {
            // Plays SE 2, then loads the Clubroom scene.
            Singleton<AudioManager>.Instance.PlaySE(2);

            SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Clubroom", false);
        }

        /// <summary>
        /// 今月の残りご利用金額テキストを制限額に達している場合は表示した状態で更新する
        /// </summary>
        public void UpdatePurchaseLimitText()
        {
            // Both elements are hidden first and shown only when GetRemainingPrice returns
            // something other than -1; for example, 3000 gives 今月の残りご利用金額3000円.
            _purchaseLimitBGImage.gameObject.SetActive(false);
            _purchaseLimitText.gameObject.SetActive(false);

            GlobalData globalData = GlobalData.Instance;
            int remaining = globalData.PurchaseLimit.GetRemainingPrice();
            if (remaining != -1)
            {
                _purchaseLimitBGImage.gameObject.SetActive(true);
                _purchaseLimitText.gameObject.SetActive(true);
                _purchaseLimitText.text = string.Format("今月の残りご利用金額{0}円", remaining);
            }
        }
    }
}
