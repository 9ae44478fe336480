/*
 * Shows one skill cut-in panel. SetupSkill fills the image and two texts and resets the play
 * flags. ReserveCutInAnimation marks a pending play. PlayCutInAnimation places the panel by its
 * index among skkillNum panels, shows it, and starts a fade-out plus, for more than four panels,
 * an upward scroll. The reserve and played flags only decide whether CancelCutInAnimation records
 * a cancel. Once _isCancel is set, a pending play is skipped and each running coroutine stops at
 * its next check. FadeOut waits, then runs the assigned animator controller or a manual
 * fade-and-rise, and finally deactivates the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    ///     試合結果画面のスキル発動演出の画像、名前、説明のビュー
    /// </summary>
    public class SoccerGameSkillCutInView : ViewMonoBehaviour
    {
        /// <summary>
        ///     キャラクターの画像
        /// </summary>
        [SerializeField]
        private Image _charaImage;

        /// <summary>
        ///     キャラクターの名称
        /// </summary>
        [SerializeField]
        private Text _nameText;

        /// <summary>
        ///     キャラクターの説明文
        /// </summary>
        [SerializeField]
        private Text _infoText;

        /// <summary>
        ///     CanvasGroup
        /// </summary>
        [SerializeField]
        private CanvasGroup _group;

        /// <summary>
        ///     アニメーター
        /// </summary>
        [SerializeField]
        private Animator _animator;

        /// <summary>
        ///     表示する際のアニメーター
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController _animatiorController;

        /// <summary>
        ///     設定が完了したか
        /// </summary>
        [SerializeField]
        private bool _isSetupEnd;

        /// <summary>
        ///     再生リクエストフラグ
        /// </summary>
        [SerializeField]
        private bool _isReserve;

        /// <summary>
        ///     再生済みフラグ
        /// </summary>
        [SerializeField]
        private bool _isPlayed;

        /// <summary>
        ///     演出をキャンセルするフラグ
        /// </summary>
        [SerializeField]
        private bool _isCancel;

        /// <summary>
        ///     1度のカットインで表示する画像の数
        /// </summary>
        private const int DISPLAY_CUTIN_NUM = 4;

        /// <summary>
        ///     カットインのウィンドウの高さ
        /// </summary>
        private const float CUTIN_WINDOW_HEIGHT = 132.0f;

        /// <summary>
        ///     設定が完了したかを取得します
        /// </summary>
        public bool IsSetupEnd
        {
            get
            {
                return this._isSetupEnd;
            }
        }

        /// <summary>
        ///     スキル情報を設定する
        /// </summary>
        /// <param name="image">スキルを持つキャラクターの画像</param>
        /// <param name="nameStr">スキルを持つキャラクターのスキル名称</param>
        /// <param name="infoStr">スキルの説明文</param>
        public void SetupSkill(Sprite image, string nameStr, string infoStr)
        {
            this._charaImage.sprite = image;
            this._nameText.text = nameStr;
            this._infoText.text = infoStr;
            this._isSetupEnd = true;

            // Clearing the cancel flag here lets a panel be reused after an earlier cancel.
            this._isCancel = false;
            this._isPlayed = false;
            this._isReserve = false;
        }

        /// <summary>
        ///     カットイン時の演出を予約する
        /// </summary>
        public void ReserveCutInAnimation()
        {
            this._isReserve = true;
        }

        /// <summary>
        ///     カットイン時の演出を再生する
        /// </summary>
        /// <param name="index">何人目か</param>
        /// <param name="skkillNum">スキルが何名分あるか</param>
        public void PlayCutInAnimation(int index = 0, int skkillNum = 1)
        {
            // A cancel recorded while the panel was only reserved, such as during the group's
            // stagger delay, makes this call do nothing.
            if (this._isCancel)
            {
                return;
            }
            this.SetPosition(index, skkillNum);
            this.gameObject.SetActive(true);

            this.StartCoroutine(this.FadeOut(skkillNum));

            // The scroll is needed only when the panels exceed the four slots that fit.
            bool isMoveOut = skkillNum > DISPLAY_CUTIN_NUM;
            if(isMoveOut)
            {
                this.StartCoroutine(this.MoveOut(index, skkillNum));
            }

            this._isReserve = false;
            this._isPlayed = true;
        }

        /// <summary>
        ///     位置を設定する
        /// </summary>
        /// <param name="index">何人目か</param>
        /// <param name="skkillNum">スキルが何名分あるか</param>
        private void SetPosition(int index, int skkillNum)
        {
            Vector3 pos = this.transform.localPosition;

            // 4名分くらいまでは等配置
            if (skkillNum <= DISPLAY_CUTIN_NUM)
            {
                // -ベース-
                float posY = 0.0f;

                // 偶数
                if(skkillNum > 1 && skkillNum % 2 == 0)
                {
                    posY = CUTIN_WINDOW_HEIGHT * 0.5f;
                }

                // 2以上なら
                posY += Mathf.FloorToInt((skkillNum - 1) * 0.5f) * CUTIN_WINDOW_HEIGHT;

                // 現在の人数分マイナス
                posY -= index * CUTIN_WINDOW_HEIGHT;

                // For four panels or fewer, the offsets centre the stack 132 apart and are added
                // to the panel's current y. Two panels give 66 and -66; three give 132, 0 and
                // -132; four give 198, 66, -66 and -198.
                pos.y += posY;

            }
            // 大人数
            else if (skkillNum > DISPLAY_CUTIN_NUM)
            {
                // For more than four panels, y is set absolutely at 129 apart: index 0 at 193.5,
                // index 1 at 64.5, index 4 at -322.5. MoveOut later lifts the stack.
                pos.y = 193.5f - index * 129f;
            }

            this.transform.localPosition = pos;
        }

        /// <summary>
        ///     カットイン時の演出をキャンセルする
        /// </summary>
        public void CancelCutInAnimation()
        {
            // Only a reserved or already played panel records the cancel. An idle panel is left
            // unchanged, so a later play still runs.
            if (this._isPlayed || this._isReserve)
            {
                this._isCancel = true;
            }
        }

        /// <summary>
        ///     徐々にフェードアウトさせるコルーチン
        /// </summary>
        /// <param name="skkillNum">スキルが何名分あるか</param>
        private IEnumerator FadeOut(int skkillNum)
        {
            // Display time grows 0.1 s per panel, giving 1.9 s for four. WaitCoroutine rounds up
            // to 0.1 s steps and returns early on cancel.
            yield return this.WaitCoroutine(1.5f + skkillNum * 0.1f);

            // キャンセルされていない
            if (!this._isCancel)
            {
                // アニメーターが設定されたか
                this._animator.runtimeAnimatorController = this._animatiorController;
                // The controller is assigned before the null check, so a null field also clears
                // the animator's controller and the manual fade is used instead.
                if (this._animatiorController != null)
                {
                    // Layer 0's normalizedTime is polled every 0.1 s until it reaches 1 or a
                    // cancel arrives.
                    this._animator.Play(0);
                    // アニメーション終わるまで待つ
                    float normalizedTime = 0.0f;
                    do
                    {
                        yield return new WaitForSeconds(0.1f);
                        AnimatorStateInfo info = this._animator.GetCurrentAnimatorStateInfo(0);
                        normalizedTime = info.normalizedTime;
                        if (this._isCancel)
                        {
                            break;
                        }
                    } while (normalizedTime < 1.0f);
                }
                else
                {
                    // アニメーターの代わり用
                    Vector3 pos = this.transform.localPosition;

                    float addY = 0.1f;
                    float alpha = this._group.alpha;
                    while (alpha > 0.0f)
                    {
                        // Alpha drops 0.15 per frame, so from 1.0 it takes 7 frames, clamped at 0
                        // on the last. The upward step starts at 0.1 and grows by 1.63 each frame,
                        // rising about 4.7 units over those 7 frames.
                        alpha -= 0.15f;
                        if (alpha < 0.0f)
                        {
                            alpha = 0.0f;
                        }
                        this._group.alpha = alpha;

                        pos.y += addY;
                        addY *= 1.63f;

                        this.transform.localPosition = pos;

                        yield return null;

                        if (this._isCancel)
                        {
                            break;
                        }
                    }
                }
            }
            // Reached both after a finished fade and after a cancel, so the panel is hidden in
            // both cases.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        ///     上方向に移動させるコルーチン
        /// </summary>
        /// <param name="index">何人目か</param>
        /// <param name="skkillNum">スキルが何名分あるか</param>
        private IEnumerator MoveOut(int index, int skkillNum)
        {
            float allDisplaySeconds = skkillNum * 0.1f;
            // Earlier panels wait longer so that all panels start scrolling together. With 6
            // panels, index 0 waits 0.6 + 0.5 s and index 5 waits 0.1 + 0.5 s. Adding the group's
            // 0.1 s stagger per index gives the same 1.1 s for each.
            float waitSeconds = allDisplaySeconds - index * 0.1f;

            // 待機
            yield return this.WaitCoroutine(waitSeconds + 0.5f);

            if (this._isCancel)
            {
                yield break;
            }

            // 移動量
            float moveDis = (skkillNum - DISPLAY_CUTIN_NUM) * CUTIN_WINDOW_HEIGHT;
            // The scroll distance is the overflow beyond four panels. Six panels give (6 - 4) *
            // 132 = 264.
            float moveTotalDis = 0;
            Vector3 pos = this.transform.localPosition;
            float addY = 25.0f;
            while(moveTotalDis < moveDis)
            {
                pos.y += addY;

                // 残り移動量がウィンドウの高さ未満なら移動速度を落とす
                if (moveDis - moveTotalDis < CUTIN_WINDOW_HEIGHT)
                {
                    // The step starts at 25 per frame. Once less than 132 remains, it is
                    // multiplied by 0.76 each frame, so the motion slows near the end.
                    addY *= 0.76f;
                }
                this.transform.localPosition = pos;

                moveTotalDis += addY;

                yield return null;
                if (this._isCancel)
                {
                    break;
                }
            }
        }

        /// <summary>
        ///     指定の時間だけ待ちます
        /// </summary>
        /// <param name="waitSeconds">秒数</param>
        private IEnumerator WaitCoroutine(float waitSeconds)
        {
            float seconds = 0.0f;
            while (seconds < waitSeconds)
            {
                yield return new WaitForSeconds(0.1f);
                // Polls in 0.1 s steps, rounding the wait up, and returns early once a cancel is
                // set.
                seconds += 0.1f;

                if (this._isCancel)
                {
                    break;
                }
            }
        }
    }
}
