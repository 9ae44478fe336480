/*
 * Drives the adventure-scene message window. ScriptAddText sets the speaker name and the window
 * and speech-tail sprites, then restarts two coroutines: one finds the speaking character and
 * points the tail at it, the other types the message out step by step while keeping rich-text tags
 * closed. Typing state is shared through AdvController.AdvScriptState flags. TextPut is raised
 * when a line starts and cleared when typing ends, TextPutSkip makes the rest appear without
 * delay, and in auto mode WaitAuto raises AutoNext after a pause. Separate entry points shake the
 * window around its resting position, fade it in or out, and swap the auto and touch-wait icons.
 */
namespace Allavo.View.Adv
{
    using Amazing;
    using Allavo.Domain.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class AdvWindowGroupController : MonoBehaviour
    {
        [SerializeField]
        public AdvCharaGroupController charaGroupController;
        [SerializeField]
        private Image _windowImage;
        [SerializeField]
        private Image _windowKuchiBackImage;
        [SerializeField]
        private Image _windowKuchiFrontImage;
        [SerializeField]
        private Image _touchWaitImage;
        [SerializeField]
        private Image _autoImage;
        [SerializeField]
        private Text _windowNameText;
        [SerializeField]
        private Text _windowMessageText;
        [SerializeField]
        private CanvasGroup _group;
        [SerializeField]
        private CanvasGroup _buttonGroup;
        [SerializeField]
        private AdvLogView _logView;
        /// <summary>
        /// Resting local position captured in Start; each shake frame places the window at this
        /// plus _addShakePosition, and a finished shake returns it here.
        /// </summary>
        private Vector2 _localPosition = new Vector2(0f, 0f);
        private Vector2 _addShakePosition = new Vector2(0f, 0f);
        /// <summary>
        /// Handles of running coroutines, kept so a new call can stop the previous one before
        /// starting its own; PutTextDraw and ShakeCoroutine set theirs back to null when they run
        /// to the end.
        /// </summary>
        private IEnumerator _putTextCoroutine;
        private IEnumerator _searchCharaCoroutine;
        private IEnumerator _shakeCoroutine;
        /// <summary>
        /// Speaker name colour; SetNametext overwrites only r, g and b, so alpha stays at 1.
        /// </summary>
        private Color _nameColor = new Color(0f, 0f, 0f, 1f);
        /// <summary>
        /// Set by ScriptShakeEndScreen and read on the next ShakeCoroutine frame, which either
        /// restarts its countdown from shakeEndTime or, when that is 0 or less, ends the shake.
        /// </summary>
        private bool isShakeEndScript;
        private int shakeEndTime;
        /// <summary>
        /// Transform of the speaking character found by SearchChara; while it is not null, Update
        /// re-aims the speech tail every frame so it follows the character.
        /// </summary>
        private Transform _charaTransform;
        private UserConfig _userConfig;
        /// <summary>
        /// Bit set of the rich-text tags open in the typed prefix, updated by GetPutText and read
        /// by GetEndTag.
        /// </summary>
        private TextTag _textTag;
        private static Dictionary<string, int> amp;
        /// <summary>
        /// Starts one message line. The tail images are hidden when neither sprite is given;
        /// otherwise both are sized to their sprites and a fresh SearchChara decides whether they
        /// show. Any message still typing is stopped and replaced, the full text goes to the log at
        /// once, and TextPut stays raised until PutTextDraw clears it.
        /// </summary>
        public void ScriptAddText(int charaId, string name, string text, Sprite windowImage, Sprite kuchibasiImage1, Sprite kuchibasiImage2, int jump, int fontSize, float fontAlpha, float nameColorR, float nameColorG, float nameColorB)
        {
            this.SetNametext(name, nameColorR, nameColorG, nameColorB);
            this._windowMessageText.fontSize = fontSize;
            Color color = this._windowMessageText.color;
            color.a = fontAlpha;
            this._windowMessageText.color = color;
            this._windowImage.sprite = windowImage;
            if ((kuchibasiImage1 == null) && (kuchibasiImage2 == null))
            {
                this._windowKuchiBackImage.gameObject.SetActive(false);
                this._windowKuchiFrontImage.gameObject.SetActive(false);
            }
            else
            {
                this._windowKuchiBackImage.sprite = kuchibasiImage1;
                this._windowKuchiFrontImage.sprite = kuchibasiImage2;
                this._windowKuchiBackImage.SetNativeSize();
                this._windowKuchiFrontImage.SetNativeSize();
                if (this._searchCharaCoroutine != null)
                {
                    base.StopCoroutine(this._searchCharaCoroutine);
                }
                this._searchCharaCoroutine = this.SearchChara(charaId, jump);
                base.StartCoroutine(this._searchCharaCoroutine);
            }
            // Turns the two-character sequence backslash n in script text into a real line break
            // before typing and logging.
            text = text.Replace(@"\n", "\n");
            if (this._putTextCoroutine != null)
            {
                base.StopCoroutine(this._putTextCoroutine);
            }
            this._putTextCoroutine = this.PutTextDraw(text);
            base.StartCoroutine(this._putTextCoroutine);
            this._logView.EntryLog(name, text, this._nameColor);
            AdvController.AdvScriptState.AddStateFlg(AdvController.AdvScriptState.StateFlg.TextPut);
        }

        /// <summary>
        /// Appends the next typing step of putStr, starting at index, to addStr and moves index
        /// past it. A plain character is one step. A recognised tag is copied whole and, through
        /// the recursive call, joined to what follows, so no tag shows half-typed. Example: at
        /// "&lt;b&gt;Hi" one call appends "&lt;b&gt;H" and moves index from 0 to 4. At the end of
        /// the string nothing is appended.
        /// </summary>
        private void GetPutText(string putStr, ref int index, ref string addStr)
        {
            bool flag = false;
            TextTag tag = TextTag.None;
            int length = putStr.Length;
            if (index >= length)
            {
                return;
            }
            string str2 = putStr.Substring(index, 1);
            if (str2 == "<")
            {
                // Tries prefixes of one to eight characters, the longest tag being "</color>", and
                // stops early at the string end; the first prefix equal to a known tag in
                // all-lower or all-upper case ends the search.
                for (int i = 0; (i < 8) && ((index + i) < length); i++)
                {
                    str2 = putStr.Substring(index, i + 1);
                    switch (str2)
                    {
                        case "<b>":
                        case "<B>":
                            tag = TextTag.B;
                            this._textTag |= tag;
                            index += 3;
                            break;

                        case "<i>":
                        case "<I>":
                            tag = TextTag.I;
                            this._textTag |= tag;
                            index += 3;
                            break;

                        // Only the part up to the equals sign is matched here; the value and
                        // closing bracket are read after the loop.
                        case "<size=":
                        case "<SIZE=":
                            tag = TextTag.Size;
                            this._textTag |= tag;
                            index += 6;
                            break;

                        case "<color=":
                        case "<COLOR=":
                            tag = TextTag.Color;
                            this._textTag |= tag;
                            index += 7;
                            break;

                        // Closing tags report End rather than their own bit, and they clear that
                        // bit so GetEndTag stops closing it.
                        case "</b>":
                        case "</B>":
                            tag = TextTag.End;
                            this._textTag &= ~TextTag.B;
                            index += 4;
                            break;

                        case "</i>":
                        case "</I>":
                            tag = TextTag.End;
                            this._textTag &= ~TextTag.I;
                            index += 4;
                            break;

                        case "</size>":
                        case "</SIZE>":
                            tag = TextTag.End;
                            this._textTag &= ~TextTag.Size;
                            index += 7;
                            break;

                        case "</color>":
                        case "</COLOR>":
                            tag = TextTag.End;
                            this._textTag &= ~TextTag.Color;
                            index += 8;
                            break;
                    }
                    if (tag != TextTag.None)
                    {
                        break;
                    }
                }
                if (tag != TextTag.None)
                {
                    string str = string.Empty;
                    // For size and colour the value up to the next > is copied too, leaving index
                    // on the >, which the recursive call then appends as a plain character.
                    // Example: "<size=40>x" appends "<size=40>" in one step and "x" in the next.
                    if ((tag == TextTag.Size) || (tag == TextTag.Color))
                    {
                        int num3 = putStr.IndexOf('>', index);
                        int count = num3 - index;
                        str = putStr.Substring(index, count);
                        index += count;
                    }
                    addStr = addStr + str2 + str;
                    this.GetPutText(putStr, ref index, ref addStr);
                    flag = true;
                }
                else
                {
                    str2 = putStr.Substring(index, 1);
                }
            }
            if (!flag)
            {
                index++;
                addStr = addStr + str2;
            }
        }

        /// <summary>
        /// Builds closing tags for every tag still open, in the fixed order B, I, SIZE, COLOR, so
        /// the partly typed text given to the Text component stays closed. Example: after
        /// "&lt;b&gt;&lt;color=red&gt;a" it returns "&lt;/B&gt;&lt;/COLOR&gt;".
        /// </summary>
        private string GetEndTag()
        {
            string str = string.Empty;
            if ((this._textTag & TextTag.B) == TextTag.B)
            {
                str = str + "</B>";
            }
            if ((this._textTag & TextTag.I) == TextTag.I)
            {
                str = str + "</I>";
            }
            if ((this._textTag & TextTag.Size) == TextTag.Size)
            {
                str = str + "</SIZE>";
            }
            if ((this._textTag & TextTag.Color) == TextTag.Color)
            {
                str = str + "</COLOR>";
            }
            return str;
        }

        /// <summary>
        /// Restarts the shake, so a new call replaces any shake in progress instead of adding to
        /// it.
        /// </summary>
        public void ScriptShakeScreen(float shakePowerX, float shakePowerY, int frameTime)
        {
            if (this._shakeCoroutine != null)
            {
                base.StopCoroutine(this._shakeCoroutine);
            }
            this._shakeCoroutine = this.ShakeCoroutine(shakePowerX, shakePowerY, frameTime);
            base.StartCoroutine(this._shakeCoroutine);
        }

        /// <summary>
        /// Has effect only while a shake is running. A positive frameTime lets the shake fade out
        /// over that many more frames; 0 or less ends it after its next frame.
        /// </summary>
        public void ScriptShakeEndScreen(int frameTime)
        {
            if (this._shakeCoroutine != null)
            {
                this.isShakeEndScript = true;
                this.shakeEndTime = frameTime;
            }
        }

        /// <summary>
        /// Changes only the alpha of both groups; their interactable and raycast settings are left
        /// as they are.
        /// </summary>
        public void ScriptWindowOff()
        {
            this._group.alpha = 0f;
            this._buttonGroup.alpha = 0f;
        }

        public void ScriptWindowOn()
        {
            this._group.alpha = 1f;
            this._buttonGroup.alpha = 1f;
        }

        /// <summary>
        /// Swaps the touch-wait icon for the auto icon. AutoNext is raised at once only when
        /// TextPut is clear, meaning no line is still typing; otherwise the end of PutTextDraw
        /// handles auto mode.
        /// </summary>
        public void ScriptAuto()
        {
            this._touchWaitImage.gameObject.SetActive(false);
            this._autoImage.gameObject.SetActive(true);
            if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TextPut))
            {
                AdvController.AdvScriptState.AddStateFlg(AdvController.AdvScriptState.StateFlg.AutoNext);
            }
        }

        /// <summary>
        /// The touch-wait icon comes back only when typing has finished; otherwise PutTextDraw
        /// shows it when the line completes with auto mode off.
        /// </summary>
        public void ScriptAutoEnd()
        {
            this._autoImage.gameObject.SetActive(false);
            if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TextPut))
            {
                this._touchWaitImage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Drops the tail sprite references when the window is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            this._windowKuchiBackImage.sprite = null;
            this._windowKuchiFrontImage.sprite = null;
        }

        /// <summary>
        /// Caches the configuration and the resting position; PutTextDraw fetches the configuration
        /// itself if it runs before Start.
        /// </summary>
        private void Start()
        {
            this._userConfig = GlobalData.Instance.UserConfig;
            this._localPosition = base.transform.localPosition;
        }

        private void Update()
        {
            if (this._charaTransform != null)
            {
                this.SetWindowKuchiDir();
            }
        }

        private void SetNametext(string name, float nameColorR, float nameColorG, float nameColorB)
        {
            this._windowNameText.text = name;
            this._nameColor.r = nameColorR;
            this._nameColor.g = nameColorG;
            this._nameColor.b = nameColorB;
            this._windowNameText.color = this._nameColor;
        }

        /// <summary>
        /// Slides the speech tail sideways toward the character and turns it to point at a spot 150
        /// units above the character. Left of -100 the tail x is (character x + 100) × 0.1, clamped
        /// at -100. Right of 100 it is (character x - 100) × 0.1, clamped at 100. Example: a
        /// character at x 300 puts the tail at x 20. At exactly 100 the tail is centred; between
        /// -100 and 100 otherwise it keeps its previous x.
        /// </summary>
        private void SetWindowKuchiDir()
        {
            Vector3 localPosition = this._windowKuchiBackImage.transform.localPosition;
            Vector3 vector2 = this._charaTransform.localPosition;
            if (vector2.x < -100f)
            {
                localPosition.x = (-400f - (-500f - vector2.x)) * 0.1f;
                if (localPosition.x < -100f)
                {
                    localPosition.x = -100f;
                }
            }
            else if (vector2.x > 100f)
            {
                localPosition.x = (400f - (500f - vector2.x)) * 0.1f;
                if (localPosition.x > 100f)
                {
                    localPosition.x = 100f;
                }
            }
            else if (vector2.x == 100f)
            {
                localPosition.x = 0f;
            }
            vector2.y += 150f;
            this._windowKuchiBackImage.transform.localPosition = localPosition;
            this._windowKuchiFrontImage.transform.localPosition = localPosition;
            // MathUtility.getFromToAngle gives the z rotation from the tail position to that spot;
            // both tail layers share position and rotation so they stay aligned.
            float to = MathUtility.getFromToAngle(localPosition, vector2);
            Vector3 eulerAngles = this._windowKuchiBackImage.transform.eulerAngles;
            eulerAngles.z = to;
            this._windowKuchiBackImage.transform.eulerAngles = eulerAngles;
            this._windowKuchiFrontImage.transform.eulerAngles = eulerAngles;
        }

        /// <summary>
        /// Looks the character up through charaGroupController for up to five frames, hiding the
        /// tail while it is missing. Once found, the tail is aimed before it is shown, and jump
        /// equal to 1 also makes the character jump. A negative charaId skips the lookup, leaving
        /// _charaTransform null so Update stops re-aiming.
        /// </summary>
        private IEnumerator SearchChara(int charaId, int jump)
        {
            this._charaTransform = null;
            if (charaId >= 0)
            {
                for (int i = 0; i < 5; i++)
                {
                    this._charaTransform = this.charaGroupController.SearchMatchCharaIdTransform(charaId);
                    if (this._charaTransform == null)
                    {
                        this._windowKuchiBackImage.gameObject.SetActive(false);
                        this._windowKuchiFrontImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.SetWindowKuchiDir();
                        this._windowKuchiBackImage.gameObject.SetActive(true);
                        this._windowKuchiFrontImage.gameObject.SetActive(true);
                        if (jump == 1)
                        {
                            this.charaGroupController.ScriptJump(charaId, 4f);
                        }
                        yield break;
                    }
                    yield return null;
                }
            }
            this._searchCharaCoroutine = null;
        }

        /// <summary>
        /// Types putStr one GetPutText step at a time and shows the typed prefix plus GetEndTag's
        /// closers after each step. It waits the configured delay between steps unless TextPutSkip
        /// is set, in which case the rest appears without waiting. At the end it clears TextPut and
        /// TextPutSkip and either shows the touch-wait icon or, in auto mode, waits through
        /// WaitAuto.
        /// </summary>
        private IEnumerator PutTextDraw(string putStr)
        {
            float textSpeed = 0.033f;
            if (this._userConfig == null)
            {
                this._userConfig = GlobalData.Instance.UserConfig;
            }
            // textSpeed 0, 1 and 2 give 0.132, 0.066 and 0.033 seconds per step; any other value
            // keeps 0.033.
            switch (this._userConfig.textSpeed)
            {
                case 0:
                    textSpeed = 0.132f;
                    break;

                case 1:
                    textSpeed = 0.066f;
                    break;

                case 2:
                    textSpeed = 0.033f;
                    break;
            }

            int len = putStr.Length;
            this._touchWaitImage.gameObject.SetActive(false);
            this._textTag = TextTag.None;
            int putCnt = 0;
            int lineCnt = 0;
            int index = 0;
            string drawStr = string.Empty;
            while (index < len)
            {
                string addStr = string.Empty;
                this.GetPutText(putStr, ref index, ref addStr);
                drawStr = drawStr + addStr;
                // lineCnt counts steps since the last line break, tag steps included; the 27th
                // step without one gets a forced break appended after it.
                if (addStr.Contains("\n"))
                {
                    lineCnt = 0;
                }
                else
                {
                    lineCnt++;
                    if (lineCnt > 0x1a)
                    {
                        drawStr = drawStr + "\n";
                        lineCnt = 0;
                    }
                }
                this._windowMessageText.text = drawStr + this.GetEndTag();
                putCnt++;
                if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.TextPutSkip))
                {
                    yield return new WaitForSeconds(textSpeed);
                }
            }
            AdvController.AdvScriptState.SubStateFlg(AdvController.AdvScriptState.StateFlg.TextPut);
            AdvController.AdvScriptState.SubStateFlg(AdvController.AdvScriptState.StateFlg.TextPutSkip);
            if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
            {
                this._touchWaitImage.gameObject.SetActive(true);
            }
            else
            {
                // putCnt cancels out, so the wait is about 52 × (1 + textSpeed) frames whatever
                // the text length: 0.033 gives floor(53.716) = 53 frames and 0.132 gives 58.
                float num5 = 52f / ((float) putCnt);
                int wait = Mathf.FloorToInt((putCnt + ((putCnt * textSpeed) * 1f)) * num5);
                yield return this.WaitAuto(wait);
            }
            this._putTextCoroutine = null;
        }

        /// <summary>
        /// Moves the window each frame through a 13-step offset pattern scaled by shakePowerX,
        /// shakePowerY and a fade rate. The rate is timeCnt / frameTime × 1.5, capped at 1, so the
        /// shake stays full for the first third and then fades linearly. Example with frameTime 60:
        /// full until 40 frames remain, 0.75 at 30 left, 0.25 at 10 left. A frameTime of 0 or less
        /// never counts down, so the shake stays full until ScriptShakeEndScreen or a new
        /// ScriptShakeScreen stops it.
        /// </summary>
        private IEnumerator ShakeCoroutine(float shakePowerX, float shakePowerY, int frameTime)
        {
            int timeCnt = frameTime;
            Vector2 addPos = new Vector2(0f, 0f);
            this._addShakePosition = addPos;
            bool isEnd = false;
            int loopCnt = 0;
            float rate = 1f;
            while (!isEnd)
            {
                // An end request either restarts the countdown at full strength with the new
                // length, or marks the loop to finish after this frame's offset is applied.
                if (this.isShakeEndScript)
                {
                    if (this.shakeEndTime > 0)
                    {
                        frameTime = this.shakeEndTime;
                        timeCnt = frameTime;
                    }
                    else
                    {
                        isEnd = true;
                    }
                    this.isShakeEndScript = false;
                }
                if ((loopCnt % 2 == 0) && (frameTime > 0))
                {
                    rate = (1f * timeCnt) / ((float) frameTime);
                    rate *= 1.5f;
                    if (rate > 1f)
                    {
                        rate = 1f;
                    }
                }
                if ((loopCnt == 0) || (loopCnt == 1))
                {
                    addPos.x = (shakePowerX * 1f) * rate;
                    addPos.y = (shakePowerY * 1f) * rate;
                }
                else if ((loopCnt == 2) || (loopCnt == 3))
                {
                    addPos.x = (-shakePowerX * 2f) * rate;
                    addPos.y = (-shakePowerY * 2f) * rate;
                }
                else if ((loopCnt == 4) || (loopCnt == 5))
                {
                    addPos.x = (shakePowerX * 2f) * rate;
                    addPos.y = (shakePowerY * 1f) * rate;
                }
                else if ((loopCnt == 6) || (loopCnt == 7))
                {
                    addPos.x = (-shakePowerX * 1.5f) * rate;
                    addPos.y = (shakePowerY * 0.5f) * rate;
                }
                else if ((loopCnt == 8) || (loopCnt == 9))
                {
                    addPos.x = (shakePowerX * 1.5f) * rate;
                    addPos.y = (-shakePowerY * 1.5f) * rate;
                }
                else if ((loopCnt == 10) || (loopCnt == 11))
                {
                    addPos.x = (-shakePowerX * 1.5f) * rate;
                    addPos.y = (shakePowerY * 1.5f) * rate;
                }
                else if (loopCnt == 12)
                {
                    addPos.x = (shakePowerX * 1f) * rate;
                    addPos.y = (-shakePowerY * 1f) * rate;
                }
                // loopCnt wraps after 12, so steps 0 to 11 each hold for two frames, step 12 for
                // one, and a full cycle takes 25 frames.
                loopCnt++;
                if (loopCnt > 12)
                {
                    loopCnt = 0;
                }
                this._addShakePosition = addPos;
                base.transform.localPosition = (Vector3) (this._localPosition + this._addShakePosition);
                // The countdown leaves the loop on the frame it reaches 0, without another yield,
                // and the window returns to its resting position.
                if (timeCnt > 0)
                {
                    timeCnt--;
                    if (timeCnt == 0)
                    {
                        break;
                    }
                }
                yield return null;
            }
            base.transform.localPosition = this._localPosition;
            this.isShakeEndScript = false;
            this._shakeCoroutine = null;
        }

        /// <summary>
        /// Waits wait frames and gives up quietly if auto mode is turned off meanwhile. It then
        /// waits until ScriptLoadStop is set, and raises AutoNext only if auto mode is still on at
        /// that point.
        /// </summary>
        private IEnumerator WaitAuto(int wait)
        {
            for (int i = 0; i < wait; i++)
            {
                if (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
                {
                    yield break;
                }
                yield return null;
            }
            while (!AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.ScriptLoadStop))
            {
                yield return null;
            }
            if (AdvController.AdvScriptState.IsStateFlg(AdvController.AdvScriptState.StateFlg.AutoMode))
            {
                AdvController.AdvScriptState.AddStateFlg(AdvController.AdvScriptState.StateFlg.AutoNext);
            }
        }

        /// <summary>
        /// Flags for open tags; End only signals that a closing tag was matched and is never stored
        /// in _textTag.
        /// </summary>
        private enum TextTag
        {
            None = 0,
            B = 1,
            I = 2,
            Size = 4,
            Color = 8,
            End = 0x10
        }

        /// <summary>
        /// Single-bit values whose names spell each value as 16 binary digits.
        /// </summary>
        public enum Bits
        {
            b0000000000000001 = 1,
            b0000000000000010 = 2,
            b0000000000000100 = 4,
            b0000000000001000 = 8,
            b0000000000010000 = 0x10,
            b0000000000100000 = 0x20,
            b0000000001000000 = 0x40,
            b0000000010000000 = 0x80,
            b0000000100000000 = 0x100,
            b0000001000000000 = 0x200,
            b0000010000000000 = 0x400,
            b0000100000000000 = 0x800,
            b0001000000000000 = 0x1000,
            b0010000000000000 = 0x2000,
            b0100000000000000 = 0x4000,
            b1000000000000000 = 0x8000
        }
    }
}
