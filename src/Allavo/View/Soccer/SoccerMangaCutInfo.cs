/*
 * Holds one manga panel's image and text parts and fills them from master tables at run time. The
 * attach methods add SoccerMangaImage or SoccerMangaText to child components. entryMangaImage and
 * entryMangaText then snapshot those into the serialized lists that every other method walks, so
 * attach must run first for new children to be listed. Images are keyed by this panel's GameObject
 * name plus each image's GameObject name, both when rows are written and when sprites are
 * restored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Domain.Soccer;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// ソシャゲサッカー用マンガの1コマ（画像・テキスト）
    /// </summary>
    public class SoccerMangaCutInfo : MonoBehaviour
    {
        //コマ番号（テキストマスターの cut_no）
        [SerializeField]
        private int _cutNo;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private List<SoccerMangaImage> _mangaImageList = new List<SoccerMangaImage>();
        [SerializeField]
        private List<SoccerMangaText> _mangaTextList = new List<SoccerMangaText>();

        /// <summary>
        /// Image のある子に SoccerMangaImage をアタッチ
        /// </summary>
        public void attachSoccerMangaImageScript()
        {
            // Passing true includes inactive children, and the search also covers this GameObject
            // itself; the check below skips Images that already carry the script, so repeated
            // calls add no duplicates.
            foreach (Image image in GetComponentsInChildren<Image>(true))
            {
                if (image.GetComponent<SoccerMangaImage>() == null)
                {
                    image.gameObject.AddComponent<SoccerMangaImage>().entryMyImage(image);
                }
            }
        }

        /// <summary>
        /// Text のある子に SoccerMangaText をアタッチ
        /// </summary>
        public void attachSoccerMangaTextScript()
        {
            foreach (Text text in GetComponentsInChildren<Text>(true))
            {
                if (text.GetComponent<SoccerMangaText>() == null)
                {
                    text.gameObject.AddComponent<SoccerMangaText>().entryMyText(text);
                }
            }
        }

        public void entryMangaImage()
        {
            // Replaces the list with a fresh snapshot, inactive children included; components
            // added later stay out until this runs again.
            _mangaImageList = new List<SoccerMangaImage>(GetComponentsInChildren<SoccerMangaImage>(true));
        }

        public void entryMangaText()
        {
            _mangaTextList = new List<SoccerMangaText>(GetComponentsInChildren<SoccerMangaText>(true));
        }

        public void RemoveImageSprite()
        {
            foreach (SoccerMangaImage mangaImage in _mangaImageList)
            {
                mangaImage.MyImage.sprite = null;
            }
        }

        /// <summary>
        /// テーブルのパスから画像参照を復元
        /// </summary>
        public void RestorationImageSprite(MasterMangaImage mangaImageFixed, MasterMangaImage mangaImageChange)
        {
            foreach (SoccerMangaImage mangaImage in _mangaImageList)
            {
                // The fixed table wins; the change table is searched only when the fixed one has
                // no record for this panel-name and image-name pair.
                MasterMangaImageRecord record = mangaImageFixed.Find(gameObject.name, mangaImage.gameObject.name) ?? mangaImageChange.Find(gameObject.name, mangaImage.gameObject.name);
                if (record != null)
                {
                    string path = record.ImagePath;
                    // Resources.Load takes a path without an extension, so the text from the last
                    // '.' is cut: "manga/cut01/bg.png" becomes "manga/cut01/bg", and a path with
                    // no dot is used whole.
                    mangaImage.MyImage.sprite = Resources.Load<Sprite>(path.Substring(0, path.LastIndexOf('.') < 0 ? path.Length : path.LastIndexOf('.')));
                }
            }
        }

        /// <summary>
        /// コマ内の画像を「cut_name gameobject_name image_path」の行で固定・差し替えに分けて出力
        /// </summary>
        public void createImageList(Dictionary<string, string> textureDic, ref string fixedReturnStr, ref string changeReturnStr)
        {
            foreach (SoccerMangaImage mangaImage in _mangaImageList)
            {
                string path;
                // textureDic maps sprite names to paths; images with no sprite or an unmapped
                // sprite name produce no row.
                if (mangaImage.MyImage.sprite == null || !textureDic.TryGetValue(mangaImage.MyImage.sprite.name, out path))
                {
                    continue;
                }
                string line = gameObject.name + "\t" + mangaImage.gameObject.name + "\t" + path + "\n";
                // SwitchType.None rows go to the fixed output and every other type to the change
                // output, the same split cretateChangeMangaImageList uses.
                if (mangaImage.switchingImageType == SoccerMangaImage.SwitchType.None)
                {
                    fixedReturnStr += line;
                }
                else
                {
                    changeReturnStr += line;
                }
            }
        }

        public void setCamera(Camera camera)
        {
            _canvas.worldCamera = camera;
        }

        /// <summary>
        /// 差し替え対象の画像
        /// </summary>
        public List<SoccerMangaImage> cretateChangeMangaImageList()
        {
            return _mangaImageList.FindAll(mangaImage => mangaImage.switchingImageType != SoccerMangaImage.SwitchType.None);
        }

        public void setMangaImage(MasterMangaImage mangaImageFixed, MasterMangaImage mangaImageChange, Dictionary<string, Sprite> mangaSpriteList)
        {
            foreach (SoccerMangaImage mangaImage in _mangaImageList)
            {
                // Switchable images use their own ChangeImagePath; fixed ones replace it with the
                // fixed-table path, or with an empty string when no record exists.
                string path = mangaImage.ChangeImagePath;
                if (mangaImage.switchingImageType == SoccerMangaImage.SwitchType.None)
                {
                    MasterMangaImageRecord record = mangaImageFixed.Find(gameObject.name, mangaImage.gameObject.name);
                    path = record != null ? record.ImagePath : string.Empty;
                }
                Sprite sprite;
                // A path missing from mangaSpriteList leaves the current sprite in place.
                if (mangaSpriteList.TryGetValue(path, out sprite))
                {
                    mangaImage.MyImage.sprite = sprite;
                }
            }
        }

        /// <summary>
        /// 話すキャラと相手からテキスト（解放済みのバリエーション）と吹き出しを決める
        /// </summary>
        public void setMangaText(int mainCharacterId, int subCharacterId, MasterSoccerMangaText mangaText, Font mangaFont)
        {
            foreach (SoccerMangaText text in _mangaTextList)
            {
                // A slot counts as main unless its TalkCharaImage is set and has RelationType.Sub;
                // main slots speak as mainCharacterId to subCharacterId, and sub slots the
                // reverse.
                bool isMain = text.TalkCharaImage == null || text.TalkCharaImage.relationType != SoccerMangaImage.RelationType.Sub;
                int charaId = isMain ? mainCharacterId : subCharacterId;
                int targetId = isMain ? subCharacterId : mainCharacterId;
                // targetId drops to 0 when the PlayerPrefs flag "SoccerMangaTextTargetCommon" is
                // 1, or when IsMessageNoData returns false for the specific partner.
                if (PlayerPrefs.GetInt("SoccerMangaTextTargetCommon", 0) == 1 || !mangaText.IsMessageNoData(charaId, targetId, _cutNo, text.MyTextNo))
                {
                    targetId = 0;
                }
                if (!mangaText.IsMessageNoData(charaId, targetId, _cutNo, text.MyTextNo))
                {
                    text.MyText.text = string.Empty;
                    continue;
                }

                int variationNum = mangaText.GetVariationNum(charaId, targetId, _cutNo, text.MyTextNo);
                // The stored choice is kept separately for main and other slots; the default 0 is
                // out of range and forces the random pick below.
                int variationNo = PlayerPrefs.GetInt(isMain ? "SoccerMangaTextVariationMain" : "SoccerMangaTextVariationOther", 0);
                // The valid range is 1..variationNum. Example: variationNum 3, stored 0, unlocked
                // {1, 3}: Random.Range(0, 2) returns index 0 or 1 because the upper bound is
                // exclusive, giving 1 or 3. With nothing unlocked, or with variationNum 0, the
                // result is 1.
                if (variationNo < 1 || variationNo > variationNum)
                {
                    List<int> unlockList = new List<int>();
                    for (int no = 1; no <= variationNum; no++)
                    {
                        if (mangaText.IsMessageUnLock(charaId, targetId, _cutNo, text.MyTextNo, no))
                        {
                            unlockList.Add(no);
                        }
                    }
                    variationNo = unlockList.Count > 0 ? unlockList[Random.Range(0, unlockList.Count)] : 1;
                }

                MasterSoccerMangaTextRecord record = mangaText.Find(charaId, targetId, _cutNo, text.MyTextNo, variationNo);
                int voiceId;
                // VoiceId is a string; when it is not a valid integer, TryParse leaves voiceId at
                // 0.
                int.TryParse(record.VoiceId, out voiceId);
                text.setText(record.Message, voiceId, mangaFont);
                if (text.FkdsImage != null)
                {
                    text.FkdsImage.setFkdsImageId(record.MessageType);
                    text.FkdsImage.setChangeImagePath("serif/balloon/serif-balloon-" + StringUtility.fillZero(record.MessageType, 3) + ".png");
                }
            }
        }

        public int GetVoiceId(int voiceIndex)
        {
            // voiceIndex indexes the list in entryMangaText order; a value outside 0..Count-1
            // throws ArgumentOutOfRangeException.
            return _mangaTextList[voiceIndex].GetVoiceId();
        }
    }
}
