/*
 * Sets a mask image color, shows or hides the character and loading window together, and writes a
 * random tip from master data into a text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
    /// <summary>
    /// ローディングのビュー。旧仕様。Canvasで使われいただけのもの。シェーダーでマスク特化させる予定が今のところないので死にプログラム
    /// </summary>
    public class LoadingView : MonoBehaviour
    {
        [SerializeField] private Image _maskImage = null;
        [SerializeField] private GameObject _mobObject = null;
        [SerializeField] private GameObject _loadingWindow = null;

        private Text _messageText;

        public void SetMaskImageColor(Color color)
        {
            _maskImage.color = color;
        }

        public void SetLoadingObjectActive(bool v)
        {
            // Both objects are toggled together, so neither can be shown without the other.
            _mobObject.SetActive(v);
            _loadingWindow.SetActive(v);
        }

        public void SetTipsRandom()
        {
            string message = Amazing.Singleton<Allavo.Domain.Core.MasterDataManager>.Instance.MasterTips.GetMessageRandom();
            _messageText.text = message;
        }
    }
}
