/*
 * Supplies the sprites for map nodes and space icons, either from Inspector-assigned fields or by
 * loading them through ItemAssetManager. A single scene instance is found by CreateInstance and
 * reached through Instance. LoadIcon picks the icon from a space's kind, its effect string, its
 * lock state and its CG flag, and answers through a callback. Fixed sprites are passed back at
 * once, while item and key-item icons arrive later from coroutines run on this component.
 * AddOutlineToSkill separately turns on an Outline only for item spaces whose reward is a skill.
 */
namespace Allavo.View.AllavoMap
{
    using Allavo.Core;
    using Allavo.Domain.Core;
    using Allavo.Domain.AllavoMap;
    using UnityEngine;
    using UnityEngine.UI;

    public class AllavoMapSpriteManager : MonoBehaviour
    {
        //　メインマスのキャラ画像.
        [SerializeField] Sprite _mainNodeCharaSprite;
        [SerializeField] Sprite _mainNodeCostumeSprite;
        [SerializeField] Sprite _mainNodeOpenSprite;

        // エフェクトアイコン画像.
        [SerializeField] Sprite _iconScenarioSprite;
        [SerializeField] Sprite _iconScenarioUnlockSprite;
        [SerializeField] Sprite _iconScenarioCGSprite;
        [SerializeField] Sprite _iconScenarioUnlockCGSprite;
        [SerializeField] Sprite _iconShootSprite;
        [SerializeField] Sprite _iconDribbleSprite;
        [SerializeField] Sprite _iconPassSprite;
        [SerializeField] Sprite _iconDefenseSprite;
        [SerializeField] Sprite _iconSStarSprite;
        [SerializeField] Sprite _iconCostumeSprite;
        [SerializeField] Sprite _iconLvcapSprite;
        [SerializeField] Sprite _iconVoiceSprite;
        /// <summary>
        /// Stays null until CreateInstance runs; the Instance getter never searches by itself.
        /// </summary>
        private static AllavoMapSpriteManager _instance = null;

        public static AllavoMapSpriteManager Instance
        {
            get { return _instance; }
        }

        public static void CreateInstance()
        {
            // Searches only while nothing is cached, so repeated calls cost little; if the scene
            // has no AllavoMapSpriteManager the field stays null and the next call searches again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AllavoMapSpriteManager>();
            }
        }

        /// <summary>
        /// Callers must use the sprite inside the callback and not assume it is ready on return,
        /// since Item and KeyItem results come from coroutines; a kind not listed falls to default
        /// and the callback is never invoked.
        /// </summary>
        public void LoadIcon(AllavoMapSpaceKind spaceKind, string spaceEffect,bool isUnlock, bool hasScenarioWithCG, System.Action<Sprite> callback)
        {
            switch(spaceKind)
            {
                case AllavoMapSpaceKind.Scenario:
                    // Two flags choose one of four scenario sprites, e.g. hasScenarioWithCG true
                    // and isUnlock false gives the CG sprite without the unlock variant.
                    if (hasScenarioWithCG)
                    {
                        if (isUnlock)
                        {
                            callback(GetIconScenarioUnlockCG());
                        }
                        else
                        {
                            callback(GetIconScenarioCG());
                        }
                    }
                    else
                    {
                        if (isUnlock)
                        {
                            callback(GetIconScenarioUnlock());
                        }
                        else
                        {
                            callback(GetIconScenario());
                        }
                    }
                    break;

                case AllavoMapSpaceKind.Item:
                    // For item spaces spaceEffect holds the serialized reward, parsed the same way
                    // as in AddOutlineToSkill.
                    RewardObject rewardObject = new RewardObject(spaceEffect);
                    GetIconItem(rewardObject, (Sprite sprite) =>
                    {
                        callback(sprite);
                    });
                    break;

                case AllavoMapSpaceKind.MaxLv:
                    callback(GetIconMaxLv());
                    break;

                case AllavoMapSpaceKind.StatusUpShoot:
                    callback(GetIconStatusUpShoot());
                    break;

                case AllavoMapSpaceKind.StatusUpDribble:
                    callback(GetIconStatusUpDribble());
                    break;

                case AllavoMapSpaceKind.StatusUpPass:
                    callback(GetIconStatusUpPass());
                    break;

                case AllavoMapSpaceKind.StatusUpDefense:
                    callback(GetIconStatusUpDefense());
                    break;

                case AllavoMapSpaceKind.Voice:
                    callback(GetIconVoice());
                    break;

                case AllavoMapSpaceKind.KeyItem:
                    // For key items spaceEffect must be a plain integer id; int.Parse throws on
                    // anything else before any callback runs.
                    int keyItemId = int.Parse(spaceEffect);
                    GetIconKeyItem(keyItemId, (Sprite sprite) =>
                    {
                        callback(sprite);
                    });
                    break;

                default:
                    break;
            }            
        }

