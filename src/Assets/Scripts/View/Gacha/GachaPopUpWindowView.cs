/*
 * Drives the confirmation popup for running a gacha. It offers either a roll/cancel choice, a
 * shop/close choice when the player cannot run it, or a single close button. While a gacha is
 * attached through _gacha, Update checks it once per second. If the gacha is no longer open, the
 * popup switches to an expiry message whose button reloads the Gacha scene. Clearing _gacha, which
 * Close and SetClosed both do, stops this check.
 */
using UnityEngine;
using UnityEngine.Events;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Gacha;
using Allavo.View.Gadget;

namespace Allavo.View.Gacha
{
    public class GachaPopUpWindowView : PopUpWindow
    {
        private Domain.Gacha.Gacha _gacha;
        /// <summary>
        /// Seconds left until the next once-per-second check. It starts at 0, so the first check
        /// runs on the first frame after a gacha is attached.
        /// </summary>
        private float _oneSecondCounter;

        /// <summary>
        /// 更新処理.
        /// </summary>
        private void Update()
        {
            // No gacha means no popup to watch, so the timer does not run.
            if (_gacha == null)
            {
                return;
            }

            _oneSecondCounter -= Time.deltaTime;

            if (_oneSecondCounter <= 0.0f)
            {
                // The counter is reset to a fixed 1.0 rather than incremented, so a long frame
                // does not queue up several checks.
                _oneSecondCounter = 1.0f;

                UpdateOneSecond();
            }
        }

        /// <summary>
        /// 初回初期化.
        /// </summary>
        public void Init()
        {
            // 初期化.
            Initialize();

            // 閉じておく.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ガチャ実行できるならポップアップを開く.
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="text"></param>
        /// <param name="rollCount"></param>
        /// <param name="callback"></param>
        public void OpenExecute(Domain.Gacha.Gacha gacha, string text, int rollCount, UnityAction callback)
        {
            // Attaching the gacha starts the per-second open check in Update.
            _gacha = gacha;

            SetButtonOne(false);
            SetWindowText(text);
            // The confirm label includes the roll count. For example, a count of 10 yields
            // "10回ガチャ！".
            SetTrueButtonText(rollCount.ToString() + "回ガチャ！");
            SetFalseButtonText("やめる");
            SetFalseOnClickCallback(() =>
            {
                UpdatePopUp(false);
            });
            // The caller's callback runs on confirm. The popup does not close itself on this path.
            SetTrueOnClickCallback(callback);

            // ポップアップを開く.
            UpdatePopUp(true);
        }

        /// <summary>
        /// ガチャ実行できないならポップアップを開く.
        /// </summary>
        /// <param name="gacha"></param>
        /// <param name="text"></param>
        /// <param name="isCost"></param>
        public void OpenNotExecute(Domain.Gacha.Gacha gacha, string text, bool isCost)
        {
            _gacha = gacha;
            // isCost false gives a two-button popup that offers the shop. isCost true gives a
            // single close button.
            if (isCost == false)
            {
                SetButtonOne(false);
                SetTrueButtonText("ショップへ");
                SetTrueOnClickCallback(() =>
                {
                    SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Shop");
                });
                SetFalseButtonText("閉じる");
                SetFalseOnClickCallback(
                    () =>
                    {
                        UpdatePopUp(false);
                    });
            }
            else
            {
                SetButtonOne(true);
                SetCloseButtonText("閉じる");
                SetCloseOnClickCallback(() =>
                {
                    UpdatePopUp(false);
                });
            }

            SetWindowText(text);
            // ポップアップを開く.
            UpdatePopUp(true);
        }

        /// <summary>
        /// ポップアップを閉じる.
        /// </summary>
        public void Close()
        {
            UpdatePopUp(false);
            // Clearing the gacha stops the per-second check while the popup is hidden.
            _gacha = null;
        }

        /// <summary>
        /// ガチャ終了時のポップアップを出す.
        /// </summary>
        private void SetClosed()
        {
            // ボタンを表示.
            SetButtonOne(false);

            // テキストを設定.
            SetWindowText("開催期限が終わりました\n更新してください");

            // ボタンOで閉じる.
            SetButtonOne(true);
            SetCloseButtonText("更新する");
            // Reloading the Gacha scene fetches fresh gacha data. This is the only way out of the
            // expiry popup.
            SetCloseOnClickCallback(() => { SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Gacha"); });

            // ポップアップを開く.
            UpdatePopUp(true);
            // Cleared so that the expiry popup is set up only once and not rebuilt every second.
            _gacha = null;
        }

        /// <summary>
        /// １秒更新処理.
        /// </summary>
        private void UpdateOneSecond()
        {
            // ガチャ更新.
            if (_gacha.IsOpen == false)
            {
                // _gacha is non-null here, because Update returns early when it is null.
                SetClosed();
            }
        }
    }
}
