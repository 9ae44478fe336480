/*
 * Links advertising callbacks to the shop scene. Each outcome that ends the ad flow without
 * content on screen hides the scene's loading indicator. Call Init with the scene first; until
 * then, or if the scene is null, every callback leaves the scene untouched.
 */
using UnityEngine;

namespace Allavo.Domain.Shop
{
    public class ShopTapjoyDelegate : AdvertiseTapjoy.AdvertiseTapjoySceneDelegate
    {
        private Allavo.Scene.ShopScene _shopScene;

        public ShopTapjoyDelegate()
        {
        }

        public void Init(Allavo.Scene.ShopScene shopScene)
        {
            _shopScene = shopScene;
        }

        override public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
        {
            // When content is available, nothing happens here; the indicator stays up until
            // HandlePlacementContentReady or a later callback deals with it.
            if (placement.IsContentAvailable())
            {
            }
            else
            {
                if (_shopScene != null)
                {
                    _shopScene.HideTapjoyLoading();
                }
            }
        }

        override public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
        {
            if (_shopScene != null)
            {
                _shopScene.HideTapjoyLoading();
            }
        }

        override public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
        {
            // Dismissing shown content also hides the indicator.
            if (_shopScene != null)
            {
                _shopScene.HideTapjoyLoading();
            }
        }

        override public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
        {
            // When ShowContents returns false, the indicator is hidden below. When it returns
            // true, the indicator stays until the content is dismissed.
            bool retry = AdvertiseTapjoy.GetInstance().ShowContents();

            if (retry == false)
            {
                if (_shopScene != null)
                {
                    _shopScene.HideTapjoyLoading();
                }
            }
        }
    }
}
