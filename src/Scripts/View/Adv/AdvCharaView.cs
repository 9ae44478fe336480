/*
 * Draws one adventure character: a body image and a face image, with blink and emotion sub-views,
 * all faded through a CanvasGroup. The shown position is the sum of three parts: a base position
 * set by display and move commands, a shake offset and a jump offset. Each coroutine updates its
 * own part and reapplies the sum, so moves, shakes and jumps combine. Each kind of effect keeps
 * its coroutine in a field, so a new command of that kind stops the running one first. Durations
 * are counted in frames, and 0 means instant. While the script skip flag is set, fades, speed
 * moves and jumps do not yield, so they finish within one frame, and MoveCoroutine snaps to its
 * target.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
    /// <summary>
    /// アドベンチャーキャラクター管理
    /// </summary>
    public class AdvCharaView : ViewMonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private Image _charaImage;
        [SerializeField]
        private Image _faceImage;

        [SerializeField]
        private AdvCharaBlinkFaceView _blinkFaceView;
        [SerializeField]
        private AdvEmotionView _emotionView;

        /// <summary>
        /// -1 in all three fields marks a view that holds no character; ResetCharaInfo puts them
        /// back to -1.
        /// </summary>
        private int _charaId = -1;
        private int _month = -1;
        private int _costumeId = -1;
        private Vector2 _pos = new Vector2(0, 0);
        private Vector2 _facePos = new Vector2(0, 0);

        /// <summary>
        /// Set when a display starts, cleared only when a hide finishes; the group controller reads
        /// it to find free views.
        /// </summary>
        private bool _isUse;
        private IEnumerator _fadeCoroutine;
        private IEnumerator _moveCoroutine;
        private IEnumerator _shakeCoroutine;
        private IEnumerator _jumpCoroutine;

        /// <summary>
        /// Base position from display and move commands; the shake and jump offsets below are added
        /// to it each time the transform is written.
        /// </summary>
        private Vector2 _localPosition = new Vector2(0, 0);
        private Vector2 _addShakePosition = new Vector2(0, 0);
        private Vector2 _addJumpPosition = new Vector2(0, 0);

        public bool isUse { get { return _isUse; } }

        void Awake()
        {
            // Gives this view its own copy of the material, so a change to it on this character
            // does not reach other views that share the original.
            _charaImage.material = new Material(_charaImage.material);
        }

        public void SetEmotionImage(Texture2D image)
        {
            _emotionView.setImage(image);
        }

        /// <summary>
        /// The identity and position change at once, before any fade. With frameTime 0 a running
        /// fade is stopped and alpha jumps to 1. Otherwise a fade-in starts from the current alpha.
        /// </summary>
        public void ScriptDisplayChara(Sprite image, Vector3 scale, int charaId, int month, int costumeId, float posX, float posY, int frameTime)
        {
            _charaImage.sprite = image;
            SetCharaInfo(charaId, month, costumeId);

            _pos.x = posX;
            _pos.y = posY;
            _localPosition = _pos;
            transform.localPosition = _localPosition;
            transform.localScale = scale;

            if (frameTime == 0)
            {
                if (_fadeCoroutine != null)
                {
                    StopCoroutine(_fadeCoroutine);
                    _fadeCoroutine = null;
                }
                _canvasGroup.alpha = 1.0f;
            }
            else
            {
                if (_fadeCoroutine != null)
                {
                    StopCoroutine(_fadeCoroutine);
                }
                // The fade-in starts from whatever alpha the view has now, so a view that is half
                // faded out fades back in from that point.
                _fadeCoroutine = FadeInCoroutine(frameTime);
            }
            // Marked as in use before the fade starts, so the group controller will not give this
            // view to another character during the fade.
            _isUse = true;
            if (_fadeCoroutine != null)
            {
                StartCoroutine(_fadeCoroutine);
            }
        }

        public void ScriptChangePriority(Vector3 scale)
        {
            transform.localScale = scale;
        }

        /// <summary>
        /// frameTime 0 moves the view at once. A larger value starts a linear move over that many
        /// frames and replaces any move still running.
        /// </summary>
        public void ScriptMoveChara(float posX, float posY, int frameTime)
        {
            if (frameTime == 0)
            {
                _pos.x = posX;
                _pos.y = posY;
                _localPosition = _pos;
                transform.localPosition = _localPosition + _addShakePosition;
            }
            else
            {
                if (_moveCoroutine != null)
                {
                    StopCoroutine(_moveCoroutine);
                }
                _moveCoroutine = MoveCoroutine(posX, posY, frameTime);
                StartCoroutine(_moveCoroutine);
            }
        }

        /// <summary>
        /// posX and posY are a speed per frame here, not a target. frameTime 0 is ignored.
        /// </summary>
        public void ScriptMoveCharaSpeed(float posX, float posY, float rateX, float rateY, int frameTime)
        {
            if (frameTime == 0)
            {
                // 何もしない
                // スクリプトで.moveCharaSpeedがあったらframeTimeは0以外とする
            }
            else
            {
                if (_moveCoroutine != null)
                {
                    StopCoroutine(_moveCoroutine);
                }
                _moveCoroutine = MoveSpeedCoroutine(posX, posY, rateX, rateY, frameTime);
                StartCoroutine(_moveCoroutine);
            }
        }

        /// <summary>
        /// frameTime 0 frees the view in this call; ResetCharaInfo also stops any running fade.
        /// Otherwise the view is freed when the fade-out coroutine finishes.
        /// </summary>
        public void ScriptHideChara(int frameTime)
        {
            if (frameTime == 0)
            {
                _emotionView.StopAll();
                _canvasGroup.alpha = 0.0f;
                _isUse = false;
                ResetCharaInfo();
                _fadeCoroutine = null;
            }
            else
            {
                if (_fadeCoroutine != null)
                {
                    StopCoroutine(_fadeCoroutine);
                }
                _fadeCoroutine = FadeOutCoroutine(frameTime);
            }
            if (_fadeCoroutine != null)
            {
                StartCoroutine(_fadeCoroutine);
            }
        }

        /// <summary>
        /// SetNativeSize resizes the face image to the new sprite. CancelBlink stops the current
        /// blink, so ScriptBlink must be sent again after each face change.
        /// </summary>
        public void ScriptChangeFace(Sprite image, float posX, float posY)
        {
            _faceImage.sprite = image;
            _faceImage.SetNativeSize();

            _facePos.x = posX;
            _facePos.y = posY;
            _faceImage.transform.localPosition = _facePos;
            _blinkFaceView.CancelBlink();
        }

        public void ScriptPlayEmotion(float posX, float posY, int emotionType, int loopNum)
        {
            _emotionView.scriptPlayEmotion(posX, posY, emotionType, loopNum);
        }

        public void ScriptStopEmotion(int emotionType)
        {
            _emotionView.scriptStopEmotion(emotionType);
        }

        public void ScriptShakeChara(float shakePowerX, float shakePowerY, int frameTime)
        {
            if (_shakeCoroutine != null)
            {
                StopCoroutine(_shakeCoroutine);
            }
            _shakeCoroutine = ShakeCoroutine(shakePowerX, shakePowerY, frameTime);
            StartCoroutine(_shakeCoroutine);
        }

        /// <summary>
        /// Flags set by ScriptShakeEndChara and read by ShakeCoroutine each frame; the coroutine
        /// clears isShakeEndScript after reading it.
        /// </summary>
        private bool isShakeEndScript = false;
        private int shakeEndTime = 0; 
        /// <summary>
        /// Ignored when no shake is running. Otherwise, on its next frame the shake either stops
        /// (frameTime 0 or less) or tapers out over frameTime frames.
        /// </summary>
        public void ScriptShakeEndChara(int frameTime)
        {
            if (_shakeCoroutine == null)
            {
                // なにもさせない
                return;
            }

            isShakeEndScript = true;
            shakeEndTime = frameTime;
        }

        /// <summary>
        /// A jump still running is stopped and its offset set to zero, so the new jump starts from
        /// the ground.
        /// </summary>
        public void ScriptJump(float power)
        {
            if (_jumpCoroutine != null)
            {
                StopCoroutine(_jumpCoroutine);
                _addJumpPosition = Vector2.zero;
            }

            _jumpCoroutine = JumpCoroutine(power);
            StartCoroutine(_jumpCoroutine);
        }

        public void ScriptBlink(Sprite faceImage, Sprite blinkImage, int interval)
        {
            // The blink frames are placed at the face position set by the last ScriptChangeFace.
            _blinkFaceView.ScriptBlink(faceImage, blinkImage, interval, _facePos);
        }

        /// <summary>
        /// Adds 1/frameTime to alpha each frame, capped at 1. For example, frameTime 4 from alpha 0
        /// gives 0.25, 0.5, 0.75 and 1.0.
        /// </summary>
        private IEnumerator FadeInCoroutine(int frameTime)
        {
            float addAlpha = 1.0f / frameTime;
            float alpha = _canvasGroup.alpha;
            for (int i = 0; i < frameTime; ++i)
            {
                alpha += addAlpha;
                if (alpha > 1.0f) { alpha = 1.0f; }

                _canvasGroup.alpha = alpha;

                // SKIP処理
                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
                {
                    yield return null;
                }
            }

            // Alpha is forced to exactly 1 at the end, whatever the sum of the steps came to.
            _canvasGroup.alpha = 1.0f;
            _fadeCoroutine = null;
        }

        private IEnumerator FadeOutCoroutine(int frameTime)
        {
            // The mirror of the fade-in: alpha falls by 1/frameTime each frame and stops at 0.
            float subAlpha = 1.0f / frameTime;
            float alpha = _canvasGroup.alpha;
            for (int i = 0; i < frameTime; ++i)
            {
                alpha -= subAlpha;
                if (alpha < 0.0f) { alpha = 0.0f; }

                _canvasGroup.alpha = alpha;

                // SKIP処理
                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
                {
                    yield return null;
                }
            }

            // At the end the emotions stop, alpha drops to 0, the view is freed and its identity
            // is reset to -1, so the group controller can reuse it.
            _emotionView.StopAll();
            _canvasGroup.alpha = 0.0f;
            _isUse = false;
            ResetCharaInfo();
            _fadeCoroutine = null;
        }

        /// <summary>
        /// Splits the distance into equal steps. For example, from x 0 to 100 over 4 frames gives
        /// 25 per frame. The first step is applied before the first yield, so the move starts in
        /// the frame it is called.
        /// </summary>
        private IEnumerator MoveCoroutine(float posX, float posY, int frameTime)
        {
            Vector3 nowPos = _localPosition;
            Vector3 addPos = new Vector3((posX - nowPos.x) / frameTime, (posY - nowPos.y) / frameTime);

            for (int i = 0; i < frameTime; ++i)
            {
                nowPos += addPos;
                _localPosition = nowPos;
                transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;
                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip))
                {
                    nowPos.x = posX;
                    nowPos.y = posY;
                    _localPosition = nowPos;
                    transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;
                    break;
                }
                yield return null;
            }

            _moveCoroutine = null;
        }

        private IEnumerator MoveSpeedCoroutine(float posX, float posY, float rateX, float rateY, int frameTime)
        {
            Vector3 nowPos = _localPosition;
            // posX and posY are the first frame's movement, and each later step is multiplied by
            // rateX or rateY. For example, posX 10, rateX 0.5 over 3 frames moves 10 + 5 + 2.5 =
            // 17.5.
            Vector3 addPos = new Vector3(posX, posY);

            for (int i = 0; i < frameTime; ++i)
            {
                nowPos += addPos;
                addPos.x *= rateX;
                addPos.y *= rateY;
                _localPosition = nowPos;
                transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;
                
                // SKIP処理
                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
                {
                    yield return null;
                }
            }

            _moveCoroutine = null;
        }

        private IEnumerator ShakeCoroutine(float shakePowerX, float shakePowerY, int frameTime)
        {
            // timeCnt counts down the remaining frames. A frameTime of 0 leaves it at 0, so the
            // shake runs until ScriptShakeEndChara stops it.
            int timeCnt = frameTime;
            Vector2 addPos = new Vector2(0, 0);
            _addShakePosition = addPos;

            bool isEnd = false;
            int loopCnt = 0;
            float rate = 1.0f;
            while (isEnd == false)
            {
                // スクリプト処理でEndが呼ばれた場合
                if (isShakeEndScript == true)
                {
                    if (shakeEndTime > 0)
                    {
                        frameTime = shakeEndTime;
                        timeCnt = frameTime;
                    }
                    else
                    {
                        isEnd = true;
                    }

                    isShakeEndScript = false;
                }

                // The strength is recomputed every second frame as timeCnt / frameTime * 1.5,
                // capped at 1. For example, with frameTime 30 it stays at 1 down to timeCnt 20,
                // then gives 0.5 at timeCnt 10. The frameTime > 0 check keeps an endless shake at
                // full strength and avoids dividing by zero.
                if (loopCnt % 2 == 0 && frameTime > 0)
                {
                    rate = (float)timeCnt / frameTime * 1.5f;
                    if (rate > 1.0f) { rate = 1.0f; }
                }

                // A 13-step offset pattern: steps 0 to 11 each hold their offset for two frames,
                // step 12 for one, and then the pattern repeats from step 0.
                if (loopCnt == 0 || loopCnt == 1)
                {
                    addPos.x = shakePowerX * 1 * rate;
                    addPos.y = shakePowerY * 1 * rate;
                }
                else if (loopCnt == 2 || loopCnt == 3)
                {
                    addPos.x = -shakePowerX * 2 * rate;
                    addPos.y = -shakePowerY * 2 * rate;
                }
                else if (loopCnt == 4 || loopCnt == 5)
                {
                    addPos.x = shakePowerX * 2 * rate;
                    addPos.y = shakePowerY * 1 * rate;
                }
                else if (loopCnt == 6 || loopCnt == 7)
                {
                    addPos.x = -shakePowerX * 1.5f * rate;
                    addPos.y = shakePowerY * 0.5f * rate;
                }
                else if (loopCnt == 8 || loopCnt == 9)
                {
                    addPos.x = shakePowerX * 1.5f * rate;
                    addPos.y = -shakePowerY * 1.5f * rate;
                }
                else if (loopCnt == 10 || loopCnt == 11)
                {
                    addPos.x = -shakePowerX * 1.5f * rate;
                    addPos.y = shakePowerY * 1.5f * rate;
                }
                else if (loopCnt == 12)
                {
                    addPos.x = shakePowerX * 1 * rate;
                    addPos.y = -shakePowerY * 1 * rate;
                }
                loopCnt += 1;
                if (loopCnt > 12) { loopCnt = 0; }

                _addShakePosition = addPos;
                transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

                // The countdown runs only while timeCnt is positive, which is what lets a
                // frameTime of 0 shake without end.
                if (timeCnt > 0)
                {
                    timeCnt -= 1;
                    if (timeCnt == 0)
                    {
                        break;
                    }
                }

                yield return null;
            }
            // The shake offset is removed and the position applied again, so the character comes
            // back to its base position plus any jump offset.
            _addShakePosition = Vector2.zero;
            transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

            // Clears any end request made in the last frame so it does not carry over to the next
            // shake.
            isShakeEndScript = false;
            _shakeCoroutine = null;
        }

        private IEnumerator JumpCoroutine(float power)
        {
            // Starting from a positive power, the offset rises by the current power each frame
            // while the power falls by 21% of its starting value. For example, power 10 gives
            // offsets 10, 17.9, 23.7, 27.4, 29.0, 28.5, 25.9, 21.2, 14.4, 5.5 and -5.5 over 11
            // frames, at which point the loop ends below the ground.
            float groundPosY = _localPosition.y;
            Vector2 addPos = new Vector2(0, 0);
            _addJumpPosition = addPos;

            float subPower = power * 0.21f;

            // 上がる
            while (_localPosition.y + addPos.y >= groundPosY)
            {
                addPos.y += power;
                power -= subPower;

                _addJumpPosition = addPos;
                transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

                if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
                {
                    yield return null;
                }
            }

            // 下がる 1
            addPos.y = subPower * 0.5f;

            _addJumpPosition = addPos;
            transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
            {
                yield return null;
            }

            // 下がる 2
            addPos.y = subPower * 1.0f;

            _addJumpPosition = addPos;
            transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptSkip) == false)
            {
                yield return null;
            }

            addPos.y = 0.0f;

            _addJumpPosition = addPos;
            transform.localPosition = _localPosition + _addShakePosition + _addJumpPosition;

            _jumpCoroutine = null;
        }

        private void SetCharaInfo(int charaId, int month, int costumeId)
        {
            _charaId = charaId;
            _month = month;
            _costumeId = costumeId;
        }

        private void ResetCharaInfo()
        {
            _charaId = -1;
            _month = -1;
            _costumeId = -1;

            // Stops every coroutine on this view and on its blink and emotion views, including any
            // fade, move, shake or jump still running.
            _blinkFaceView.StopAllCoroutines();
            _emotionView.StopAllCoroutines();
            StopAllCoroutines();
        }

        public bool IsMatch(int charaId, int month, int costumeId)
        {
            // Needs all three values to match. IsMatch(charaId) below checks charaId only.
            if (_charaId == charaId && _month == month && _costumeId == costumeId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsMatch(int charaId)
        {
            if (_charaId == charaId)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SetCanvasGroupAlpha(float alpha)
        {
            // Sets alpha directly; a fade still running writes over it on its next frame.
            _canvasGroup.alpha = alpha;
        }
    }
}
