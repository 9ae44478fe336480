/*
 * Shows one character filter button: a label and tint chosen by character id, an optional icon,
 * and a tap that reports the stored type and id through the callback set in Initialize.
 */
using System;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Book
{
    public class BookCharaFilterView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Text _nameText;

        private Action<int, int> _callback;

        private int _objectType = -1;
        private int _charaId = -1;

        public bool IsIconImage { get { return _iconImage != null; } }

        public void Initialize(Action<int, int> callback)
        {
            _callback = callback;
        }

        public void SetChara(int objectType, int charaId)
        {
            _objectType = objectType;
            _charaId = charaId;
            // -1 and 0 are special entries with fixed labels and a white tint. Any other id reads
            // its name and hex personal colour from the master character record.
            if (charaId == -1)
            {
                _nameText.text = "すべて";
                _image.color = Color.white;
            }
            else if (charaId == 0)
            {
                _nameText.text = "汎用";
                _image.color = Color.white;
            }
            else
            {
                MasterCharaRecord master = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
                _nameText.text = master.Name;
                _image.color = DefineColor.HexToColor(master.PersonalColor);
            }
        }

        /// <summary>
        /// Does nothing when the view has no icon image. A null sprite makes the icon transparent
        /// instead of showing an empty white box.
        /// </summary>
        public void UpdateImage(Sprite sprite)
        {
            if(_iconImage == null)
              {return;}

            if (sprite == null)
            {
                _iconImage.color = Color.clear;
            }
            else
            {
                _iconImage.color = Color.white;
            }
            _iconImage.sprite = sprite;
        }

        /// <summary>
        /// Initialize must have set the callback before the first tap.
        /// </summary>
        public void OnClickButton()
        {
            Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)SEType.Tap);
            _callback(_objectType, _charaId);
        }
    }
}
