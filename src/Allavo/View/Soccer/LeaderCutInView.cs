/*
 * Shows the leader's cut-in for a match result: the costume illustration, one of three result
 * objects and the matching voice. A win, lose or draw setter must come first, because it stores
 * the character id and voice suffix that SetCutInCharaView, LoadVoice and PlayVoice read.
 * PlayVoice looks up the voice index for the same id and suffix that LoadVoice loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー結果のリーダーカットイン（勝ち・負け・引き分けの立ち絵とボイス）.
    /// </summary>
    public class LeaderCutInView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _charaImage = null;

        [SerializeField]
        private GameObject _winObject = null;

        [SerializeField]
        private GameObject _loseObject = null;

        [SerializeField]
        private GameObject _drawObject = null;

        /// <summary>
        /// 勝ち・負け・引き分けのボイス定義（キャラIDの後ろに付く番号）.
        /// </summary>
        [SerializeField]
        private string _winVoiceDefine = "040001";

        [SerializeField]
        private string _loseVoiceDefine = "040002";

        [SerializeField]
        private string _drawVoiceDefine = "040003";

        /// <summary>
        /// Set by SetCutIn; 0 until a result setter runs.
        /// </summary>
        private int _charaId;

        private string _voiceDefine;

        public void SetIsCutIn(bool isCutIn)
        {
            // Visibility is controlled through the whole GameObject.
            gameObject.SetActive(isCutIn);
        }

        public void SetWinCutIn(int charaId)
        {
            SetCutIn(charaId, _winVoiceDefine, _winObject);
        }

        public void SetLoseCutIn(int charaId)
        {
            SetCutIn(charaId, _loseVoiceDefine, _loseObject);
        }

        public void SetDrawCutIn(int charaId)
        {
            SetCutIn(charaId, _drawVoiceDefine, _drawObject);
        }

        /// <summary>
        /// リーダーの衣装の立ち絵を読み込む.
        /// </summary>
        public IEnumerator SetCutInCharaView()
        {
            Domain.Chara.Costume costume = GlobalData.Instance.CharaList.GetChara(_charaId).Costume;
            Sprite sprite = null;
            // The loader reports through a callback, so the loop polls each frame and keeps
            // waiting for as long as the sprite is null.
            GameAssetManager.Instance.LoadCharaCostumeImage(_charaId, costume.Month, costume.No, (asset) => { sprite = asset; });
            while (sprite == null)
            {
                yield return null;
            }
            _charaImage.sprite = sprite;
        }

        public IEnumerator LoadVoice()
        {
            // Yields the loader's enumerator, so the caller waits until it completes.
            yield return CriAudioAssetManager.Instance.LoadVOICE(_charaId, _voiceDefine);
        }

        /// <summary>
        /// カットインを出してボイスを再生.
        /// </summary>
        public void PlayVoice()
        {
            // The view is activated right before the voice plays.
            SetIsCutIn(true);
            Singleton<AudioManager>.Instance.PlayVOICE(CriAudioAssetManager.Instance.GetVoiceIndexFromCharaId(_charaId, _voiceDefine));
        }

        private void SetCutIn(int charaId, string voiceDefine, GameObject resultObject)
        {
            _charaId = charaId;
            _voiceDefine = voiceDefine;
            // Compared by reference, so exactly one of the three result objects stays active.
            _winObject.SetActive(resultObject == _winObject);
            _loseObject.SetActive(resultObject == _loseObject);
            _drawObject.SetActive(resultObject == _drawObject);
        }
    }
}
