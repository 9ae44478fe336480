/*
 * Shows one character's icon, name and dribble value in a status panel; the icon is shown only
 * after its sprite has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Core;

namespace Allavo.View.SoccerGame
{
	public class DribbleCharaStatusView : Amazing.ViewMonoBehaviour
	{
        [SerializeField] private Image _imageIcon = null;
        [SerializeField] private Text _textName = null;
        [SerializeField] private Text _textDribbleStatus = null;

        /// <summary>
        /// Loads the chara icon.
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        public void LoadCharaIcon(int charaId)
        {
            // The icon stays invisible until the load callback supplies the sprite and restores a
            // white tint.
            _imageIcon.color = Color.clear;
            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (Sprite asset) =>
            {
                _imageIcon.color = Color.white;
                _imageIcon.sprite = asset;
            });
        }

        /// <summary>
        /// Sets the name of the chara.
        /// </summary>
        /// <param name="name">Name.</param>
        public void SetCharaName(string name)
        {
            _textName.SetText(name);
        }

        /// <summary>
        /// ドリブルステータスセット.
        /// </summary>
        /// <param name="status">Status.</param>
        public void SetDribbleStatus(int status)
        {
            _textDribbleStatus.SetText("ドリブル  {0}", status);
        }
    }
}
