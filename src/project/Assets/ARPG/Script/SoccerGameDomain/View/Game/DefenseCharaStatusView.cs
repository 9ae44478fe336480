/*
 * Shows the defending character's icon, name and defence value in the defence mini-game,
 * optionally with a helper character. SetHelpChara has to come before LoadCharaIcon: it stores the
 * helper and moves the helper icon 100 units down. LoadCharaIcon then loads both icons, or hides
 * the helper slot when there is no helper. SetDefenseStatusWithHelp swaps the name and value for
 * the combined total and starts a coroutine that slides the helper icon back up. IsEndHelpMove
 * reports when the slide is done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SoccerGameDomain = Allavo.Domain.SoccerGame;
using Amazing;
using Amazing.Unity;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// DefenseCharaStatusのビュークラス.
    /// </summary>
    public class DefenseCharaStatusView : ViewMonoBehaviour
    {
        #region Serialize Variable.

        /// <summary>
        /// SDキャラ画像ビュー.
        /// </summary>
        [SerializeField]
        private SdCharaObjectView _charaObjectView = null;

        /// <summary>
        /// ヘルプのキャライラスト.
        /// </summary>
        [SerializeField]
        private SdCharaObjectView _helpCharaObjectView = null;

        /// <summary>
        /// 名前表示テキスト.
        /// </summary>
        [SerializeField]
        private Text _textName = null;

        /// <summary>
        /// ステータス数値表示テキスト.
        /// </summary>
        [SerializeField]
        private Text _textStatus = null;

        /// <summary>
        /// ヘルプキャラとのステータス数値テキスト.
        /// </summary>
        [SerializeField]
        private Text _textHelpWithStatus = null;

        #endregion Serialize Variable.

        #region Variable.

        /// <summary>
        /// ヘルプキャラ情報.
        /// </summary>
        private SoccerGameDomain.DefenseHelpCharaData _helpChara;

        /// <summary>
        /// ヘルプキャラの元の座標.
        /// </summary>
        private Vector3 _originalhelpIcon;

        /// <summary>
        /// ヘルプを表示する演出が終了しているか.
        /// </summary>
        private bool _isEndHelpMove = false;

        #endregion Variable.

        #region Property

        /// <summary>
        /// ヘルプを表示する演出が終了しているか.
        /// </summary>
        public bool IsEndHelpMove
        {
            get{ return _isEndHelpMove; }
        }
        #endregion Property

        #region Public Method

        /// <summary>
        /// 読み込み終了チェック用関数.
        /// </summary>
        /// <returns>読み込んだかを判断したフラグ</returns>
        public bool IsLoadChara()
        {
            // With a helper set, loading counts as finished only once both icons have loaded.
            if(_helpChara != null)
            {
                return (_charaObjectView.IsLoad && _helpCharaObjectView.IsLoad);
            }
            return _charaObjectView.IsLoad;
        }
        
        /// <summary>
        /// ヘルプキャラをセットする.
        /// </summary>
        /// <param name="helpChara">ヘルプキャラ情報</param>
        public void SetHelpChara(SoccerGameDomain.DefenseHelpCharaData helpChara)
        {
            _helpChara = helpChara;
            // The layout position is recorded before the shift so that ComeInHelpChara can bring
            // the icon back to it. A second call would record the lowered position instead.
            _originalhelpIcon = _helpCharaObjectView.transform.localPosition;

            Vector3 helpIconPos = _helpCharaObjectView.transform.localPosition;
            // Only y changes: the icon is placed 100 units below its layout position.
            helpIconPos = new Vector3(helpIconPos.x, (helpIconPos.y - 100f), helpIconPos.z);
            _helpCharaObjectView.transform.localPosition = helpIconPos;

        }

        /// <summary>
        /// 画像のオブジェクトの更新.
        /// </summary>
        /// <param name="charaId">更新する値</param>
        public void LoadCharaIcon(int charaId)
        {
            _charaObjectView.LoadSdCharaImage(charaId, false, false);
            if (_helpChara != null)
            {
                _helpCharaObjectView.LoadSdCharaImage(_helpChara.HelpCharaId, false, false);
            }
            else
            {
                // Without a helper, the helper icon object is hidden.
                if (_helpCharaObjectView.gameObject.activeSelf)
                {
                    _helpCharaObjectView.gameObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// キャラクター名をセットします.
        /// </summary>
        /// <param name="name">キャラクター</param>
        public void SetCharaName(string name)
        {
            _textName.SetText(name);
        }

        /// <summary>
        /// ステータス数値をセットします.
        /// </summary>
        /// <param name="status">ディフェンスステータスの値</param>
        public void SetDefenseStatus(int status)
        {
            // The single-character view hides the combined-total text.
            _textHelpWithStatus.gameObject.SetActive(false);
            _textStatus.SetText("{0}  {1}", "ディフェンス", status);
        }

        /// <summary>
        /// ヘルプキャラとの合計ステータスを表示する.
        /// </summary>
        /// <param name="status">ディフェンスステータスの値</param>
        public void SetDefenseStatusWithHelp(int status)
        {
            // 名前とステータスを非表示にする
            _textName.gameObject.SetActive(false);
            // The name and the single value are hidden so that only the combined-total text shows.
            _textStatus.gameObject.SetActive(false);

            // ヘルプ表示のほうを表示する
            _textHelpWithStatus.gameObject.SetActive(true);
            _textHelpWithStatus.SetText("{0} {1}", "2人のディフェンス合計", status);

            // The slide-in returns the icon to the position recorded by SetHelpChara.
            StartCoroutine(ComeInHelpChara());
        }

        /// <summary>
        /// ヘルプキャラをイン演出.
        /// </summary>
        /// <returns> コルーチン </returns>
        private IEnumerator ComeInHelpChara()
        {
            // The icon moves up 4 units per frame, so from 100 units below it arrives in 25
            // frames.
            while (_helpCharaObjectView.transform.localPosition.y < _originalhelpIcon.y)
            {
                _helpCharaObjectView.transform.localPosition += Vector3.up * 4;
                yield return null;
            }
            // The flag is set here and is never cleared anywhere in this class.
            _isEndHelpMove = true;

            // Snaps to the exact recorded position in case the 4-unit steps overshoot it.
            if (_helpCharaObjectView.transform.localPosition != _originalhelpIcon)
            {
                _helpCharaObjectView.transform.localPosition = _originalhelpIcon;
            }
        }
        #endregion Public Method
    }
}
