/*
 * Routes the shop top screen's three buttons to ShopScene state changes; Initialize must run
 * first, because every handler uses the stored scene.
 */
using UnityEngine;
using Amazing;
using Amazing.Audio;
using Allavo.Scene;

namespace Allavo.View.Shop
{
    /// <summary>
    /// ショップトップ画面View
    /// </summary>
    class ShopTopView : ViewMonoBehaviour
    {
        private ShopScene _shopScene;

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="shopScene">ショップシーン</param>
        public void Initialize(ShopScene shopScene)
        {
            _shopScene = shopScene;
        }

        //----- Public -----//

        /// <summary>
        /// 誕生日購入ボタンを押したときの処理
        /// </summary>
        public void OnClickBirthdayButton()
        {
            // Only the birthday button plays a sound effect (id 1) before the state changes.
            Singleton<AudioManager>.Instance.PlaySE(1);

            _shopScene.ChangeShopState(ShopScene.ShopState.RegisterBirthday);
        }

        /// <summary>
        /// Sスター購入ボタンを押したときの処理
        /// </summary>
        public void OnClickBuySStarButton()
        {
            _shopScene.ChangeShopState(ShopScene.ShopState.BuySStar);
        }

        /// <summary>
        /// Cp購入ボタンを押したときの処理
        /// </summary>
        public void OnClickRecoveryCPButton()
        {
            _shopScene.ChangeShopState(ShopScene.ShopState.RecoveryCP);
        }
    }
}
