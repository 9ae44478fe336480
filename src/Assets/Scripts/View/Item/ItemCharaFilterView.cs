/*
 * One cell of the character filter list. SetChara stores a type and a chara id, then shows that
 * chara's name and personal colour, or a fixed label in white for id -1. UpdateImage sets the
 * optional icon, and a click plays a sound and passes the stored type and id to the callback set
 * by Initialize.
 */
using System;
using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Item {
    public class ItemCharaFilterView : ViewMonoBehaviour {
        [SerializeField] private Image _image;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Text _nameText;
        
        private Action<int, int> _callback;
        private int _objectType = -1;
        private int _charaId = -1;
        
        public void Initialize(Action<int, int> callback) {
            this._callback = callback;
        }
        
        public void SetChara(int objectType, int charaId) {
            this._objectType = objectType;
            this._charaId = charaId;
            
            // -1 is the "all" entry. Any other id is looked up in MasterChara, and its Name and
            // its PersonalColor (a hex string) are used directly.
            if (this._charaId == -1) {
                this._nameText.text = "すべて";
                this._image.color = Color.white;
            }
            else {
                var masterChara = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
                this._nameText.text = masterChara.Name;
                this._image.color = DefineColor.HexToColor(masterChara.PersonalColor);
            }
        }

        public void UpdateImage(Sprite sprite) {
            if (this._iconImage == null) {
                return;
            }
            // A null sprite makes the icon fully transparent instead of leaving a plain white box.
            if (sprite == null) {
                this._iconImage.color = Color.clear;
            }
            else {
                this._iconImage.color = Color.white;
            }
            
            this._iconImage.sprite = sprite;
        }
        
        public void OnClickButton() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            // Initialize must have run first, because the callback field is invoked without a
            // check.
            this._callback(this._objectType, this._charaId);
        }

        /// <summary>
        /// Lets the list view skip sprite loading for cells whose prefab has no icon image.
        /// </summary>
        public bool IsIconImage {
            get {
                return this._iconImage != null;  
            }
        }
    }
}