        public Sprite GetMainNodeChara()
        {
            return _mainNodeCharaSprite;
        }

        public Sprite GetMainNodeCostume()
        {
            return _mainNodeCostumeSprite;
        }

        public Sprite GetMainNodeOpen()
        {
            return _mainNodeOpenSprite;
        }

        public Sprite GetIconScenario()
        {
            return _iconScenarioSprite;
        }

        public Sprite GetIconScenarioUnlock()
        {
            return _iconScenarioUnlockSprite;
        }

        public Sprite GetIconScenarioCG()
        {
            return _iconScenarioCGSprite;
        }

        public Sprite GetIconScenarioUnlockCG()
        {
            return _iconScenarioUnlockCGSprite;
        }

        /// <summary>
        /// Object types 1 and 3 answer at once with fixed sprites, while 4, 9, 7 and 8 each load a
        /// small-format image from their own ItemAssetManager category; any other type never calls
        /// back. Loads run as coroutines on this manager, so its GameObject must be active.
        /// </summary>
        public void GetIconItem(RewardObject rewardObject, System.Action<Sprite> callback)
        {
            switch (rewardObject.objectType)
            {
                case 1:
                    callback(_iconSStarSprite);
                    break;
                case 3:
                    callback(_iconCostumeSprite);
                    break;
                case 4:
                    StartCoroutine(ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.Item, rewardObject.objectId, ImageSize.Format.S, (asset) =>
                    {
                        callback(asset);
                    }));
                    break;
                case 9:
                    StartCoroutine(ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.RecoveryItem, rewardObject.objectId, ImageSize.Format.S, (asset) =>
                    {
                        callback(asset);
                    }));
                    break;
                case 7:
                    StartCoroutine(ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.Skill, rewardObject.objectId, ImageSize.Format.S, (asset) =>
                    {
                        callback(asset);
                    }));
                    break;
                case 8:
                    StartCoroutine(ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.RoomItem, rewardObject.objectId, ImageSize.Format.S, (asset) =>
                    {
                        callback(asset);
                    }));
                    break;
            }            
        }

        public Sprite GetIconMaxLv()
        {
            return _iconLvcapSprite;
        }

        public Sprite GetIconStatusUpShoot()
        {
            return _iconShootSprite;
        }

        public Sprite GetIconStatusUpDribble()
        {
            return _iconDribbleSprite;
        }

        public Sprite GetIconStatusUpPass()
        {
            return _iconPassSprite;
        }

        public Sprite GetIconStatusUpDefense()
        {
            return _iconDefenseSprite;
        }

        public Sprite GetIconVoice()
        {
            return _iconVoiceSprite;
        }

        /// <summary>
        /// Same asynchronous pattern as GetIconItem, using the KeyItem category and the given id.
        /// </summary>
        public void GetIconKeyItem(int keyItemId, System.Action<Sprite> callback)
        {
            StartCoroutine(ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.KeyItem, keyItemId, ImageSize.Format.S, (asset) =>
            {
                callback(asset);
            }));
        }

        /// <summary>
        /// Only an Item space whose reward IsSkill ends with an enabled Outline; every other case
        /// disables an existing Outline and returns without adding one.
        /// </summary>
        public void AddOutlineToSkill(AllavoMapSpaceKind spaceKind, string spaceEffect, GameObject gameObject)
        {
            Outline outline = gameObject.GetComponent<Outline>();
            if (spaceKind != AllavoMapSpaceKind.Item)
            {
                if(outline != null)
                {
                    outline.enabled = false;
                }
                return;
            }

            Domain.Core.RewardObject rewardObject = new Domain.Core.RewardObject(spaceEffect);
            if(!rewardObject.IsSkill())
            {
                if (outline != null)
                {
                    outline.enabled = false;
                }
                return;
            }

            // Colour and offset are set only when the component is first added; an existing
            // Outline keeps whatever values it already has and is just re-enabled.
            if (outline == null)
            {
                outline = gameObject.AddComponent<Outline>();
                outline.effectColor = new Color32(36, 2, 2, 255);
                outline.effectDistance = new Vector2(3, -3);
            }
            else
            {
                outline.enabled = true;
            }

        }
    }
}
