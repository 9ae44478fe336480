/*
 * A panel that takes a migration code and a password. On execute it first waits for Unity IAP
 * initialization when a purchase receipt key exists, then calls MigrationExecuteAPI. The response
 * callback wipes PlayerPrefs and GlobalData and stores the new user id, view id, crypt key and IV.
 * After the request completes, the panel switches to its after layout and invokes the callback
 * given to Initialize.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Migration;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.Common
{
    public class MigrationExecuteView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _beforeArea;
        [SerializeField]
        private InputField _codeInputField;
        [SerializeField]
        private InputField _passInputField;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _executeButton;
        [SerializeField]
        private GameObject _afterArea;
        [SerializeField]
        private Button _closeButton;

        /// <summary>
        /// Set by Initialize and checked for null before use, so it is optional.
        /// </summary>
        private Action _callback;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(Action callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);

            ChangeBeforeView();
        }

        /// <summary>
        /// 実行前のビューに切り替える
        /// </summary>
        private void ChangeBeforeView()
        {
            _beforeArea.gameObject.SetActive(true);
            _cancelButton.gameObject.SetActive(true);
            _executeButton.gameObject.SetActive(true);

            _afterArea.gameObject.SetActive(false);
            _closeButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// 実行後のビューに切り替える
        /// </summary>
        private void ChangeAfterView()
        {
            _beforeArea.gameObject.SetActive(false);
            _cancelButton.gameObject.SetActive(false);
            _executeButton.gameObject.SetActive(false);

            _afterArea.gameObject.SetActive(true);
            _closeButton.gameObject.SetActive(true);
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
        /// 実行ボタンのクリックイベント
        /// </summary>
        public void OnClickExecuteButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.OK);

            // Both the code and the password are required; otherwise only the OK sound plays.
            if (string.IsNullOrEmpty(_codeInputField.text) || string.IsNullOrEmpty(_passInputField.text))
            {
                return;
            }

            StartCoroutine(MigrationExecuteCoroutine());
        }

        /// <summary>
        /// 閉じるボタンのクリックイベント
        /// </summary>
        public void OnClickCloseButton()
        {
            AudioManager.Instance.PlaySE(AudioID.SE.Cancel);

            gameObject.SetActive(false);
        }

        private IEnumerator MigrationExecuteCoroutine()
        {
            // UnityIAP関連のコルーチン
            if (PlayerPrefs.HasKey("PURCHASE_RECEIPT"))
            {
                // This check must come before the execute request, because its response callback
                // deletes all PlayerPrefs, including this key.
                yield return StartCoroutine(this.UnityIAPCoroutine());
            }

            // データ移行の実行
            yield return StartCoroutine(this.RequestMigrationExecuteAPI());
        }

        private IEnumerator UnityIAPCoroutine()
        {
            if (!UnityIAPManager.Instance.IsInitialized)
            {
                // Yields on the IAP manager's Initialize result, then polls every frame until
                // IsInitialized is true, with no timeout.
                yield return UnityIAPManager.Instance.Initialize();
                while (!UnityIAPManager.Instance.IsInitialized)
                {
                    yield return null;
                }
            }
        }

        private IEnumerator RequestMigrationExecuteAPI()
        {
            MigrationExecuteAPIRequest requestParam = new MigrationExecuteAPIRequest();
            requestParam.code = _codeInputField.text;
            requestParam.pass = _passInputField.text;

            var api = new MigrationExecuteAPI();
            api.Request(requestParam,
                (response) =>
                {
                    // 端末情報を更新する
                    PlayerPrefs.DeleteAll();
                    // Runs after PlayerPrefs.DeleteAll, so the only keys this code writes
                    // afterwards are the four for the new identity.
                    GlobalData.Instance.Cleanup();
                    PlayerPrefs.SetInt("UserId", response.userId);
                    PlayerPrefs.SetInt("ViewId", response.viewId);
                    PlayerPrefs.SetString("CryptKey", response.key);
                    PlayerPrefs.SetString("CryptIV", response.iv);
                    GlobalData.Instance.ClearUserMigration();
                }
            );

            while (!api.IsCompleted)
            {
                yield return null;
            }

            // Reached once the API completes, whether or not the response callback ran; the
            // callback below runs in the same way.
            ChangeAfterView();

            // データ移行を完了した時のコールバックの呼び出し
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
