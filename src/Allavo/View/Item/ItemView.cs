/*
 * Draws one cell of the item grid in a mode chosen by the sign of objectId: a held object drawn by
 * CommonObjectView, a gray blank, or a heading tinted with a character's personal color.
 * Initialize wires the button once; on each click it opens the detail view with whatever type and
 * id the cell holds at that moment, so later SetObject calls need no rewiring. UpdateImage passes
 * an icon sprite on to the object view.
 */
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Item {
    // アイテム一覧の1マス (所持しているオブジェクト、空欄、キャラクター見出し)
    public class ItemView : ViewMonoBehaviour {
        [SerializeField] private GameObject _onObject;
        [SerializeField] private GameObject _offObject;
        [SerializeField] private ItemDetailView _itemDetailView;
        [SerializeField] private Button _button;
        [SerializeField] private Image _backOffImage;
        [SerializeField] private Text _backText;
        [SerializeField] private CommonObjectView _commonObjectView;

        private int _objectType = -1;
        private int _objectId = -1;

        public void Initialize() {
            this._button.onClick.RemoveAllListeners();
            this._button.onClick.AddListener(() => {
                this._itemDetailView.Open(this._objectType, this._objectId);
            });
        }

        // objectId: 0 は空欄、負の値はキャラクターIDの見出し
        public void SetObject(int objectType, int objectId) {
            this._objectType = objectType;
            this._objectId = objectId;

            this._onObject.SetActive(objectId > 0);
            this._offObject.SetActive(objectId <= 0);
            // Blank and heading cells disable the button, so the detail view opens only for
            // positive ids.
            this._button.enabled = objectId > 0;
            if (objectId > 0) {
                this._commonObjectView.SetObject(objectType, objectId, 0, true);
            }
            else if (objectId == 0) {
                this._backOffImage.color = Color.gray;
                this._backText.text = string.Empty;
            }
            else {
                // Headings store the character id negated, so -5 looks up character 5.
                MasterCharaRecord record = MasterDataManager.Instance.MasterChara.Find(-objectId);
                this._backOffImage.color = DefineColor.HexToColor(record.PersonalColor);
                this._backText.text = record.Name;
            }
        }

        public void UpdateImage(Sprite sprite) {
            this._commonObjectView.UpdateImage(sprite);
        }
    }
}
