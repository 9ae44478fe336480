/*
 * Shows a detail panel for one book entry and picks an item, costume or skill sub-window by object
 * type. Initialize must run before Open, because it creates the ObjectSprite that Open uses for
 * the icon; it also hides the panel. Open fills the chosen window's image, name and description
 * from master data or RewardObject, then requests the sprite. Both the sprite it returns and any
 * sprite that later reaches ObjectSpriteCallback go through UpdateImage, which sends the sprite to
 * the image of the same type. A pop-up window is also available and is created the first time it
 * is read.
 */
using UnityEngine;
using UnityEngine.UI;

using Amazing;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Master;
using Allavo.View.Common;
using Allavo.View.Gadget;

namespace Allavo.View.Book
{
    public class BookDetailView : ViewMonoBehaviour
    {
        // オブジェクト
        [SerializeField]
        private GameObject _itemWindow = null;
        [SerializeField]
        private ItemDetailImage _itemDetailImage = null;
        [SerializeField]
        private Text _itemTextName = null;
        [SerializeField]
        private Text _itemTextDescription = null;

        [SerializeField]
        private GameObject _costumeWindow = null;
        [SerializeField]
        private CostumeDetailImage _costumeDetailImage = null;
        [SerializeField]
        private Text _costumeTextName = null;
        [SerializeField]
        private Text _costumeTextDescription = null;

        [SerializeField]
        private GameObject _skillWindow = null;
        [SerializeField]
        private SkillDetailImage _skillDetailImage = null;
        [SerializeField]
        private Text _skillTextName = null;
        [SerializeField]
        private Text _skillTextDescription = null;

        // オブジェクトマネージャー
        private ObjectSprite _objectSprite = null;

        // アイテムの情報確認用ウィンドウ
        private const string POP_UP_WINDOW_FILE = "Prefabs/Gadget/PopUp";
        /// <summary>
        /// Cache for the pop-up; it stays null until the PopUpWindow getter first runs.
        /// </summary>
        private PopUpWindow _popUpWindow = null;
        public PopUpWindow PopUpWindow
        {
            get
            {
                // The pop-up is loaded from Resources and instantiated only on first access, and
                // later reads return the same instance. It is parented to this view's parent
                // rather than to this view. Its scale and local position are reset so it appears
                // at normal size at the parent's origin.
                if (_popUpWindow == null)
                {
                    GameObject prefab = Resources.Load(POP_UP_WINDOW_FILE) as GameObject;
                    _popUpWindow = UIUtil.Instantiate<PopUpWindow>(prefab, gameObject.transform.parent, false);
                    _popUpWindow.transform.localScale = Vector3.one;
                    _popUpWindow.transform.localPosition = Vector3.zero;
                }
                return _popUpWindow;
            }
        }

        // リワードオブジェクト
        private int _objectType = -1;
        /// <summary>
        /// Both stay -1 until Open stores the entry being shown.
        /// </summary>
        private int _objectId = -1;

        // 初期化
        public void Initialize(MonoBehaviour parent)
        {
            // リワードオブジェクト管理クラスの初期化
            _objectSprite = ObjectSprite.CreateInstance();
            _objectSprite.Initialize(parent);

            this.gameObject.SetActive(false);
        }

