/*
 * Shows one mob character's icon on the result screen and reports to SoccerResultCharacterView
 * once the icon sprite has been set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;

namespace Allavo.View.Soccer {
    public class SoccerResultMob : MonoBehaviour {
        [SerializeField] private Image _charaIconImage;

        private bool _isLoadedIcon = false;

        public void Initialize(int charaId ,SoccerResultCharacterView resultView) {
            // Clears the loaded flag before starting, so a repeated call waits for its own load.
            _isLoadedIcon = false;
            StartCoroutine(LoadAsset(charaId, resultView));
        }

        /// <summary>
        /// Requests the icon, then yields a frame at a time until the callback fires; CountingReady
        /// is called once for each load.
        /// </summary>
        private IEnumerator LoadAsset(int charaId, SoccerResultCharacterView resultView) {
            GameAssetManager.Instance.LoadCharaIconImage(charaId, asset => {
                _charaIconImage.sprite = asset;
                _isLoadedIcon = true;
            });

            // Loadが終わるまで待機
            while (!_isLoadedIcon) {
                yield return null;
            }

            resultView.CountingReady();
        }
    }
}
