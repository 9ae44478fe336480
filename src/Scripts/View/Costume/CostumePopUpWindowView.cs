/*
 * Pop-up that confirms a costume change by showing the costume before and after. Each setter
 * points one ObjectDetail at the costume ID, resets its button listener and loads its asset, using
 * this window to run the coroutine.
 */
using UnityEngine;
using Amazing;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.View.Gadget;

namespace Allavo.View.Costume
{
    /// <summary>
    /// コスチューム装着時の確認ビュー
    /// </summary>
    public class CostumePopUpWindowView : PopUpWindow
    {
        [SerializeField]
        private ObjectDetail _costumeBeforeView = null;
        [SerializeField]
        private ObjectDetail _costumeAfterView = null;

        // 装着時コスチュームの情報設定
        public void SetBeforeCostumeDetail(MasterCostumeRecord masterCostume)
        {
            _costumeBeforeView.SetCostume(masterCostume.costumeId);
            _costumeBeforeView.InitListenerButton();
            _costumeBeforeView.LoadAssetCoroutine(this, true);
        }

        // 装着後コスチュームの情報設定
        public void SetAfterCostumeDetail(MasterCostumeRecord masterCostume)
        {
            _costumeAfterView.SetCostume(masterCostume.costumeId);
            _costumeAfterView.InitListenerButton();
            _costumeAfterView.LoadAssetCoroutine(this, true);
        }
    }
}
