/*
 * Fills a pop-up that announces a new member, using a character id. SetJoinMember is a coroutine:
 * it first waits for the character's bust-up image to load, then takes the name from the master
 * data and the stats, costume and skills from the player's global character list. The info text
 * from the prefab is used as a template: its placeholder is replaced with the character's name.
 * Skill names are resolved through the global skill list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Clubroom
{
    public class MemberJoinPopUpWindowView : PopUpWindow
    {
        [SerializeField]
        private Text _infoText;

        [SerializeField]
        private Text _charaNameText;

        [SerializeField]
        private Image _charaImage;

        [SerializeField]
        private Text _statusShootText;

        [SerializeField]
        private Text _statusDribbleText;

        [SerializeField]
        private Text _statusPassText;

        [SerializeField]
        private Text _statusDefenseText;

        [SerializeField]
        private Text _costumeText;

        [SerializeField]
        private Slider _costumeLvSlider;

        [SerializeField]
        private Text _fieldSkill1Text;

        [SerializeField]
        private Text _fieldSkill2Text;

        [SerializeField]
        private Text _benchSkillText;

        public IEnumerator SetJoinMember(int charaId)
        {
            Sprite imageSprite = null;
            // The load reports the sprite through a callback, and the loop below polls until that
            // callback has stored a non-null sprite.
            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaBustupImage(charaId, delegate(Sprite sprite)
            {
                imageSprite = sprite;
            });
            while (imageSprite == null)
            {
                yield return null;
            }

            _charaImage.sprite = imageSprite;
            MasterCharaRecord masterChara = Singleton<MasterDataManager>.Instance.MasterChara.Find(charaId);
            string replaceText = ReplaceInfoValueText(_infoText.text, masterChara.Name);
            _infoText.text = replaceText;
            _charaNameText.text = masterChara.Name;
            Allavo.Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
            _statusShootText.SetText(chara.Shoot.ToString());
            _statusDribbleText.SetText(chara.Dribble.ToString());
            _statusPassText.SetText(chara.Pass.ToString());
            _statusDefenseText.SetText(chara.Defense.ToString());
            _costumeText.SetText(chara.Costume.Name);
            // The slider shows how far the costume is through its current level, as the rate
            // returned by GetLvExpRate.
            _costumeLvSlider.value = chara.Costume.GetLvExpRate();
            _fieldSkill1Text.SetText(GetSkillName(chara.FieldSkill_1));
            _fieldSkill2Text.SetText(GetSkillName(chara.FieldSkill_2));
            _benchSkillText.SetText(GetSkillName(chara.BenchSkill));
        }

        /// <summary>
        /// Replaces each run of two or more "○" characters with the character name, then turns each
        /// literal backslash-n pair into a real line break. For example, "○○○ joined!\nWelcome"
        /// with the name "Aki" becomes "Aki joined!" and "Welcome" on two lines. A single "○" is
        /// left unchanged.
        /// </summary>
        private string ReplaceInfoValueText(string text, string charaNameValue)
        {
            string value = string.Empty;
            Regex regex = new Regex("○○+");
            string input = text;
            value = regex.Replace(input, charaNameValue);
            value = value.Replace("\\n", "\n");
            return value;
        }

        /// <summary>
        /// Uses the name from the global skill list when that list has the skill's id, and falls
        /// back to the name stored on the character's own skill when it does not.
        /// </summary>
        private string GetSkillName(Domain.Chara.Skill charaSkill)
        {
            string value = string.Empty;
            Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(charaSkill.SkillId);
            if (skill == null)
            {
                value = charaSkill.SkillName;
            }
            else
            {
                value = skill.SkillName;
            }

            return value;
        }
    }
}
