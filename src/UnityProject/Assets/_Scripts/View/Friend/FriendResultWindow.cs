/*
 * Shows a result message in a simple window: Show activates it and sets the text, and the close
 * button plays a sound and hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Core;

namespace Allavo.View.Friend
{
    /// <summary>
    /// フレンド検索 結果ビュー
    /// </summary>
    public class FriendResultWindow : ViewMonoBehaviour
    {

        /// <summary>
        /// 結果テキスト
        /// </summary>
        [SerializeField]
        private Text _resultText;
        
        /// <summary>
        /// 表示
        /// </summary>
        public void Show(string text)
        {
            gameObject.SetActive(true);
            // The window is activated before the text is set, so it appears holding the new
            // message.
            _resultText.text = text;
        }

        /// <summary>
        /// 隠す
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 閉じるボタンを押下したとき
        /// </summary>
        public void OnClickButtonClose()
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Constants.SE_BT_02);
            Hide();
        }

    }

}
