/*
 * Shows floating "+N" texts for parameter gains at a target's position. The two present-result
 * methods fill the text of each positive gain and start an animation for it, giving each a longer
 * frame delay. The first reads fixed fields and the second reads values for one index.
 * `SetPracticeResult` shows a single value with no delay. `ParamUpMove` waits the given frames,
 * plays a sound, sends the text up in an arc from a random offset, fades it out and then hides it.
 */
using System;
using System.Collections;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Scene;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Practice;

namespace Allavo.View.Practice.LittlePresent
{
    public class PlacticeLittlePresentResultParamView : MonoBehaviour
    {
        [SerializeField]
        private Text _resultParamAllavoText = null;

        [SerializeField]
        private Text _resultParamShootText = null;

        [SerializeField]
        private Text _resultParamDribbleText = null;

        [SerializeField]
        private Text _resultParamPassText = null;

        [SerializeField]
        private Text _resultParamDefenseText = null;

        private CriAudioAssetManager _criAssetManager = null;


        public void SetLittlePresentResult(PracticeLittlePresent data, Transform targetTransform)
        {
            if (_criAssetManager == null)
            {
                _criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
            }

            transform.position = targetTransform.position;

            // Only the gains that are shown take a delay: the first waits 5 frames and each next
            // one waits 5 more. For example, if only the kizuna and pass gains are positive, they
            // start after 5 and 10 frames.
            int wait = 5;
            const int waitAdd = 5;

            // The favourite sound plays right away whenever IsFavoriteFood is not 0, before any
            // delayed text appears.
            if (data.IsFavoriteFood == 0) // 好きじゃない場合は何もしない
            {
            }
            else
            {
                // 好きパラメータ音を鳴らす
                Singleton<AudioManager>.Instance.PlaySE(
            (int)SdCriAwb.SeId.SeLittlePresentAddFrendshipParam);
            }

            if (data.AddAllavo > 0)
            {
                // The rich-text size tag draws the label smaller on a line above the "+N" value.
                _resultParamAllavoText.text = "<size=22>キズナ値\n</size>" + "+" + data.AddAllavo;
                StartCoroutine(ParamUpMove(_resultParamAllavoText, wait));

                wait += waitAdd;
            }

            if (data.AddShoot > 0)
            {
                _resultParamShootText.text = "<size=22>シュート\n</size>" + "+" + data.AddShoot;
                StartCoroutine(ParamUpMove(_resultParamShootText, wait));

                wait += waitAdd;
            }

            if (data.AddDribble > 0)
            {
                _resultParamDribbleText.text = "<size=22>ドリブル\n</size>" + "+" + data.AddDribble;
                StartCoroutine(ParamUpMove(_resultParamDribbleText, wait));

                wait += waitAdd;
            }

            if (data.AddPass > 0)
            {
                _resultParamPassText.text = "<size=22>パス\n</size>" + "+" + data.AddPass;
                StartCoroutine(ParamUpMove(_resultParamPassText, wait));

                wait += waitAdd;
            }

            if (data.AddDefese > 0)
            {
                _resultParamDefenseText.text = "<size=22>ディフェンス\n</size>" + "+" + data.AddDefese;
                StartCoroutine(ParamUpMove(_resultParamDefenseText, wait));

                wait += waitAdd;
            }
        }

