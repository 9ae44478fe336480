/*
 * Shows one cell of the album category list in one of three forms. With a category and a non-zero
 * charaId it is a character album with icon, name and button; with charaId 0 it is a main-story
 * album button; with no category it is a movie entry. UpdateData picks the form and rebinds the
 * click handler each time, and Update keeps retrying the character icon until the scene returns a
 * sprite. A badge shows the number of new scenarios when it is above zero.
 */
namespace Allavo.View.Album
{
    using Amazing;
    using Amazing.Audio;
    using Allavo.Data.Master;
    using Allavo.Domain.Album;
    using Allavo.Domain.Core;
    using Allavo.Scene;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class AlbumCategoryDetailIcon : ViewMonoBehaviour
    {
        private AlbumScene _scene;
        [SerializeField]
        private GameObject _charaAlbumObject;
        [SerializeField]
        private Image _charaAlbumIcon;
        [SerializeField]
        private UnityEngine.UI.Button _charaAlbumButton;
        [SerializeField]
        private Text _charaAlbumNameText;
        [SerializeField]
        private GameObject _mainStoryAlbumObject;
        [SerializeField]
        private UnityEngine.UI.Button _mainStoryAlbumButton;
        [SerializeField]
        private GameObject _movieObject;
        [SerializeField]
        private GameObject _newScenarioNumObject;
        [SerializeField]
        private Text _newScenarioNumText;
        /// <summary>
        /// The icon starts fully transparent, so an empty image shows nothing until a sprite
        /// arrives.
        /// </summary>
        public void Initialize(AlbumScene scene)
        {
            this._scene = scene;
            this._charaAlbumIcon.color = Color.clear;
        }

        /// <summary>
        /// A null category gives the movie form and binds no handler. The new-scenario badge is
        /// hidden first and shown again only when the category's NewScenarioNum is above zero.
        /// </summary>
        public void UpdateData(AlbumCategory category, int charaId, Action<AlbumCategoryDetailIcon> callback = null)
        {
            this.Category = category;
            this._charaAlbumObject.SetActive((this.Category != null) && (charaId != 0));
            this._mainStoryAlbumObject.SetActive((this.Category != null) && (charaId == 0));
            this._movieObject.SetActive(this.Category == null);
            this._newScenarioNumObject.SetActive(false);
            if ((this.Category != null) && (charaId != 0))
            {
                this._charaAlbumIcon.sprite = this._scene.LoadCharaIcon(charaId);
                if (this._charaAlbumIcon.sprite != null)
                {
                    this._charaAlbumIcon.color = Color.white;
                }
                string str = string.Empty;
                // A character missing from the master data gets an empty name; the text is
                // assigned only when it differs.
                MasterCharaRecord record = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
                if (record != null)
                {
                    str = record.Name;
                }
                if (this._charaAlbumNameText.text != str)
                {
                    this._charaAlbumNameText.text = str;
                }
                this._charaAlbumButton.enabled = true;
                // Old listeners are removed first because UpdateData can run many times on the
                // same cell, and one click must fire only the latest callback.
                this._charaAlbumButton.onClick.RemoveAllListeners();
                this._charaAlbumButton.onClick.AddListener(delegate {
                    Singleton<AudioManager>.Instance.PlaySE(1, false, 0f, 0);
                    callback(this);
                });
                int num = category.NewScenarioNum;
                if (num > 0)
                {
                    this._newScenarioNumObject.SetActive(true);
                    this._newScenarioNumText.text = string.Format("{0}", num);
                }
            }
            else if (this.Category != null)
            {
                this._mainStoryAlbumButton.enabled = true;
                this._mainStoryAlbumButton.onClick.RemoveAllListeners();
                this._mainStoryAlbumButton.onClick.AddListener(delegate {
                    Singleton<AudioManager>.Instance.PlaySE(1, false, 0f, 0);
                    callback(this);
                });
                int num2 = category.NewScenarioNum;
                if (num2 > 0)
                {
                    this._newScenarioNumObject.SetActive(true);
                    this._newScenarioNumText.text = string.Format("{0}", num2);
                }
            }
        }

        /// <summary>
        /// Retries the icon each frame while a character category still has no sprite, since
        /// LoadCharaIcon can return null as UpdateData allows; the icon turns opaque once a sprite
        /// comes back.
        /// </summary>
        public void Update()
        {
            if (((this.Category != null) && (this.Category.CharaId != 0)) && (this._charaAlbumIcon.sprite == null))
            {
                this._charaAlbumIcon.sprite = this._scene.LoadCharaIcon(this.Category.CharaId);
                if (this._charaAlbumIcon.sprite != null)
                {
                    this._charaAlbumIcon.color = Color.white;
                }
            }
        }

        public AlbumCategory Category { get; private set; }
    }
}
