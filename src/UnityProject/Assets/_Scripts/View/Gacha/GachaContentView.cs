/*
 * Displays one row of the box gacha content list: reward name, description, remaining and maximum
 * count, costume stats, background and icon. The list calls its methods in this order:
 * Initialize(root), then UpdateData, then UpdateNum, then LoadAsset. Rows are reused, so
 * UpdateData compares the new reward with the previous one and sets two reload flags. LoadAsset
 * then swaps the background only when the reward changes between costume and non-costume, and
 * reloads the icon only when the type or id changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Amazing;
using Allavo.Data.Master;
using Allavo.Core;
using Allavo.Domain.Gacha;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Item;
using Allavo.Infrastructure.WebAPI.Gacha;


namespace Allavo.View.Gacha
{
    public class GachaContentView : ViewMonoBehaviour
    {
        /// <summary>
        /// テキストライン画像
        /// </summary>
        [SerializeField]
        private Image _textLineImage;

        /// <summary>
        /// アイテム画像背景
        /// </summary>
        [SerializeField]
        private Image _iconBackImage;

        /// <summary>
        /// アイテム画像
        /// </summary>
        [SerializeField]
        private Image _iconImage;

        /// <summary>
        /// 名前テキスト
        /// </summary>
        [SerializeField]
        private Text _nameText;

        /// <summary>
        /// 個数テキスト
        /// </summary>
        [SerializeField]
        private Text _numText;

        /// <summary>
        /// 説明テキスト
        /// </summary>
        [SerializeField]
        private Text _descriptionText;

        /// <summary>
        /// コスチュームのステータステキスト親
        /// </summary>
        [SerializeField]
        private GameObject _costumeParam;

        /// <summary>
        /// パラメータ表示テキスト
        /// </summary>
        [SerializeField]
        private Text[] _paramTexts;

        /// <summary>
        /// パラメータ表示イメージ
        /// </summary>
        [SerializeField]
        private Image[] _paramImages;

        /// <summary>
        /// 獲得済みオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _noneObj;

        /// <summary>
        /// 親リストビュー
        /// </summary>
        private GachaContentListView _root;

        /// <summary>
        /// 報酬オブジェクト
        /// </summary>
        private RewardObject _rewardObject;

        /// <summary>
        /// 最大数
        /// </summary>
        private int _max_num;

        /// <summary>
        /// 現在数
        /// </summary>
        private int _now_num;

        /// <summary>
        /// アセットを再読込ループするか
        /// </summary>
        private bool _reLoadAssetBundleObject = true;

        /// <summary>
        /// 背景のアセットを再読込ループするか
        /// </summary>
        private bool _reLoadAssetBundleObjectBack = true;

        /// <summary>
        /// The root must be set before LoadAsset runs, because LoadAsset reads the shared sprites
        /// from it.
        /// </summary>
        public void Initialize(GachaContentListView root)
        {
            _root = root;
        }

        /// <summary>
        /// データを更新
        /// </summary>
        public void UpdateData(MasterBoxGachaContentResponse masterBoxGachaContentResponse)
        {

            var newRewardObject = new RewardObject(masterBoxGachaContentResponse.objectType, masterBoxGachaContentResponse.objectId, masterBoxGachaContentResponse.objectNum);

            // On the first call there is no previous reward, so both flags keep their initial true
            // value and everything loads.
            if (_rewardObject != null)
            {
                if (_rewardObject.objectType != newRewardObject.objectType)
                {
                    _reLoadAssetBundleObject = true;
                    // The background depends only on whether the reward is a costume, so it
                    // reloads only when changing between costume and non-costume. Going from an
                    // item to a costume sets both flags. Going from one non-costume type to
                    // another sets only the icon flag.
                    if (_rewardObject.objectType == RewardObject.OBJECT_TYPE_COSTUME || newRewardObject.objectType == RewardObject.OBJECT_TYPE_COSTUME)
                    {
                        _reLoadAssetBundleObjectBack = true;                        
                    }
                }
                else if (_rewardObject.objectId != newRewardObject.objectId)
                {
                    _reLoadAssetBundleObject = true;
                }
            }

            _rewardObject = newRewardObject;

            _nameText.text = RewardObject.getObjectNameText(_rewardObject.objectType, _rewardObject.objectId, _rewardObject.objectNum);
            _descriptionText.text = RewardObject.getObjectText(_rewardObject.objectType, _rewardObject.objectId);

            // Maximum and current count both start at num; UpdateNum then overwrites the current
            // count with the gacha's value.
            _max_num = masterBoxGachaContentResponse.num;
            _now_num = masterBoxGachaContentResponse.num;

            _numText.text = _now_num + " / " + _max_num;

            if (_rewardObject.objectType == RewardObject.OBJECT_TYPE_COSTUME)
            {
                //コスチュームの場合はマスター参照でパラメータ表示
                _costumeParam.SetActive(true);

                //マスターデータを参照
                var masterCostume = MasterDataManager.Instance.MasterCostume.Find(_rewardObject.objectId);
                // If the costume is missing from the master data, the stats block is hidden
                // instead.
                if (masterCostume != null)
                {
                    // The order is fixed as shoot, defense, dribble, pass, so _paramTexts and
                    // _paramImages must each hold at least four entries in that order. An image
                    // shows only for a positive value, so a shoot of 0 still shows the text "0"
                    // but hides its image.
                    int[] euipmentValue = new[]
                    {
                        masterCostume.shoot,
                        masterCostume.defense,
                        masterCostume.dribble,
                        masterCostume.pass,
                    };

                    for (int i = 0; i < euipmentValue.Length; i++)
                    {
                        _paramTexts[i].text = string.Format("{0}", euipmentValue[i]);
                        _paramImages[i].gameObject.SetActive(euipmentValue[i] > 0);
                    }
                }
                else
                {
                    _costumeParam.SetActive(false);
                }
            }
            else
            {
                _costumeParam.SetActive(false);
            }
        }

        /// <summary>
        /// 取得数を更新
        /// </summary>
        /// <param name="num"></param>
        public void UpdateNum(int num)
        {
            _now_num = num;
            _numText.text = _now_num + " / " + _max_num;

            // The acquired marker shows once nothing remains. UpdateData does not touch this
            // marker, so UpdateNum must follow it.
            _noneObj.SetActive(_now_num <= 0);
        }

        /// <summary>
        /// アセットの読み込みを開始
        /// </summary>
        public IEnumerator LoadAsset(MonoBehaviour monoBehaviour = null)
        {
            if (monoBehaviour == null)
            {
                monoBehaviour = this;
            }

            // The background sprites come from the root and are set only when UpdateData has
            // flagged a costume/non-costume change.
            if (_reLoadAssetBundleObjectBack)
            {
                if (_rewardObject.objectType == RewardObject.OBJECT_TYPE_COSTUME)
                {
                    _iconBackImage.sprite = _root.BgSpriteCostume;
                    _textLineImage.sprite = _root.WindowSpriteCostume;
                }
                else
                {
                    _iconBackImage.sprite = _root.BgSprite;
                    _textLineImage.sprite = _root.WindowSprite;
                }
                _reLoadAssetBundleObjectBack = false;
            }

            if (_reLoadAssetBundleObject && _rewardObject != null)
            {
                _iconImage.color = Color.clear;

                // For objectType 7 no icon is loaded, so the icon stays transparent, while the
                // flag below is still cleared.
                if (_rewardObject.objectType == 7)
                {
                }
                else
                {
                    // The reward is captured before loading. If the row is given a different type
                    // or id while the load is in progress, the late result is dropped instead of
                    // overwriting the new icon.
                    var requestedObject = _rewardObject;
                    yield return requestedObject.LoadAsset((asset) =>
                    {
                        if (requestedObject.objectType != _rewardObject.objectType || requestedObject.objectId != _rewardObject.objectId)
                        {
                            return;
                        }
                        _iconImage.sprite = asset;
                        _iconImage.color = Color.white;
                    });
                }

                // The flag is cleared only after the load has finished.
                _reLoadAssetBundleObject = false;
            }
        }
    }
}
