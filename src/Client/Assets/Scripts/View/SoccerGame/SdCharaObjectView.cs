/*
 * Builds a small character figure from two parts. The head sprite is loaded asynchronously by id,
 * and the body sprite is picked from a sheet in Resources. LoadSdCharaImage chooses the sheet from
 * the character id and starts the head load. It also starts CallbackBody, which holds the body
 * back until the head callback sets IsLoad, the flag other views poll to know the figure is ready.
 * SetActionBodySprite reuses the sheet and body type from the last LoadSdCharaImage call, so it
 * must follow one.
 */
using System;
using System.Collections;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.SoccerGame;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    public class SdCharaObjectView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _imageHead = null;

        [SerializeField]
        private Image _imageBody = null;

        [SerializeField]
        private Image _actionHead = null;

        [SerializeField]
        private Image _actionBody = null;

        [SerializeField]
        private Image _imageShadow = null;

        /// <summary>
        /// Every sprite of the current body sheet, kept so SetActionBodySprite can pick a pose
        /// without reloading.
        /// </summary>
        private Sprite[] _sprites;

        private int _bodyType;

        private int _charaId;

        private bool _isLoad = false;

        public bool IsLoad
        {
            get
            {
                return this._isLoad;
            }
        }

        public void LoadSdCharaImage(int charaId, bool isAction = false, bool isGK = false)
        {
            this._charaId = charaId;
            // Cleared first so that pollers wait for this load. Head and body stay transparent
            // until their sprites arrive.
            this._isLoad = false;

            this._imageHead.color = Color.clear;
            this._imageBody.color = Color.clear;

            if (this._actionBody != null)
            {
                this._actionBody.gameObject.SetActive(false);
            }

            // The sheet defaults to 1, and later checks override earlier ones. Ids 15 to 17 always
            // end with sheet 2.
            this._bodyType = 1;
            if (this.IsNpcId(NpcCharacterStartID.JAKUSYOU_START))
            {
                this._bodyType = 3;
            }

            if (this.IsNpcId(NpcCharacterStartID.TYUKEN_START))
            {
                this._bodyType = 4;
            }

            if (this.IsNpcId(NpcCharacterStartID.KOKUSYOU_START))
            {
                this._bodyType = 2;
            }

            if (this.IsKokusyou())
            {
                this._bodyType = 2;
            }

            int imageId = this.GetImageMultipleId(isAction, isGK);

            GameAssetManager.Instance.LoadCharaSdHeadImage(
                this._charaId,
                this.CallbackHead);

            // The sheet number is zero-padded to five digits, so body type 3 gives
            // chara_body_00003.
            string path = string.Format("Textures/UI/SoccerGame/chara_body_{0:D5}", _bodyType);
            this._sprites = Resources.LoadAll<Sprite>(path);

            // For example, sheet 3 with the setup pose looks up chara_body_00003_5. Array.Find
            // gives null if no sprite has that name.
            string bodySpriteName = string.Format("chara_body_{0:D5}_{1}", this._bodyType, imageId);
            Sprite spriteBody = Array.Find(this._sprites, (sprite) => { return sprite.name.Equals(bodySpriteName); });
            StartCoroutine(this.CallbackBody(spriteBody));

            string shadowSpriteName = string.Format("chara_body_{0:D5}_{1}", this._bodyType, (int)SdCharaImageId.SHADOW);
            Sprite shadowSprite = Array.Find(this._sprites, (sprite) => { return sprite.name.Equals(shadowSpriteName); });
            this._imageShadow.sprite = shadowSprite;
        }

        /// <summary>
        /// Fills the separate action head and body images. The head is loaded again for the action
        /// head.
        /// </summary>
        public void SetActionBodySprite(bool isGK)
        {
            GameAssetManager.Instance.LoadCharaSdHeadImage(
                this._charaId,
                (Sprite asset) =>
                {
                    this._actionHead.color = Color.white;
                    this._actionHead.sprite = asset;
                });

            int imageId = this.GetImageMultipleId(true, isGK);

            string bodySpriteName = string.Format("chara_body_{0:D5}_{1}", this._bodyType, imageId);
            Sprite spriteBody = Array.Find(this._sprites, (sprite) => { return sprite.name.Equals(bodySpriteName); });

            this._actionBody.color = Color.white;
            this._actionBody.sprite = spriteBody;
        }

        /// <summary>
        /// The head's arrival is what marks the figure loaded. The body coroutine waits on this
        /// flag.
        /// </summary>
        private void CallbackHead(Sprite asset)
        {
            this._isLoad = true;
            this._imageHead.color = Color.white;
            this._imageHead.sprite = asset;
        }

        private IEnumerator CallbackBody(Sprite asset)
        {
            while (!this._isLoad)
            {
                yield return null;
            }

            this._imageBody.color = Color.white;
            this._imageBody.sprite = asset;
        }

        /// <summary>
        /// True when the id is one of four consecutive ids from the start value: start s matches s
        /// to s+3.
        /// </summary>
        private bool IsNpcId(NpcCharacterStartID npcIdStart)
        {
            int startId = (int)npcIdStart;
            for (int i = 0; i < 4; i++)
            {
                int npcId = startId + i;
                if (this._charaId == npcId)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsKokusyou()
        {
            if (this._charaId == 15 || this._charaId == 16 || this._charaId == 17)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Neither flag gives NORMAL_SETUP, action alone NORMAL_ACTION, goalkeeper alone GK_STAND,
        /// and both GK_ACTION. NORMAL_STAND is never returned here.
        /// </summary>
        private int GetImageMultipleId(bool isAction, bool isGK)
        {
            SdCharaImageId sdCharaImageId = SdCharaImageId.NORMAL_SETUP;

            // 10種類の連続する番号のどのテクスチャ画像かを識別する
            if (!isGK && isAction)
            {
                sdCharaImageId = SdCharaImageId.NORMAL_ACTION;
            }
            else if (isGK && !isAction)
            {
                sdCharaImageId = SdCharaImageId.GK_STAND;
            }
            else if (isGK && isAction)
            {
                sdCharaImageId = SdCharaImageId.GK_ACTION;
            }

            return (int)sdCharaImageId;
        }

        /// <summary>
        /// The values are the numeric suffixes of sprite names within a body sheet. SHADOW selects
        /// the shadow sprite.
        /// </summary>
        private enum SdCharaImageId : int
        {
            NORMAL_STAND = 0,
            NORMAL_ACTION = 1,
            GK_STAND = 2,
            GK_ACTION = 3,
            SHADOW = 4,

            NORMAL_SETUP = 5,       // 初期状態
        }
    }
}
