/*
 * A panel for issuing a data-migration code. When GlobalData holds no created code it shows a
 * password input; otherwise it shows the code, the password and the expiry time. The create button
 * sends the entered password through MigrationCreateAPI in a coroutine. The response callback
 * stores the returned migration in GlobalData, and Refresh then redraws the panel from GlobalData.
 * Cancel and close only hide the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Core;
using Allavo.Domain.Migration;
using Allavo.Infrastructure.WebAPI.Migration;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.Common
{
    public class MigrationCreateView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _passInputArea;
        [SerializeField]
        private InputField _passInputField;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _createButton;
        [SerializeField]
        private GameObject _codeArea;
        [SerializeField]
        private Text _codeText;
        [SerializeField]
        private GameObject _passArea;
        [SerializeField]
        private Text _passText;
        [SerializeField]
        private GameObject _validTimeArea;
        [SerializeField]
        private Text _validTimeText;
        [SerializeField]
        private Button _closeButton;

        public void Show()
        {
            gameObject.SetActive(true);
            Refresh();
        }

        public void Refresh()
        {
            UserMigration migration = GlobalData.Instance.UserMigration;

            // A null migration is treated like one with no code. The two layouts are exact
            // opposites, so each branch must set every element.
            if (migration == null || !migration.IsCodeCreated())
            {
                _passInputArea.gameObject.SetActive(true);
                _cancelButton.gameObject.SetActive(true);
                _createButton.gameObject.SetActive(true);

                _codeArea.gameObject.SetActive(false);
                _passArea.gameObject.SetActive(false);
                _validTimeArea.gameObject.SetActive(false);
                _closeButton.gameObject.SetActive(false);
            }
            else
            {
                _passInputArea.gameObject.SetActive(false);
                _cancelButton.gameObject.SetActive(false);
                _createButton.gameObject.SetActive(false);

                _codeArea.gameObject.SetActive(true);
                _passArea.gameObject.SetActive(true);
                _validTimeArea.gameObject.SetActive(true);
                _closeButton.gameObject.SetActive(true);

                _codeText.text = migration.Code;
                _passText.text = migration.Pass;
                // ValidTime goes through TimeUtil.ToDateTimeOffset and is shown as year/month/day
                // hour:minute:second.
                var validTime = TimeUtil.ToDateTimeOffset(migration.ValidTime);
                _validTimeText.text = string.Format("{0:yyyy/MM/dd HH:mm:ss}", validTime);
            }
        }

        /// <summary>
        /// キャンセルボタンのクリックイベント
        /// </summary>
        public void OnClickCancelButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.Cancel);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// 発行ボタンのクリックイベント
        /// </summary>
        public void OnClickCreateButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.OK);

            // With an empty password, the OK sound still plays but no request is sent and no
            // message is shown.
            if (string.IsNullOrEmpty(_passInputField.text))
            {
                return;
            }

            StartCoroutine(RequestMigrationCreateAPI());
        }

        /// <summary>
        /// 閉じるボタンのクリックイベント
        /// </summary>
        public void OnClickCloseButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.Cancel);

            gameObject.SetActive(false);
        }

        private IEnumerator RequestMigrationCreateAPI()
        {
            MigrationCreateAPIRequest requestParam = new MigrationCreateAPIRequest();
            requestParam.pass = _passInputField.text;

            var api = new MigrationCreateAPI();
            // Only the callback writes the new migration into GlobalData; Refresh below shows
            // whatever GlobalData holds once the API reports completion.
            api.Request(requestParam,
                (response) =>
                {
                    // データ移行用データを更新する
                    GlobalData.Instance.UpdateUserMigration(response.migration);
                }
            );

            // Polls once per frame until the API reports completion, with no timeout.
            while (!api.IsCompleted)
            {
                yield return null;
            }

            // If the callback did not update GlobalData, Refresh shows the same layout as before.
            Refresh();
        }
    }
}
