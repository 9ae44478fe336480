/*
 * Popup listing the emblems gained on a result screen. Init sets up a single close button and
 * loads a sprite storage of its own. CleanUp destroys the previous entries and moves the content
 * back to the top, and SetEmblemObject creates one EmblemView per Emblem under the content.
 * Calling CleanUp before SetEmblemObject keeps entries from an earlier result from piling up.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using Amazing;
    using System.Collections.Generic;
    using Allavo.Domain.Emblem;
    using Allavo.Domain.Core;

    // リザルトで取得した称号のポップアウト
    public class ResultGetEmblemPopUpWindowViw : Gadget.PopUpWindow
    {        
        private const string _bronzIconSpriteName = "ui_emblem_bronze_icon";
        private const string _bronzPanelSpriteName = "ui_emblem_bronze_panel";
        private const string _silverIconSpriteName = "ui_emblem_silver_icon";
        private const string _silverPanelSpriteName = "ui_emblem_silver_panel";
        private const string _goldIconSpriteName = "ui_emblem_gold_icon";
        private const string _goldPanelSpriteName = "ui_emblem_gold_panel";
        private const string _platinumIconSpriteName = "ui_emblem_platinum_icon";
        private const string _platinumPanelSpriteName = "ui_emblem_platinum_panel";

        [SerializeField]
        private EmblemView _prefab = null;

        [SerializeField]
        private GameObject _contents = null;

        private EmblemSpriteStorage _spriteStorage = null;

        // 初期化
        public void Init()
        {
            this.Initialize();
            this.SetButtonOne(true);

            this.SetCloseButtonActive(true);
            this.SetCloseOnClickCallback(()=>
                {
                    this.UpdatePopUp(false);
                });

            _spriteStorage = new EmblemSpriteStorage();
            _spriteStorage.LoadSprites();
        }

        // クリーンナップ
        public void CleanUp()
        {
            ObjectUtility.DeleteChildAll(_contents);
            // Only y is reset to 0 so the list starts at the top; x and z are kept.
            var position = _contents.transform.localPosition;
            position.y = 0;
            _contents.transform.localPosition = position;
        }

        // 称号情報セット
        public void SetEmblemObject(List<Emblem> emblemList)
        {
            // An empty list adds no entries.
            var count = emblemList.Count;
            for (int i = 0; i < count; i++)
            {
                var go = UIUtil.Instantiate<EmblemView>(_prefab, _contents.transform, false);

                var emblem = emblemList[i];
                // These emblems are all non-null, so each shows as owned with its name; the badge
                // is hidden and the click disabled because the entries are for display only.
                go.SetEmblemObject(emblem, emblem.Rarity, emblem.Name, _spriteStorage);
                go.HideNewIcon();
                go.SetButton(null);
            }
        }
    }
}
