/*
 * Wraps one Text in a manga panel and holds its number, two related image references, and the
 * voice ID for the line last set. entryMyText binds and clears the Text; setText then fills it,
 * sets the font and stores the voice ID that GetVoiceId returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Team;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using Allavo.Domain.Voice;
using Allavo.Scene;
using Allavo.Core;



namespace Allavo.View.Soccer
{
    /// <summary>
    /// ソシャゲサッカー用テキストコンテンツ
    /// </summary>
    public class SoccerMangaText : MonoBehaviour
    {
        [SerializeField]
        private int _myTextNo;
        [SerializeField]
        private SoccerMangaImage _fkdsImage;
        [SerializeField]
        private SoccerMangaImage _talkCharaImage;

        //参照テキスト
        [SerializeField]
        private Text _myText;
        private int _voiceId;
        public int MyTextNo
        {
            get { return _myTextNo; }
        }
        public SoccerMangaImage FkdsImage
        {
            get { return _fkdsImage; }
        }
        public SoccerMangaImage TalkCharaImage
        {
            get { return _talkCharaImage; }
        }
        public Text MyText
        {
            get { return _myText; }
        }

        /// <summary>
        /// 参照テキスト登録
        /// </summary>
        /// <param name="entryText">登録テキスト</param>
        public void entryMyText(Text entryText)
        {
            _myText = entryText;
            // Clears any leftover text so the panel stays empty until setText runs.
            _myText.text = string.Empty;
        }

        /// <summary>
        /// テキストセットメソッド
        /// </summary>
        /// <param name="text">テキスト</param>
        public void setText(string text, int voiceId, Font mangaFont)
        {            
            // Turns each literal backslash followed by n in the text data into a real line break,
            // so "Go!" and "Now" joined by that pair show on two lines.
            text = text.Replace("\\n", "\n");
            _myText.text = text;
            _myText.font = mangaFont;
            // Kept only for GetVoiceId; setting the text does not play anything.
            _voiceId = voiceId;
        }

        public int GetVoiceId()
        {
            return _voiceId;
        }
    }
}
