/*
 * Switches a gacha shortcut banner between its selected look and its unselected look; Initialize
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.Domain.Gacha;

namespace Allavo.View.Gacha
{
    /// <summary>
    /// ショートカット用のガチャバナービュー
    /// </summary>
    public class GachaBannerShortCutView : ViewMonoBehaviour
    {
        /// <summary>
        /// 表示用オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _selectedObject;
        /// <summary>
        /// 非表示用オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _noSelectObject;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {

        }

        /// <summary>
        /// 表示状態を切り替え
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            // The two objects are always set to opposite states: true shows the selected object
            // and hides the other. This method is the component's own method and does not change
            // the banner's GameObject.
            _selectedObject.SetActive(active);
            _noSelectObject.SetActive(!active);
        }

    }
}
