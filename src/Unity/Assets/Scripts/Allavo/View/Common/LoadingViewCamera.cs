/*
 * The component on the loading prefab that Loading drives. It sets the mask color used for fades,
 * picks a tip message, shows or hides the character, window and progress objects, and fills a
 * progress bar. Initialize hides the bar and empties it; SetLoadingBar then decides on each call
 * whether the bar is visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
    /// <summary>
    /// ローディングのビュー
    /// 最適化としてCamerのシェーダーを切り替えてフェードを行うようにする
    /// そのために管理を一箇所にまとめたい
    /// </summary>
    public class LoadingViewCamera : MonoBehaviour
    {
        [SerializeField] private Image _maskImage = null;
        [SerializeField] private GameObject _mobObject = null;
        [SerializeField] private GameObject _loadingWindow = null;
        [SerializeField] private Text _messageText = null;

        [SerializeField] private GameObject _loadingProgressObject = null;
        [SerializeField] private Image _loadingProgressBackImage = null;
        [SerializeField] private Image _loadingProgressImage = null;

        /// <summary>
        /// The end color of Loading's fades; Loading lerps the mask between Color.clear and this
        /// value.
        /// </summary>
        [SerializeField] private Color _fadeOutColor = Color.gray;
        public Color FadeOutColor { get { return _fadeOutColor; } }

        public void Initialize()
        {
            _loadingProgressObject.SetActive(false);
            _loadingProgressBackImage.gameObject.SetActive(false);
            _loadingProgressImage.fillAmount = 0;
        }

        public void SetMaskImageColor(Color color)
        {
            _maskImage.color = color;
        }

        public void SetLoadingObjectActive(bool v)
        {
            _mobObject.SetActive(v);
            _loadingWindow.SetActive(v);
            _loadingProgressObject.SetActive(v);
        }

        public void SetTipsRandom()
        {
            // A fallback text used when MasterTips is null. If GetMessageRandom returns an empty
            // string, the text already on screen is kept.
            string message = "神奈やいばの母親の名前は\n神奈なずな。\nやいばと同じ目の色を持つ\n綺麗な女性らしいゾ。";
            var tipsData = Amazing.Singleton<Allavo.Domain.Core.MasterDataManager>.Instance.MasterTips;
            if (tipsData != null)
            {
                message = tipsData.GetMessageRandom();
            }
            if (!string.IsNullOrEmpty(message))
            {
                _messageText.text = message;
            }
        }

        public void SetLoadingBar(int min, int max, int now)
        {
            // Normalised fill; Loading passes min 0, max 10 and now 3, giving 0.3. The bar is
            // hidden when min equals max.
            float fillAmoutn = (float)(now - min) / (float)(max - min);

            var isDisplayProgress = min == max ? false : true;
            // Runs when the loading window is hidden, as it is during Loading's fade-in. The first
            // such call shows the bar full at 1; the next call sees a fill of 1 and hides it.
            if (_loadingWindow.activeSelf != isDisplayProgress && !_loadingWindow.activeSelf)
            {
                fillAmoutn = 1;
                isDisplayProgress = _loadingProgressImage.fillAmount != fillAmoutn ? true : false;
            }

            if (_loadingProgressObject.activeSelf != isDisplayProgress)
            {
                _loadingProgressObject.SetActive(isDisplayProgress);
            }
            if (_loadingProgressObject.activeSelf)
            {
                _loadingProgressImage.fillAmount = fillAmoutn;
                // The back image appears only when the fill is above zero.
                _loadingProgressBackImage.gameObject.SetActive(fillAmoutn > 0 ? true : false);
            }
        }
    }
}
