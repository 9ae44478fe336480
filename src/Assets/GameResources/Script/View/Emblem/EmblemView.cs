/*
 * Displays one emblem panel in the list, the detail popup and the result popup. SetEmblemObject
 * decides ownership from whether the Emblem is null. Owned panels are white with the real name,
 * and unowned ones are grey with a masked name. Outside detail mode the new badge follows
 * Emblem.NewFlag. SetButton wires a click that opens the detail popup with the id and Emblem
 * stored here, so SetEmblemId and SetEmblemObject must run before a click.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using Amazing;
    using Amazing.Unity;
    using Allavo.Domain.Emblem;
    using UnityEngine.UI;

    // 称号ビュー
    public class EmblemView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _imagePanel = null;

        [SerializeField]
        private Image _imageRarityIcon = null;

        [SerializeField]
        private Text _textName = null;

        [SerializeField]
        private Button _buttonPanel = null;

        [SerializeField]
        private GameObject _imageNewIcon = null;

        // 称号は取得済みか
        private bool _isGetEmblem = false;

        // 称号の希少度
        private int _rarity = 0;

        // 称号ID
        private int _emblemId = 0;

        // 称号オブジェクト
        private Emblem _emblem = null;

        // プロパティ
        public bool IsGetEmblem
        {
            get { return _isGetEmblem; }
        }

        public int EmblemRarity
        {
            get { return _rarity; }
        }

        // 称号IDセット
        public void SetEmblemId(int emblemId)
        {
            _emblemId = emblemId;
        }

        // ビューセット
        public void SetEmblemObject(Emblem emblem, int rarity, string name, EmblemSpriteStorage storage, bool isDetail = false)
        {
            _emblem = emblem;
            _rarity = rarity;
            _isGetEmblem = emblem == null ? false : true;

            // Sprites are chosen by rarity even for unowned emblems, so their rarity stays
            // visible.
            _imagePanel.color = _isGetEmblem?Color.white:Color.gray;
            _imagePanel.sprite = storage.GetPanelSprite(rarity);
            _imageRarityIcon.sprite = storage.GetIconSprite(rarity);
            // Unowned emblems show a fixed placeholder in place of the name.
            var emblemName = _isGetEmblem?name:"？？？？？";
            _textName.SetText("{0}", emblemName);

            // In detail mode the badge is left as it is in both branches: SetNewIconActive returns
            // at once, and the unowned branch is skipped.
            if (_isGetEmblem)
            {
                this.SetNewIconActive(isDetail);
            }
            else 
            {
                if (!isDetail && _imageNewIcon.activeSelf) {
                    _imageNewIcon.SetActive(false);
                }
            }
        }

        private void SetNewIconActive(bool isDetail)
        {
            if (isDetail){
                return;
            }

            // NewFlag is an int compared with FlagState.True; _emblem is non-null here because
            // this is only called for owned emblems.
            if (_emblem.NewFlag == (int)FlagState.True)
            {
                if (!_imageNewIcon.activeSelf)
                {
                    _imageNewIcon.SetActive(true);
                }
            }
            else 
            {
                if (_imageNewIcon.activeSelf) {
                    _imageNewIcon.SetActive(false);
                }
            }
        }

        public void HideNewIcon()
        {
            if (_imageNewIcon.activeSelf) {
                _imageNewIcon.SetActive(false);
            }
        }

        // ボタンセット
        public void SetButton(EmblemDetailView detailView)
        {
            if (detailView == null)
            {
                // With no detail view the Button component is disabled so the panel cannot be
                // clicked, as in the result popup.
                _buttonPanel.enabled = false;
                return;
            }

            _buttonPanel.enabled = true;
            // SetButton runs every time a row is bound, so old listeners are removed to keep one
            // click opening the detail once.
            _buttonPanel.onClick.RemoveAllListeners();
            _buttonPanel.onClick.AddListener(()=>
                {
                    // The fields are read at click time, so the click uses the emblem most
                    // recently set on this view.
                    detailView.SetEmblem(_emblemId, _emblem);
                    detailView.UpdatePopUp(true);
                });
        }

        public void SetAcitve(bool isActive)
        {
            if (this.gameObject.activeSelf == isActive) {
                return;
            }

            this.gameObject.SetActive(isActive);
        }
    }
}
