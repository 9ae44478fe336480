/*
 * Shows one CG thumbnail in the album as a button. SetData records the CG id, rebinds the click
 * handler and marks the thumbnail for reload, but only when the id changes. LoadAsset then fetches
 * the thumbnail through the scene; without a pending change it does nothing.
 */
namespace Allavo.View.Album
{
    using Amazing;
    using Amazing.Audio;
    using Allavo.Domain.Album;
    using Allavo.Domain.Core;
    using Allavo.Scene;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class AlbumContentsCGView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _thumbnailImage;
        /// <summary>
        /// -1 means no CG has been assigned yet.
        /// </summary>
        private int _cgId = -1;
        private AlbumScene _scene;
        private UnityEngine.UI.Button _button;
        /// <summary>
        /// Set by SetData and cleared by LoadAsset before loading, so each id change causes one
        /// load.
        /// </summary>
        private bool _reLoadAssetBundle;

        public void Initialize(AlbumScene scene)
        {
            this._scene = scene;
        }

        /// <summary>
        /// Runs the load on monoBehaviour, or on this view when none is given, and keeps the image
        /// hidden until the scene's callback supplies the sprite and makes it opaque.
        /// </summary>
        public IEnumerator LoadAsset(MonoBehaviour monoBehaviour = null)
        {
            if (this._reLoadAssetBundle)
            {
                this._reLoadAssetBundle = false;
                if (monoBehaviour == null)
                {
                    monoBehaviour = this;
                }
                this._thumbnailImage.sprite = null;
                this._thumbnailImage.color = Color.clear;
                yield return monoBehaviour.StartCoroutine(this._scene.LoadThumbnail(this._cgId, delegate (Sprite asset) {
                    this._thumbnailImage.sprite = asset;
                    this._thumbnailImage.color = Color.white;
                }));
            }
        }

        public void SetData(int cgId, Action<int> callback)
        {
            if ((this._cgId == -1) || (this._cgId != cgId))
            {
                this._cgId = cgId;
                this.Button.onClick.RemoveAllListeners();
                // The handler reads _cgId at click time rather than capturing the argument.
                this.Button.onClick.AddListener(delegate {
                    Singleton<AudioManager>.Instance.PlaySE(1, false, 0f, 0);
                    callback(this._cgId);
                });
                this._reLoadAssetBundle = true;
            }
        }

        /// <summary>
        /// Looks the Button up on first use and caches it.
        /// </summary>
        public UnityEngine.UI.Button Button
        {
            get
            {
                if (this._button == null)
                {
                    this._button = base.GetComponent<UnityEngine.UI.Button>();
                }
                return this._button;
            }
        }
    }
}
