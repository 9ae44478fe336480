/*
 * Base class for screen parts. It caches its RectTransform on first read and names the shared
 * decide and cancel sounds, numbered from 1.
 */
using UnityEngine;

namespace Amazing
{
    // 画面部品の基底クラス
    public class ViewMonoBehaviour : MonoBehaviour
    {
        // 画面部品共通の効果音
        public enum kSE
        {
            DECIDE = 1,
            CANCEL,
        }

        private RectTransform _rectTransform;

        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }
    }
}
