/*
 * Drives one reward-detail widget that shows an item, a costume or a skill, switching which
 * images, name, count and description rows are visible by the object's kind. Callers first pick
 * what to show with SetObject, SetCostume or SetSkill, which record the object in one shared
 * RewardObject and flag the front and back images for reloading only when the type or id changed.
 * Images then arrive either through the SetSprite/SetSpriteBack family, fed by an ObjectSprite
 * loader, or through LoadAssetCoroutine, which fetches them from asset managers; both clear the
 * reload flags once a sprite is in place. Costume stats and technique text are handed to
 * ObjectDetailCostumeParam, and skill display to ObjectDetailSkillParam.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data;
using Allavo.Data.Master;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;


namespace Allavo.View.Gadget
{
    /// <summary>
    /// SetObjectText and the image setters branch on _rewardObject, so one of SetObject, SetCostume
    /// or SetSkill must run before them.
    /// </summary>
    public class ObjectDetail : ViewMonoBehaviour
    {
        /// <summary>
        /// Only touched when the retention-limit flag changes, which resets its tint to white.
        /// </summary>
        [SerializeField]
        Image _windowBackImage;

        /// <summary>
        /// Back panel behind the costume or plain picture; its sprite comes from SetSpriteBack or
        /// from the LoadAsset coroutine.
        /// </summary>
        [SerializeField]
        Image _objectBackImage;
        /// <summary>
        /// Costume pictures go here and other non-skill kinds use _objectNoCostumeImage; SetObject
        /// and SetCostume turn on at most one of the two.
        /// </summary>
        [SerializeField]
        Image _objectCostumeImage;
        [SerializeField]
        Image _objectNoCostumeImage;

        [SerializeField]
        Text _objectNameText;
        [SerializeField]
        Text _objectNumText;

        /// <summary>
        /// Holds the top and bottom text pair; it is hidden while a costume's technique text is
        /// shown in its place.
        /// </summary>
        [SerializeField]
        GameObject _basicTextObj;
        [SerializeField]
        Text _topText;
        [SerializeField]
        Text _bottomText;

        [SerializeField]
        Image _dotImage;

        [SerializeField]
        ObjectDetailCostumeParam _costumeParam;
        [SerializeField]
        ObjectDetailSkillParam _skillParam;

        /// <summary>
        /// Loaded from Resources on first access and then kept; a failed load leaves it null, so
        /// the next access tries again. Default back for non-costume kinds.
        /// </summary>
        Sprite _bgSprite = null;
        public Sprite BgSprite
        {
            get
            {
                if (_bgSprite == null)
                {
                    _bgSprite = Resources.Load<Sprite>("Textures/icon_bg");
                }
                return _bgSprite;
            }
        }
        /// <summary>
        /// Same lazy cache for the costume back, used when the costume has no background of its own
        /// (bg 0) or before that one loads.
        /// </summary>
        Sprite _bgSpriteCostume = null;
        public Sprite BgSpriteCostume
        {
            get
            {
                if (_bgSpriteCostume == null)
                {
                    _bgSpriteCostume = Resources.Load<Sprite>("Textures/icon_bg_costume");
                }
                return _bgSpriteCostume;
            }
        }

        /// <summary>
        /// Every Set... call overwrites this instance in place rather than replacing it, so the
        /// RewardObject property keeps returning the same object.
        /// </summary>
        RewardObject _rewardObject = new RewardObject();
        public RewardObject RewardObject
        {
            get { return _rewardObject; }
        }

        /// <summary>
        /// Caller payload; nothing in this class reads it except GetParamObject.
        /// </summary>
        object _objectParam = null;
        /// <summary>
        /// Both start true, so the first object always loads. They are set true again only when the
        /// type or id changes, and drop to false once a sprite has been applied.
        /// </summary>
        bool _reLoadAssetBundleObject = true;
        bool _reLoadAssetBundleObjectBack = true;
        /// <summary>
        /// Last retention-limit flag, compared so that the window tint is reset only when it flips.
        /// </summary>
        bool _isRetentionLimit = false;

        Button _button = null;
        public Button Button
        {
            get { return _button; }
        }

        /// <summary>
        /// True after SetCostume or SetSkill, false after SetObject; SetObjectText passes it on, so
        /// costume technique text uses the player's own costume data instead of master data.
        /// </summary>
        bool _isUser = false;

        /// <summary>
        /// Handle of the running LoadAsset coroutine, kept so that a new request can stop the old
        /// one.
        /// </summary>
        Coroutine _assetLoadCoroutine;

        /// <summary>
        /// E.g. after SetObject with a new id this stays false until both the front and back
        /// setters (or LoadAsset) have applied their sprites.
        /// </summary>
        public bool IsAssetLoaded { get { return !_reLoadAssetBundleObject && !_reLoadAssetBundleObjectBack; } }

        /// <summary>
        /// Shows an object by master type and id as a non-owned view. With the same type and id as
        /// before, the reload flags stay as they are, so applied sprites are kept and only the text
        /// is refreshed; a changed type or id forces both images to reload.
        /// </summary>
        public void SetObject(int objectType, int objectId, int objectNum, bool isRetentionLimit = false)
        {
            if (_rewardObject.objectType != objectType) {
                _reLoadAssetBundleObject = true;
                _reLoadAssetBundleObjectBack = true;
            } else {
                if (_rewardObject.objectId != objectId) {
                    _reLoadAssetBundleObject = true;
                    _reLoadAssetBundleObjectBack = true;
                }
            }

            if (_isRetentionLimit != isRetentionLimit) {
                _isRetentionLimit = isRetentionLimit;
                _windowBackImage.color = Color.white;
            }

            _rewardObject.SetObject(objectType, objectId, objectNum);

            // The count text is computed for every kind but kept only by the last branch; the
            // costume and skill branches blank it.
            string objectName = null;
            string objectNumText = RewardObject.getObjectNum(_rewardObject.objectType, _rewardObject.objectId,  _rewardObject.objectNum);

            // Hide all three picture layers first; each branch then turns on only the layers its
            // kind needs.
            _objectBackImage.gameObject.SetActive(false);
            _objectCostumeImage.gameObject.SetActive(false);
            _objectNoCostumeImage.gameObject.SetActive(false);
            // Costume: back plus costume picture, name from master data, and stats from the master
            // costume record.
            if (_rewardObject.IsCostume()) {
                _objectBackImage.gameObject.SetActive(true);
                _objectCostumeImage.gameObject.SetActive(true);
                _dotImage.gameObject.SetActive(true);

                objectName = RewardObject.getObjectName(_rewardObject.objectType, _rewardObject.objectId);
                objectNumText = string.Empty;
                _costumeParam.SetMasterCostume(_rewardObject.objectId);
                _skillParam.gameObject.SetActive(false);
            } else if (_rewardObject.IsSkill()) {
                _dotImage.gameObject.SetActive(false);

                objectName = string.Empty;
                objectNumText = string.Empty;
                _costumeParam.gameObject.SetActive(false);
                _skillParam.SetMasterSkill(_rewardObject.objectId);

            } else {
                _objectBackImage.gameObject.SetActive(true);
                _objectNoCostumeImage.gameObject.SetActive(true);
                _dotImage.gameObject.SetActive(true);
                objectName = RewardObject.getObjectName(_rewardObject.objectType, _rewardObject.objectId);
                
                _costumeParam.gameObject.SetActive(false);
                _skillParam.gameObject.SetActive(false);

            }
            // Marks a master view, so the costume technique text shows the generic unlock line.
            _isUser = false;

            _objectNameText.text = objectName;
            _objectNumText.text = objectNumText;

            // Must run after _rewardObject and _isUser are set, since it branches on both.
            SetObjectText();
        }

        /// <summary>
        /// Shows one of the player's own costumes, looked up by id in GlobalData's CostumeList,
        /// under type number 3 with count 1. The reload flags follow the same type/id comparison as
        /// SetObject.
        /// </summary>
        public void SetCostume(int costumeId)
        {
            int objectType = 3;
            int objectId = costumeId;
            int objectNum = 1;

            if (_rewardObject.objectType != objectType) {
                _reLoadAssetBundleObject = true;
                _reLoadAssetBundleObjectBack = true;
            } else {
                if (_rewardObject.objectId != objectId) {
                    _reLoadAssetBundleObject = true;
                    _reLoadAssetBundleObjectBack = true;
                }
            }
            _rewardObject.SetObject(objectType, objectId, objectNum);

            _objectBackImage.gameObject.SetActive(true);
            _objectCostumeImage.gameObject.SetActive(true);
            _objectNoCostumeImage.gameObject.SetActive(false);
            _dotImage.gameObject.SetActive(true);

            string objectName = RewardObject.getObjectName(_rewardObject.objectType, _rewardObject.objectId);
            string objectNumText = string.Empty;

            // A costume owned more than once gets its duplicate count appended, e.g. name X with
            // DuplicateCount 2 shows "X+2"; a count of 0 leaves the name unchanged.
            Domain.Chara.Costume costume = GlobalData.Instance.CostumeList.GetCostume(_rewardObject.objectId);
            if (costume.DuplicateCount > 0) {
                objectName += "+" + costume.DuplicateCount;
            }

            // Unlike SetObject, the stats, gauge and Allavo amount come from the owned costume.
            _costumeParam.SetCostume(_rewardObject.objectId);
            _skillParam.gameObject.SetActive(false);

            // Lets SetCostumeText use the owned costume's exp and technique percent.
            _isUser = true;

            _objectNameText.text = objectName;
            _objectNumText.text = objectNumText;

            SetObjectText();
        }
        /// <summary>
        /// Shows an owned skill under type number 7: every picture layer and the name and count
        /// texts are cleared, and the skill panel fills itself from the skill id.
        /// </summary>
        public void SetSkill(int skillId)
        {
            int objectType = 7;
            int objectId = skillId;
            int objectNum = 1;

            if (_rewardObject.objectType != objectType) {
                _reLoadAssetBundleObject = true;
                _reLoadAssetBundleObjectBack = true;
            } else {
                if (_rewardObject.objectId != objectId) {
                    _reLoadAssetBundleObject = true;
                    _reLoadAssetBundleObjectBack = true;
                }
            }
            _rewardObject.SetObject(objectType, objectId, objectNum);

            _objectBackImage.gameObject.SetActive(false);
            _objectCostumeImage.gameObject.SetActive(false);
            _objectNoCostumeImage.gameObject.SetActive(false);
            _dotImage.gameObject.SetActive(false);

            string objectName = string.Empty;
            string objectNumText = string.Empty;

            _isUser = true;
            _costumeParam.gameObject.SetActive(false);
            _skillParam.SetSkill(_rewardObject.objectId);
            

            _objectNameText.text = objectName;
            _objectNumText.text = objectNumText;

            SetObjectText();
        }

        /// <summary>
        /// Stores a caller value with the widget, for retrieval through GetParamObject, for example
        /// inside the callback that AddListenerButton passes this widget to.
        /// </summary>
        public void SetParamObject<T>(T objectParam)
        {
            _objectParam = objectParam;
        }
        /// <summary>
        /// Unchecked cast: asking for a type other than the stored one throws InvalidCastException,
        /// and a value-type T with nothing stored throws NullReferenceException.
        /// </summary>
        public T GetParamObject<T>()
        {
            return (T)_objectParam;
        }

        /// <summary>
        /// Chooses the description area by kind. Costumes hide the basic text and show technique
        /// text, skills keep the basic text but blank it, and every other kind shows its master
        /// description on the top line. Calling it again restores this text after SetText replaced
        /// it.
        /// </summary>
        public void SetObjectText()
        {
            if (_rewardObject.IsCostume()) {
                _basicTextObj.SetActive(false);
                _costumeParam.SetCostumeText(true, _isUser, _rewardObject.objectId);
                return;
            } else if (_rewardObject.IsSkill()) {
                _basicTextObj.SetActive(true);
                _costumeParam.SetCostumeText(false, false);
                _topText.text = string.Empty;
                _bottomText.text = string.Empty;
                return;
            }

            _basicTextObj.SetActive(true);
            _costumeParam.SetCostumeText(false, false);

            // The master description goes through LineBreakString with 15 before display, and the
            // bottom line stays empty.
            _topText.text = RewardObject.getObjectText(_rewardObject.objectType, _rewardObject.objectId).LineBreakString(15);
            _bottomText.text = string.Empty
                ;
        }

        /// <summary>
        /// Replaces the description with caller text for any kind. It hides the costume technique
        /// text, so a costume view shows plain text until SetObjectText runs again.
        /// </summary>
        public void SetText(string topText, string bottomText)
        {
            _basicTextObj.SetActive(true);
            _costumeParam.SetCostumeText(false, false);
            _topText.text = topText;
            _bottomText.text = bottomText;
        }

        /// <summary>
        /// Adds a click handler that receives this widget. The sound listener is added only while
        /// the button is disabled, the state InitListenerButton leaves, so it is registered once
        /// per init. Each later call only appends another callback: Init, Add(a), Add(b) gives
        /// sound, a, b, all run on one click.
        /// </summary>
        public void AddListenerButton(Action<ObjectDetail> callback)
        {
            // The first call fetches the Button and leaves it disabled with no listeners, so the
            // sound listener below gets attached.
            if (_button == null) {
                InitListenerButton();
            }

            if (!_button.enabled) {
                _button.onClick.AddListener(
                () =>
                {
                    AudioManager.Instance.PlaySE(1);
                });
            }
            _button.enabled = true;
            _button.onClick.AddListener(
            () =>
            {
                callback(this);
            });
        }

        /// <summary>
        /// Resets the button to disabled with no listeners. Requires a Button component on this
        /// GameObject.
        /// </summary>
        public void InitListenerButton()
        {
            if (_button == null) {
                _button = GetComponent<Button>();
            }
            _button.enabled = false;
            _button.onClick.RemoveAllListeners();
        }
        /// <summary>
        /// Shows the arrow only for a positive value; zero and negatives hide it.
        /// </summary>
        void SetActiveStatusArrow(GameObject arrowObj, int num)
        {
            if (num <= 0) {
                arrowObj.SetActive(false);
            } else {
                arrowObj.SetActive(true);
            }
        }
        /// <summary>
        /// Loads the back through ObjectSprite in the costume-back format and applies whatever
        /// sprite comes back.
        /// </summary>
        public void SetSpriteBack(ObjectSprite objectSprite, int objectType, int objectId, Action<int, int, ImageSize.Format> callback)
        {
            SetSpriteBack(objectSprite.LoadAsset(objectType, objectId, callback, ImageSize.Format.CostumeBack));
        }
        /// <summary>
        /// Applies the default back first (costume or plain; none for skills), then, for a costume
        /// with a nonzero bg, the given sprite on top. A null sprite in that case returns before
        /// the flag clears, so the default back stays and a later call with the loaded sprite can
        /// still apply it. In every other case the flag clears.
        /// </summary>
        public void SetSpriteBack(Sprite sprite)
        {
            if (_reLoadAssetBundleObjectBack) {
                if (!_rewardObject.IsSkill()) {
                    if (_rewardObject.IsCostume()) {
                        _objectBackImage.sprite = BgSpriteCostume;
                        _objectBackImage.color = Color.white;
                    } else {
                        _objectBackImage.sprite = BgSprite;
                        _objectBackImage.color = Color.white;
                    }
                }
            }
            if (_rewardObject.IsCostume() && _reLoadAssetBundleObjectBack && _rewardObject.IsCostume()) {
                var masterCostume = MasterDataManager.Instance.MasterCostume.Find(_rewardObject.objectId);
                if (masterCostume.bg != 0) {
                    if(sprite == null) {
                        return;
                    }
                    _objectBackImage.sprite = sprite;
                    _objectBackImage.color = Color.white;
                }
            }
            _reLoadAssetBundleObjectBack = false;
        }
        /// <summary>
        /// Each wrapper below fixes the type number for one kind, some with id 0. Only
        /// SetSpriteCostume passes a back callback, so it is the only wrapper that also loads the
        /// back.
        /// </summary>
        public void SetSpriteSStar(ObjectSprite objectSprite, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 1, 0, callback);
        }
        public void SetSpriteCostume(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback, Action<int, int, ImageSize.Format> backCallback)
        {
            SetSprite(objectSprite, 3, objectId, callback, backCallback);
        }
        /// <summary>
        /// The item, skill and room-item wrappers let the caller choose an image format, resolved
        /// for the type by ObjectSprite.DefaultFormat.
        /// </summary>
        public void SetSpriteItem(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
        {
            format = ObjectSprite.DefaultFormat(4, format);
            SetSprite(objectSprite, 4, objectId, callback, null, format);
        }
        public void SetSpriteMP(ObjectSprite objectSprite, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 5, 0, callback);
        }
        public void SetSpriteEMP(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 6, objectId, callback);
        }

        public void SetSpriteSkill(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
        {
            format = ObjectSprite.DefaultFormat(7, format);
            SetSprite(objectSprite, 7, objectId, callback, null, format);
        }
        public void SetSpriteRecoveryItem(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 9, objectId, callback);
        }
        public void SetSpriteKeyItem(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 10, objectId, callback);
        }
        public void SetSpriteExchangePoint(ObjectSprite objectSprite, Action<int, int, ImageSize.Format> callback)
        {
            SetSprite(objectSprite, 11, 0, callback);
        }
        public void SetSpriteRoomItem(ObjectSprite objectSprite, int objectId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
        {
            format = ObjectSprite.DefaultFormat(8, format);
            SetSprite(objectSprite, 8, objectId, callback, null, format);
        }
        /// <summary>
        /// Resolves the format for the type, then loads the front image through ObjectSprite and
        /// applies it. The back loads only when backCallback is given.
        /// </summary>
        public void SetSprite(ObjectSprite objectSprite, int objectType, int objectId, Action<int, int, ImageSize.Format> callback, Action<int, int, ImageSize.Format> backCallback = null, ImageSize.Format format = ImageSize.Format.Default)
        {
            format = ObjectSprite.DefaultFormat(objectType, format);

            SetSprite(objectSprite.LoadAsset(objectType, objectId, callback, format));
            if (backCallback != null) {
                SetSpriteBack(objectSprite, objectType, objectId, backCallback);
            }
        }

        /// <summary>
        /// Picks the target image by kind: the skill panel image, the costume image or the plain
        /// image. While a reload is pending, the target is made transparent first so an old picture
        /// never shows for a new object. A null sprite then returns with the flag still set,
        /// leaving the image hidden until a later call supplies a sprite. Once a sprite is applied
        /// the flag clears, and later calls do nothing until the type or id changes.
        /// </summary>
        public void SetSprite(Sprite sprite)
        {
            if (_reLoadAssetBundleObject) {
                if (_rewardObject != null) {
                    if (_rewardObject.IsSkill()) {
                        _skillParam.SkillImage.color = Color.clear;
                    } else if (_rewardObject.IsCostume()) {
                        _objectCostumeImage.color = Color.clear;
                    } else {
                        _objectNoCostumeImage.color = Color.clear;
                    }
                }
            }

            if (sprite == null) {
                return;
            }

            if (_reLoadAssetBundleObject) {
                if (_rewardObject != null) {
                    if (_rewardObject.IsSkill()) {
                        _skillParam.SkillImage.sprite = sprite;
                        _skillParam.SkillImage.color = Color.white;
                    } else if (_rewardObject.IsCostume()) {
                        _objectCostumeImage.sprite = sprite;
                        _objectCostumeImage.color = Color.white;
                    } else {
                        _objectNoCostumeImage.sprite = sprite;
                        _objectNoCostumeImage.color = Color.white;
                    }
                }
                _reLoadAssetBundleObject = false;
            }
        }

        /// <summary>
        /// Stops the previous run before starting a new one, so two loads never write the same
        /// images. Unity stops a coroutine only through the MonoBehaviour that started it, so pass
        /// the same host each time.
        /// </summary>
        public void LoadAssetCoroutine(MonoBehaviour monoBehaviour, bool CheckGK = false)
        {
            if (_assetLoadCoroutine != null) {
                monoBehaviour.StopCoroutine(_assetLoadCoroutine);
                _assetLoadCoroutine = null;
            }
            _assetLoadCoroutine = monoBehaviour.StartCoroutine(LoadAsset(CheckGK));
        }

        /// <summary>
        /// Loads images from the asset managers instead of an ObjectSprite, waiting for the back
        /// first and then the front. If both flags are already clear, it only clears the handle.
        /// </summary>
        System.Collections.IEnumerator LoadAsset(bool CheckGK = false)
        {
            if (_reLoadAssetBundleObject || _reLoadAssetBundleObjectBack) {
                // Hide the front layers now, so the old picture is not seen while the load runs.
                if (_reLoadAssetBundleObject) {
                    _objectCostumeImage.color = Color.clear;
                    _objectNoCostumeImage.color = Color.clear;
                    if (_rewardObject.IsSkill()) {
                        _skillParam.SkillImage.color = Color.clear;
                    }
                }

                // Costume backs come from BgAssetManager when the master record names one (bg
                // nonzero); otherwise they use the default costume back. Skills get no back. The
                // back flag clears after the wait, whether or not the load callback ran.
                if (_reLoadAssetBundleObjectBack) {
                    if (_rewardObject.IsCostume()) {
                        var masterCostume = MasterDataManager.Instance.MasterCostume.Find(_rewardObject.objectId);
                        if (masterCostume.bg != 0) {
                            yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(masterCostume.bg, BgCategory.Costume, asset =>
                            {
                                _objectBackImage.sprite = asset;
                            });
                        } else {
                            _objectBackImage.sprite = BgSpriteCostume;
                        }
                    } else if (!_rewardObject.IsSkill()) {
                        _objectBackImage.sprite = BgSprite;
                    }
                    _reLoadAssetBundleObjectBack = false;
                }

                // The front flag clears only inside the load callbacks, so a load that never calls
                // back leaves it set and IsAssetLoaded false.
                if (_reLoadAssetBundleObject) {
                    if (_rewardObject != null) {
                        if (_rewardObject.IsSkill()) {
                            yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(
                                ItemAssetManager.ItemCategory.Skill,
                                _rewardObject.objectId,
                                ImageSize.Format.Normal,
                                asset =>
                                {
                                    _skillParam.SkillImage.sprite = asset;
                                    _skillParam.SkillImage.color = Color.white;
                                    _reLoadAssetBundleObject = false;
                                });
                        }  else if (_rewardObject.IsItem()) {
                            // Items load in format S from ItemAssetManager. Any remaining kind
                            // uses RewardObject's own loader and passes CheckGK through.
                            yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(
                                ItemAssetManager.ItemCategory.Item,
                                _rewardObject.objectId,
                                ImageSize.Format.S,
                                asset =>
                                {
                                    // Unity's null check is also true for an image destroyed
                                    // before the load finished.
                                    if (_objectNoCostumeImage != null) {
                                        _objectNoCostumeImage.sprite = asset;
                                        _objectNoCostumeImage.color = Color.white;
                                    }
                                    _reLoadAssetBundleObject = false;
                                });
                        } else {
                            yield return _rewardObject.LoadAsset(
                                asset =>
                                {
                                    if (_rewardObject.IsCostume()) {
                                        _objectCostumeImage.sprite = asset;
                                        _objectCostumeImage.color = Color.white;
                                    } else {
                                        _objectNoCostumeImage.sprite = asset;
                                        _objectNoCostumeImage.color = Color.white;
                                    }
                                    _reLoadAssetBundleObject = false;
                                }, CheckGK);
                        }
                    }
                }
            }
            // Reached only when the coroutine runs to its end; a stopped run is cleared by
            // LoadAssetCoroutine instead.
            _assetLoadCoroutine = null;
        }
    }
}
