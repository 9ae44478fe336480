using UnityEngine;
using UnityEngine.UI;

using Amazing;
using Amazing.Unity;


namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// CharaStatusのビュークラス.
    /// </summary>
    public class CharaStatusView : ViewMonoBehaviour
    {
        #region Serialize Variable.

        /// <summary>
        /// SDキャラ画像ビュー.
        /// </summary>
        [SerializeField]
        private SdCharaObjectView _charaObjectView = null;

        /// <summary>
        /// 名前表示テキスト.
        /// </summary>
        [SerializeField]
        private Text _textName = null;
	
		/// <summary>
        /// スコア数値表示テキスト.
        /// </summary>
        [SerializeField]
        private Text _textScore = null;

        /// <summary>
        /// ステータス数値テキスト.
        /// </summary>
        [SerializeField]
        private Text _textStatus = null;

        #endregion Serialize Variable.

        #region Public Method.

        /// <summary>
        /// 読み込み終了チェック用関数.
        /// </summary>
        /// <returns>読み込んだかを判断したフラグ</returns>
        public bool IsLoadChara()
        {
            // False until the image load started by LoadCharaIcon completes. Poll this before
            // showing the view.
            return _charaObjectView.IsLoad;
        }

        /// <summary>
        /// 画像のオブジェクトの更新.
        /// </summary>
        /// <param name="charaId">更新する値</param>
        public void LoadCharaIcon(int charaId)
        {
			_charaObjectView.LoadSdCharaImage(charaId, false, false);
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
        /// <param name="name">ステータスの名前</param>
        /// <param name="status">ステータスの値</param>
        public void SetStatus(string name, int status)
        {
            // The status name and value are separated by a single space.
            _textStatus.SetText("{0} {1}", name, status);
        }

        /// <summary>
        /// スコアをセットします.
        /// </summary>
        /// <param name="score">スコア数値表示テキスト</param>
        public void SetScore(int score)
        {
            // Shown with the fixed label "スコア" in front of the number.
            _textScore.SetText("スコア {0}", score);
        }
        #endregion Public Method.
    }
}
