/*
 * Wraps a ScrollManager for the album category list. Initialize sizes it from the visible height
 * and wires the callbacks, AddObject passes categories on as item data, and StartScroll begins
 * from the top. Each created AlbumCategoryDetailIcon receives the scene, and the update callback
 * maps each item onto an icon.
 */
namespace Allavo.View.Album
{
    using Allavo.Domain.Album;
    using Allavo.Domain.Gadget;
    using Allavo.Scene;
    using System;
    using UnityEngine;

    public class AlbumCategoryListView : ViewMonoBehaviour
    {
        [SerializeField]
        private ScrollManager _scrollManager;
        private AlbumScene _scene;

        public void AddObject(AlbumCategory category, bool update = false)
        {
            this._scrollManager.AddObject(category, update);
        }

        public void CallUpdateCallbackAll()
        {
            this._scrollManager.CallUpdateCallbackAll();
        }

        public void Initialize(AlbumScene scene)
        {
            this._scene = scene;
            // maxRows is how many rows fit: height minus both end spacings, divided by row height
            // plus top and bottom margins, rounded down. Example: height 600, spacings 20 and 20,
            // row 100 with margins 10 and 10 gives floor(560 / 120) = 4.
            float height = this._scrollManager.rectTransform.rect.height;
            int maxRows = Mathf.FloorToInt((height - (this._scrollManager.SpacingLeftTop + this._scrollManager.SpacingRightBottom)) / (this._scrollManager.BaseSizeVector.y + this._scrollManager.Top + this._scrollManager.Bottom));
            this._scrollManager.SetMaxRows(maxRows);
            this._scrollManager.Initialize(maxRows * 11, 2, delegate (GameObject obj) {
                AlbumCategoryDetailIcon component = obj.GetComponent<AlbumCategoryDetailIcon>();
                component.Initialize(this._scene);
            }, null);
            // A null item turns the cell into its movie form, since UpdateData with a null
            // category shows only the movie object.
            this._scrollManager.SetUpdateCallback(delegate (GameObject obj, object objParam) {
                AlbumCategoryDetailIcon component = obj.GetComponent<AlbumCategoryDetailIcon>();
                if (objParam != null)
                {
                    AlbumCategory category = (AlbumCategory) objParam;
                    component.UpdateData(category, category.CharaId, new Action<AlbumCategoryDetailIcon>(this._scene.OnClickCategory));
                }
                else
                {
                    component.UpdateData(null, -1, null);
                }
            });
        }

        /// <summary>
        /// Resets the scroll position to 0 first so every start begins from the top.
        /// </summary>
        public void StartScroll()
        {
            this._scrollManager.SetScrollPos(0f);
            this._scrollManager.StartScroll();
        }
    }
}
