/*
 * Screen for download progress. StartDownload shows it with an empty bar on a 0 to 1 range and
 * blank text. Callers then push values through SetProgress and SetProgressText, and EndDownload
 * hides it.
 */
using Amazing.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Title
{
    /// <summary>
    /// ダウンロード中を表現するスクリーン
    /// </summary>
    public class DownloadScreen : ViewMonoBehaviour
    {
        /// <summary> ダウンロードの進捗 </summary>
        [SerializeField]
        private Slider _progress;

        /// <summary> ダウンロードの進捗（テキストで） </summary>
        [SerializeField]
        private Text _progressText;

        /// <summary>
        /// ダウンロード開始
        /// </summary>
        public void StartDownload()
        {
            gameObject.SetActive(true);
            SetProgress(0.0f, 0.0f, 1.0f);
            SetProgressText(string.Empty);
        }

        /// <summary>
        /// ダウンロード終了
        /// </summary>
        public void EndDownload()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 進捗を取得する
        /// </summary>
        public float GetProgress()
        {
            return _progress.value;
        }

        /// <summary>
        /// 進捗をセット
        /// </summary>
        public void SetProgress(float now, float min, float max)
        {
            // The bar is hidden when min equals max, because such a range has no span to show;
            // StartDownload passes 0 and 1, so the bar appears.
            _progress.gameObject.transform.gameObject.SetActive(min != max);

            _progress.minValue = min;
            _progress.maxValue = max;
            _progress.value = now;
        }

        /// <summary>
        /// プログレスバーのON/OFF
        /// </summary>
        /// <param name="active"></param>
        public void SetProgressActive(bool active)
        {
            // Overrides the visibility chosen by SetProgress until the next SetProgress call.
            _progress.gameObject.transform.gameObject.SetActive(active);
        }

        /// <summary>
        /// 進捗テキストを更新.
        /// </summary>
        public void SetProgressText(string text)
        {
            _progressText.text = text;
        }

        /// <summary>
        /// 進捗テキストを取得.
        /// </summary>
        public string GetProgressText()
        {
            return _progressText.text;
        }
    }
}