        // 開く
        public void Open(int objectType, int objectId)
        {
            AudioManager.Instance.PlaySE(AudioDefine.SE.BTM001);

            // All three windows are hidden first, so only the one matching the type ends up
            // visible, even when the previous Open showed a different type.
            _itemWindow.SetActive(false);
            _costumeWindow.SetActive(false);
            _skillWindow.SetActive(false);

            _objectType = objectType;
            _objectId = objectId;
            if (_objectType == RewardObject.OBJECT_TYPE_COSTUME)
            {
                // コスチュームの場合
                MasterCostumeRecord master_costume = MasterDataManager.Instance.MasterCostume.Find(_objectId);
                // The costume's technique is looked up through its wazaId, so the description
                // needs both records.
                MasterWazaRecord master_waza = MasterDataManager.Instance.MasterWaza.Find(master_costume.wazaId);

                _costumeWindow.SetActive(true);

                _costumeDetailImage.UpdateView(objectType, objectId, MemoryStateActive.EVENT_CHALLENGE_ID_NONE, false);
                _costumeDetailImage.SetStateActive(false);
                _costumeTextName.text = master_costume.name;
                // Builds four lines: the costume description, an empty line, the technique name,
                // then the technique description with its Rate filled in by TextReplacer.
                _costumeTextDescription.text = master_costume.description + "\n";
                _costumeTextDescription.text += "\n";
                _costumeTextDescription.text += master_waza.Name + "\n";
                _costumeTextDescription.text += TextReplacer.WazaDescriotion(master_waza.Description, master_waza.Rate) + "\n";
            }
            else
            if (_objectType == RewardObject.OBJECT_TYPE_SKILL)
            {
                // スキルの場合
                MasterSkillRecord masterSkillRecord = MasterDataManager.Instance.MasterSkill.Find(_objectId);
                // The type sentence gets the character's name in front only for character-bound
                // skills; a skill whose CharaId is CHARA_ID_NONE keeps the plain sentence.
                string text = string.Format("{0}です。", masterSkillRecord.SkillTypeName);
                if (masterSkillRecord.CharaId != MasterChara.CHARA_ID_NONE)
                {
                    // キャラクター指定
                    MasterCharaRecord masterCharaRecord = MasterDataManager.Instance.MasterChara.Find(masterSkillRecord.CharaId);
                    text = string.Format("{0}専用の{1}", masterCharaRecord.Name, text);
                }
                // 改行文字を挿入
                text = StringUtility.LineBreakString(text, 18);

                // 説明文の作成
                text = TextReplacer.SkillDescription(masterSkillRecord.Description, masterSkillRecord.Value) + "\n" + text;

                // The final text is the skill description, a newline, then the type sentence; only
                // the type sentence went through the width-18 wrap.
                _skillWindow.SetActive(true);

                // Each branch updates its detail image with EVENT_CHALLENGE_ID_NONE and false and
                // then turns its state marker off, in the same way.
                _skillDetailImage.UpdateView(objectType, objectId, MemoryStateActive.EVENT_CHALLENGE_ID_NONE, false);
                _skillDetailImage.SetStateActive(false);
                _skillTextName.text = masterSkillRecord.Name;
                _skillTextDescription.text = text;
            }
            else
            {
                // その他 
                _itemWindow.SetActive(true);

                _itemDetailImage.UpdateView(objectType, objectId, MemoryStateActive.EVENT_CHALLENGE_ID_NONE, false);
                _itemDetailImage.SetStateActive(false);
                // Any other type takes its name and text from RewardObject, and the text is
                // wrapped at width 18.
                _itemTextName.text = RewardObject.getObjectName(_objectType, _objectId);
                _itemTextDescription.text = StringUtility.LineBreakString(RewardObject.getObjectText(_objectType, _objectId), 18);
            }
            // 画像の読み込み
            UpdateImage(_objectType, _objectSprite.LoadAsset(_objectType, _objectId, ObjectSpriteCallback, ImageSize.Format.Normal));

            // The panel is activated last, so it appears only after its contents are set.
            this.gameObject.SetActive(true);
        }

        // 閉じる
        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        // 閉じるボタンが押された
        public void OnClickButtonClose()
        {
            AudioManager.Instance.PlaySE(AudioDefine.SE.BTM002);
            this.Close();
        }

        /// <summary>
        /// Sends a sprite to the costume, skill or item image by type; the checks match the
        /// branches in Open, so the sprite lands in the visible window.
        /// </summary>
        private void UpdateImage(int objectType, Sprite sprite)
        {
            if (objectType == RewardObject.OBJECT_TYPE_COSTUME)
            {
                _costumeDetailImage.UpdateImage(sprite);
            }
            else
            if (objectType == RewardObject.OBJECT_TYPE_SKILL)
            {
                _skillDetailImage.UpdateImage(sprite);
            }
            else
            {
                // その他 
                _itemDetailImage.UpdateImage(sprite);
            }
        }

        private void ObjectSpriteCallback(int objectType, int objectId, ImageSize.Format format)
        {
            // Runs when ObjectSprite reports a loaded sprite, fetches that sprite by type, id and
            // format and applies it; it does not compare them with the entry currently shown.
            UpdateImage(objectType, _objectSprite.GetSprite(objectType, objectId, format));
        }
    }
}
