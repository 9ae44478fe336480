/*
 * Shows one emblem's details in a popup and lets the player make it their displayed emblem. Init
 * must run first: it wires the back buttons, prepares a nested confirmation popup and keeps the
 * sprite storage that SetEmblem passes to the embedded EmblemView. SetEmblem takes its text either
 * from the owned Emblem or, when that is null, from the master record for the id. SetChangeButton
 * then picks one of three layouts: a single back button, a greyed "in use" button, or an active
 * change button. The change button sends the request, and the response updates GlobalData, closes
 * this popup and opens the confirmation.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using Amazing;
    using Domain.Emblem;
    using UnityEngine.UI;
    using Allavo.Domain.Core;
    using Allavo.Infrastructure.WebAPI.Emblem;

    // 称号の詳細クラス
    public class EmblemDetailView : Gadget.PopUpWindow
    {
        [SerializeField]
        private EmblemView _emblemView = null;

        [SerializeField]
        private Gadget.PopUpWindow _confirmWindow = null;

        [SerializeField]
        private Image _imageTrueButton = null;

        [SerializeField]
        private GameObject _objectTrueButtonDecoration = null;

        /// <summary>
        /// Null means the player does not own the emblem; SetChangeButton and EmblemSetUserAPI both
        /// branch on or read this field.
        /// </summary>
        private Emblem _emblem = null;
        private EmblemSpriteStorage _spriteStorage = null;

        // 初期化
        public void Init(EmblemSpriteStorage spriteStorage)
        {
            this.Initialize();

            // The close button and the false button both read "back" and only hide the popup;
            // SetButtonOne in SetChangeButton decides which of them is shown.
            this.SetCloseButtonText("戻る", 20);
            this.SetCloseOnClickCallback(() =>
            {
                this.UpdatePopUp(false);
            });

            this.SetFalseButtonText("戻る", 20);
            this.SetFalseOnClickCallback(() =>
            {
                this.UpdatePopUp(false);
            });

            // The confirmation popup gets its fixed text and close handler once here;
            // CallbackEmblemSetUserAPI only opens it.
            _confirmWindow.Initialize();
            _confirmWindow.SetWindowText("称号を変更しました！\n監督詳細で確認できます", 20);
            _confirmWindow.SetButtonOne(true);
            _confirmWindow.SetCloseButtonText("閉じる", 20);
            _confirmWindow.SetCloseOnClickCallback(() =>
            {
                _confirmWindow.UpdatePopUp(false);
            });

            _spriteStorage = spriteStorage;
        }

        // ビューセット
        public void SetEmblem(int emblemId, Emblem emblem)
        {
            _emblem = emblem;
            // For an unowned emblem the rarity, name and description come from master data by
            // emblemId, and the null emblem makes EmblemView grey the panel and mask the name.
            if (emblem == null)
            {
                var masterEmblemRecord = MasterDataManager.Instance.MasterEmblem.Find(emblemId);
                // isDetail true keeps EmblemView from changing the new badge inside this popup.
                _emblemView.SetEmblemObject(emblem, masterEmblemRecord.rarity, masterEmblemRecord.name, _spriteStorage, true);
                this.SetWindowText(masterEmblemRecord.description, 20);
            }
            else
            {
                _emblemView.SetEmblemObject(emblem, emblem.Rarity, emblem.Name, _spriteStorage, true);
                this.SetWindowText(emblem.Description, 20);
            }

            // Must follow the assignment of _emblem, which it reads.
            this.SetChangeButton();
        }

        // 設定中か変更可能かチェックする
        private void SetChangeButton()
        {
            // Unowned emblems cannot be selected, so only the one-button layout is shown.
            if (_emblem == null)
            {
                this.SetButtonOne(true);
                return;
            }
            this.SetButtonOne(false);

            // 設定中の場合ボタン表示を変更する
            var userEmblemId = GlobalData.Instance.UserEmblem.EmblemId;
            // The emblem already set in GlobalData is shown as "in use": greyed, not interactable,
            // and given an empty callback in place of the change request.
            if (userEmblemId == _emblem.EmblemId) {
                if (_objectTrueButtonDecoration.activeSelf)
                {
                    _objectTrueButtonDecoration.SetActive(false);
                }

                this.SetTrueButtonText("設定中", 20);
                this.SetTrueButtonInteractable(false);
                this.SetTrueOnClickCallback(() => {});
                _imageTrueButton.color = Color.gray;
            }
            else
            {
                if (!_objectTrueButtonDecoration.activeSelf)
                {
                    _objectTrueButtonDecoration.SetActive(true);
                }

                this.SetTrueButtonText("変更", 20);
                this.SetTrueButtonInteractable(true);
                this.SetTrueOnClickCallback(this.EmblemSetUserAPI);
                _imageTrueButton.color = Color.white;
            }
        }

        // APIリクエスト
        private void EmblemSetUserAPI()
        {
            // Reachable only through the change button, which is wired only when _emblem is
            // non-null and differs from the current user emblem.
            var req = new EmblemSetUserAPIRequest();

            req.setEmblemId = _emblem.EmblemId;

            var api = new EmblemSetUserAPI();
            api.Request(req, this.CallbackEmblemSetUserAPI);
        }

        // レスポンス受取
        private void CallbackEmblemSetUserAPI(EmblemSetUserAPIResponse response)
        {
            // GlobalData is updated before anything else, so the next SetChangeButton sees this
            // emblem as the one in use.
            GlobalData.Instance.UpdateUserEmblem(response.userEmblem);

            this.UpdatePopUp(false);

            _confirmWindow.UpdatePopUp(true);
        }
    }
}