        /// <summary>
        /// This works like SetLittlePresentResult, but every flag and gain is read for the given
        /// index.
        /// </summary>
        public void SetLittlePresent2Result(int index, PracticeLittlePresent2 data, Transform targetTransform)
        {
            if (_criAssetManager == null)
            {
                _criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
            }

            transform.position = targetTransform.position;

            int wait = 5;
            const int waitAdd = 5;

            if (data.IsFavoriteFood(index) == 0) // 好きじゃない場合は何もしない
            {
            }
            else
            {
                // 好きパラメータ音を鳴らす
                Singleton<AudioManager>.Instance.PlaySE(
            (int)SdCriAwb.SeId.SeLittlePresentAddFrendshipParam);
            }

            if (data.AddAllavo(index) > 0)
            {
                _resultParamAllavoText.text = "<size=22>キズナ値\n</size>" + "+" + data.AddAllavo(index);
                StartCoroutine(ParamUpMove(_resultParamAllavoText, wait));

                wait += waitAdd;
            }

            if (data.AddShoot(index) > 0)
            {
                _resultParamShootText.text = "<size=22>シュート\n</size>" + "+" + data.AddShoot(index);
                StartCoroutine(ParamUpMove(_resultParamShootText, wait));

                wait += waitAdd;
            }

            if (data.AddDribble(index) > 0)
            {
                _resultParamDribbleText.text = "<size=22>ドリブル\n</size>" + "+" + data.AddDribble(index);
                StartCoroutine(ParamUpMove(_resultParamDribbleText, wait));

                wait += waitAdd;
            }

            if (data.AddPass(index) > 0)
            {
                _resultParamPassText.text = "<size=22>パス\n</size>" + "+" + data.AddPass(index);
                StartCoroutine(ParamUpMove(_resultParamPassText, wait));

                wait += waitAdd;
            }

            if (data.AddDefese(index) > 0)
            {
                _resultParamDefenseText.text = "<size=22>ディフェンス\n</size>" + "+" + data.AddDefese(index);
                StartCoroutine(ParamUpMove(_resultParamDefenseText, wait));

                wait += waitAdd;
            }
        }

        public void SetPracticeResultAllavo(int addValue, Transform targetTransform)
        {
            SetPracticeResult(_resultParamAllavoText, addValue, targetTransform);
        }

        public void SetPracticeResult(Text paramText, int addValue, Transform targetTransform)
        {
            transform.position = targetTransform.position;

            paramText.text = "+" + addValue;
            // A wait of 0 plays the sound and starts the motion on the coroutine's first run.
            StartCoroutine(ParamUpMove(paramText, 0));
        }

        private IEnumerator ParamUpMove(Text paramText, int wait)
        {
            // Each yield of null waits one frame, so wait is a frame count.
            for (int i = 0; i < wait; ++i)
            {
                yield return null;
            }

            // パラメータ増加時の効果音
            Singleton<AudioManager>.Instance.PlaySE(
        (int)SdCriAwb.SeId.SdJumpLv);

            Transform textTransform = paramText.transform;
            // The text starts at (0, 30) and is then moved by a random amount of up to 15 on each
            // axis.
            Vector2 pos = new Vector2(0, 30);

            const float upSpeedMax = 20.0f;
            pos.x += UnityEngine.Random.Range(-15.0f, 15.0f);
            pos.y += UnityEngine.Random.Range(-15.0f, 15.0f);

            textTransform.localPosition = pos;

            Color color = paramText.color;
            color.a = 1;
            paramText.color = color;

            paramText.gameObject.SetActive(true);

            // The sideways drift is fixed for the whole motion, with a random value of up to 2.5
            // (20 / 8) per frame either way.
            float UpSpeedX = UnityEngine.Random.Range(-upSpeedMax / 8, upSpeedMax / 8);
            float UpSpeedY = 12.3f;
            const float subSpeed = 1.15f;

            // The motion lasts 20 frames, and the upward speed starts at 12.3 and drops by 1.15
            // each frame. Step 10 still rises by 0.8 and step 11 falls by 0.35, so the text rises,
            // then sinks, and ends 27.5 above its start.
            for (int i = 0; i < 10 * 2; ++i)
            {
                pos.x += UpSpeedX;
                pos.y += UpSpeedY;
                UpSpeedY -= subSpeed;

                textTransform.localPosition = pos;

                // On the last 5 frames (i from 15 to 19) alpha drops by 0.2 each frame. The clamp
                // keeps float rounding from making it negative.
                if (i >= 15)
                {
                    color.a -= 1.0f / 5.0f;
                    if (color.a < 0.0f)
                    {
                        color.a = 0.0f;
                    }

                    paramText.color = color;
                }

                yield return null;
            }


            // Alpha is set to exactly 0 before the text is hidden.
            color.a = 0;
            paramText.color = color;

            paramText.gameObject.SetActive(false);
        }
    }
}
