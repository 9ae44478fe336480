/*
 * Shows a detail pop-up for one object in one of three layouts: type 3 uses the costume window,
 * type 7 the skill window, and every other type the item window. Open hides all windows and their
 * buttons, fills the matching one from global and master data, then starts an async sprite load
 * whose result reaches the same detail image through ObjectSpriteCallback. The button handlers
 * reuse the type and id from the last Open to queue scene arguments and load the practice, map,
 * costume or skill scene. When the character is not in the player's chara list, they show a lazily
 * built pop-up instead. Initialize must run before Open, because it creates the sprite loader.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.View.Common;
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Item {
    using Chara = Domain.Chara.Chara;
    public class ItemDetailView : ViewMonoBehaviour {
        [SerializeField] private GameObject _itemWindow = null;
        [SerializeField] private ItemDetailImage _itemDetailImage;
        [SerializeField] private Text _itemTextName;
        [SerializeField] private Text _itemTextDescription;
        [SerializeField] private Button _itemButtonPractice;

        [SerializeField] private GameObject _costumeWindow = null;
        [SerializeField] private CostumeDetailImage _costumeDetailImage;
        [SerializeField] private Text _costumeTextName = null;
        [SerializeField] private Text _costumeTextDescription = null;
        [SerializeField] private Button _costumeButtonAllavoMap;
        [SerializeField] private Button _costumeButtonCostume;
        [SerializeField] private Text _costumeAllavoText;
        [SerializeField] private Text _costumeAllavoValueText;
        
        [SerializeField] private GameObject _skillWindow;
        [SerializeField] private SkillDetailImage _skillDetailImage;
        [SerializeField] private Text _skillTextName;
        [SerializeField] private Text _skillTextDescription;
        [SerializeField] private Button _skillButtonSkill;

        private ObjectSprite _objectSprite;
        private PopUpWindow _popUpWindow = null;
        
        /// <summary>
        /// Set by Open and read by the button handlers; -1 until the first Open.
        /// </summary>
        private int _objectType = -1;
        private int _objectId = -1;
        
        /// <summary>
        /// Built on first use from the PopUp prefab in Resources, as a sibling of this view under
        /// the same parent, with scale reset to one and position to the parent's origin; later
        /// calls return the same instance.
        /// </summary>
        public PopUpWindow PopUpWindow {
            get {
                if (this._popUpWindow == null) {
                    GameObject obj = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
                    this._popUpWindow = UIUtil.Instantiate<PopUpWindow>(obj, this.gameObject.transform.parent, false);
                    this._popUpWindow.transform.localScale = Vector3.one;
                    this._popUpWindow.transform.localPosition = Vector3.zero;
                }
                return this._popUpWindow;
            }
        }
        
        /// <summary>
        /// The sprite loader is initialised with the given parent, and the view starts hidden until
        /// Open.
        /// </summary>
        public void Initialize(MonoBehaviour parent) {
            this._objectSprite = Singleton<ObjectSprite>.CreateInstance();
            this._objectSprite.Initialize(parent);
            this.gameObject.SetActive(false);
        }

        public void Open(int objectType, int objectId) {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            // Every window and button is switched off first, so nothing from the previous object
            // stays visible when a different type is opened next.
            this._itemWindow.SetActive(false);
            this._itemButtonPractice.gameObject.SetActive(false);
            this._costumeWindow.SetActive(false);
            this._costumeButtonAllavoMap.gameObject.SetActive(false);
            this._costumeButtonCostume.gameObject.SetActive(false);
            this._skillWindow.SetActive(false);
            this._skillButtonSkill.gameObject.SetActive(false);

            this._objectType = objectType;
            this._objectId = objectId;
            
            if (this._objectType == 3) {
                Domain.Chara.Costume costume = GlobalData.Instance.CostumeList.GetCostume(this._objectId);
                // Looked up before the branch below, but only read when WazaId is above 0.
                MasterWazaRecord masterWaza = Singleton<MasterDataManager>.Instance.MasterWaza.Find(costume.WazaId);
                
                this._costumeWindow.SetActive(true);
                this._costumeDetailImage.UpdateView(objectType, objectId, 0, true);
                this._costumeTextName.text = costume.Name;
                // The text is built in pieces: the description, a blank line, then either the Waza
                // name plus the Waza description with WazaPercent filled in by TextReplacer, or a
                // fixed string.
                this._costumeTextDescription.text = costume.Description + "\n";
                if (costume.WazaId > 0) {
                    this._costumeTextDescription.text += "\n"; 
                    this._costumeTextDescription.text += costume.WazaName + "\n";
                    this._costumeTextDescription.text += TextReplacer.WazaDescriotion(masterWaza.Description, costume.WazaPercent) + "\n";
                }
                else {
                    this._costumeTextDescription.text += "\n";
                    this._costumeTextDescription.text += "技なし";
                }
                this._costumeButtonAllavoMap.gameObject.SetActive(true);
                this._costumeButtonCostume.gameObject.SetActive(true);
                // The label takes costume.BaseName, and the value is formatted with thousands
                // separators, e.g. 12345 becomes "12,345".
                this._costumeAllavoText.text = string.Format("監督とのキズナ値\n({0})", costume.BaseName);
                this._costumeAllavoValueText.text = string.Format("{0:#,0}", costume.Allavo); 
            }
            else if (this._objectType == 7) {
                Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(this._objectId);
                Chara chara = GlobalData.Instance.CharaList.GetChara(skill.MasterSkill.CharaId);
                // Uses the owned chara's name when the player has that chara, otherwise falls back
                // to the master chara record.
                string charaName = (chara == null) ? Singleton<MasterDataManager>.Instance.MasterChara.Find(skill.MasterSkill.CharaId).Name : chara.Name;
                string skillDescription = string.Format("{0}専用の{1}です。", charaName, skill.MasterSkill.SkillTypeName);
                // The generated sentence goes through LineBreakString with 18 and is placed after
                // the skill's own description, which is not wrapped.
                skillDescription = StringUtility.LineBreakString(skillDescription, 18);
                skillDescription = skill.SkillDescription + "\n" + skillDescription;
                
                this._skillWindow.SetActive(true);
                this._skillDetailImage.UpdateView(objectType, objectId, 0, true);
                this._skillTextName.text = skill.SkillName;
                this._skillTextDescription.text = skillDescription;
                this._skillButtonSkill.gameObject.SetActive(true);
            }
            else {
                this._itemWindow.SetActive(true);
                this._itemDetailImage.UpdateView(objectType, objectId, 0, true);
                // Name and text come from RewardObject by type and id; only the text is wrapped.
                this._itemTextName.text = RewardObject.getObjectName(this._objectType, this._objectId);
                this._itemTextDescription.text = StringUtility.LineBreakString(RewardObject.getObjectText(this._objectType, this._objectId), 18);
                // The practice button appears only for type 4.
                this._itemButtonPractice.gameObject.SetActive(this._objectType == 4);
            }

            // The sprite returned right away is shown now; when the load completes,
            // ObjectSpriteCallback fetches it again and routes it by type.
            UpdateImage(objectType, this._objectSprite.LoadAsset(objectType, objectId, this.ObjectSpriteCallback, ImageSize.Format.Normal));
            this.gameObject.SetActive(true);
        }
        
        public void Close() {
            this.gameObject.SetActive(false);
        }
        
        public void OnClickButtonClose() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.CANCEL);
            this.Close();
        }

        public void OnClickButtonPractice() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            var sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
            // Scene args are queued before LoadScene, so the practice scene can read which scene
            // to return to.
            sceneManager.AddSceneArg<string>(SceneArg.Practice_BackScene, "Item");
            sceneManager.LoadScene("Practice");
        }
        
        public void OnClickButtonAllavoMap() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            // _objectId is treated as a costume id, so this handler relies on the last Open being
            // type 3; its button is only turned on in that branch.
            MasterCostumeRecord masterCostume = Singleton<MasterDataManager>.Instance.MasterCostume.Find(this._objectId);
            Chara chara = GlobalData.Instance.CharaList.GetChara(masterCostume.charaId);
            // The map scene is only opened for a chara the player has; otherwise the pop-up
            // explains, and its close button hides it again.
            if (chara != null) {
                var sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
                sceneManager.AddSceneArg<int>(SceneArg.AllavoMap_SceneState, (int)AllavoMap.State.Costume);
                sceneManager.AddSceneArg<int>(SceneArg.AllavoMap_CostumeCharaId, masterCostume.charaId);
                sceneManager.AddSceneArg<int>(SceneArg.AllavoMap_CostumeCostumeId, masterCostume.costumeId);
                sceneManager.LoadScene("AllavoMap");
            }
            else {
                // The shared pop-up is reset with Initialize and then fully reconfigured on every
                // use, here and in the other two handlers.
                this.PopUpWindow.Initialize();
                this.PopUpWindow.SetButtonOne(true);
                this.PopUpWindow.SetWindowText("所属していない部員の衣装です", 20);
                this.PopUpWindow.SetCloseButtonText("閉じる", 20);
                this.PopUpWindow.SetCloseOnClickCallback(() => {
                    this.PopUpWindow.UpdatePopUp(false);
                });
                this.PopUpWindow.UpdatePopUp(true);
            }
        }
        
        public void OnClickButtonCostume() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            // Same costume lookup as the map button; only the chara id and the back-scene name are
            // passed to the costume scene.
            MasterCostumeRecord masterCostume = Singleton<MasterDataManager>.Instance.MasterCostume.Find(this._objectId);
            Chara chara = GlobalData.Instance.CharaList.GetChara(masterCostume.charaId);
            if (chara != null) {
                var sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
                sceneManager.AddSceneArg<int>(SceneArg.Costume_CharaId, masterCostume.charaId);
                sceneManager.AddSceneArg<string>(SceneArg.Costume_BackScene, "Item");
                sceneManager.LoadScene("Costume");
            }
            else {
                this.PopUpWindow.Initialize();
                this.PopUpWindow.SetButtonOne(true);
                this.PopUpWindow.SetWindowText("所属していない部員の衣装です", 20);
                this.PopUpWindow.SetCloseButtonText("閉じる", 20);
                this.PopUpWindow.SetCloseOnClickCallback(() => {
                    this.PopUpWindow.UpdatePopUp(false);
                });
                this.PopUpWindow.UpdatePopUp(true);
            }
        }
        
        public void OnClickButtonSkill() {
            Singleton<AudioManager>.Instance.PlaySE((int)kSE.DECIDE);
            // _objectId is read as a skill id here, matching the type 7 branch of Open, where this
            // button is shown.
            MasterSkillRecord masterSkill = Singleton<MasterDataManager>.Instance.MasterSkill.Find(this._objectId);
            Chara chara = GlobalData.Instance.CharaList.GetChara(masterSkill.CharaId);
            if (chara != null) {
                if (masterSkill.IsFieldSkill) {
                    // Chooses the field skill slot number for the skill scene: 2 only when slot 1
                    // holds a skill and slot 2 is empty, else 1. E.g. ids 12 and 0 give 2, 12 and
                    // 15 give 1, and 0 and 0 give 1.
                    var specialSkillNum = 1;
                    if (chara.FieldSkill_1.SkillId != 0 && chara.FieldSkill_2.SkillId == 0) {
                        specialSkillNum = 2;
                    }
                    var sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
                    sceneManager.AddSceneArg<int>(SceneArg.Skill_CharaId, masterSkill.CharaId);
                    sceneManager.AddSceneArg<int>(SceneArg.Skill_ChangeSkillType, (int)Skill.ChangeSkillType.FIELD);
                    sceneManager.AddSceneArg<int>(SceneArg.Skill_FieldSkillNum, specialSkillNum);
                }
                else {
                    var sceneManager = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
                    sceneManager.AddSceneArg<int>(SceneArg.Skill_CharaId, masterSkill.CharaId);
                    sceneManager.AddSceneArg<int>(SceneArg.Skill_ChangeSkillType, (int)Skill.ChangeSkillType.BUTTON);
                }
                // Both branches end by setting the back-scene and loading the Skill scene, so the
                // args above are queued first.
                SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg<string>(SceneArg.Skill_BackScene, "Item");
                SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Skill");
            }
            else {
                this.PopUpWindow.Initialize();
                this.PopUpWindow.SetButtonOne(true);
                this.PopUpWindow.SetWindowText("所属していない部員のスキルです", 20);
                this.PopUpWindow.SetCloseButtonText("閉じる", 20);
                this.PopUpWindow.SetCloseOnClickCallback(() => {
                    this.PopUpWindow.UpdatePopUp(false);
                });
                this.PopUpWindow.UpdatePopUp(true);
            }
        }
        
        /// <summary>
        /// Routes a sprite to the detail image of the window that Open turned on for that type,
        /// using the same 3 / 7 / other split.
        /// </summary>
        private void UpdateImage(int objectType, Sprite sprite) {
            if (objectType == 3) {
                this._costumeDetailImage.UpdateImage(sprite);
            }
            else if (objectType == 7) {
                this._skillDetailImage.UpdateImage(sprite);
            }
            else {
                this._itemDetailImage.UpdateImage(sprite);
            }
        }
        
        /// <summary>
        /// Uses the type from the finished load, not _objectType, to pick the target image.
        /// </summary>
        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format) {
            this.UpdateImage(objectType, this._objectSprite.GetSprite(objectType, objectId, format));
        }
    }
}
