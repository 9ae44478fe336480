/*
 * Fills the bottom panel of the shoot screen with a character's icon, name and shoot status. The
 * icon stays transparent until the asynchronous asset load hands back its sprite. The three
 * setters are independent and can be called in any order.
 */
using Amazing.Unity;
using Allavo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// シュート画面の下部キャラ情報表示.
    /// </summary>
    public class ShootCharaStatusView : ViewMonoBehaviour
    {
        /// <summary> アイコン画像. </summary>
        [SerializeField]
        private Image _imageIcon;

        /// <summary> 名前テキスト. </summary>
        [SerializeField]
        private Text _textName;

        /// <summary> シュートステータステキスト. </summary>
        [SerializeField]
        private Text _textShootStatus;

        /// <summary>
        /// キャラクターのアイコン画像を読み込む.
        /// </summary>
        /// <param name="charaId">キャラクターID</param>
        public void LoadCharaIcon(int charaId)
        {
            // Hidden until the callback arrives, so the previous icon does not show while a new
            // one loads.
            this._imageIcon.color = Color.clear;
            GameAssetManager.Instance.LoadCharaIconImage(
                charaId,
                (Sprite asset) =>
                {
                    this._imageIcon.color = Color.white;
                    this._imageIcon.sprite = asset;
                });
        }

        /// <summary>
        /// キャラクター名を設定する.
        /// </summary>
        /// <param name="name">キャラクター名</param>
        public void SetCharaName(string name)
        {
            this._textName.SetText(name);
        }

        /// <summary>
        /// シュートステータスを設定する.
        /// </summary>
        /// <param name="status">シュートステータス</param>
        public void SetShootStatus(int status)
        {
            // The value follows a fixed label and two spaces. For example, 250 is shown after the
            // label as 250.
            this._textShootStatus.SetText("シュート  {0}", status);
        }
    }
}
