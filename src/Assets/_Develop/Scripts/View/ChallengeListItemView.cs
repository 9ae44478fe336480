/*
 * Displays one challenge row and lets the player claim its reward. The owning page sets the
 * challenge id, type and condition id first. UpdateView then reads the player's progress from
 * GlobalData and the challenge and text records from master data, fills in the title, description,
 * progress, reward and deadline, and shows exactly one of the in-progress, claimable or claimed
 * states. The reward icon is loaded by a coroutine on the first UpdateView only. Claiming sends a
 * receive request, and its response updates the stored challenge, shows the reward and refreshes
 * the page and badge through _root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Amazing.Audio;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Challenge;
using Allavo.Domain.Core;
using Allavo.Domain.Challenge;
using Allavo.Domain.Master;
using Allavo.Data.Master;
using System.Text.RegularExpressions;

namespace Allavo.View.Challenge
{
    public class ChallengeListItemView : ChallengeViewBase
    {
        [SerializeField]
        private GameObject _buttonRecieveObj;
        [SerializeField]
        private GameObject _recievedObj;
        [SerializeField]
        private GameObject _unlockObj;

        [SerializeField]
        private Image _rewardIconImage;
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Text _timeLimitText;
        [SerializeField]
        private Text _numText;
        [SerializeField]
        private Text _rewardText;

        /// <summary>
        /// Null until LoadAsset starts; once it is set, later UpdateView calls skip loading the
        /// icon.
        /// </summary>
        private RewardObject _rewardObject;

        private Coroutine _assetLoadCoroutine;

        /// <summary>
        /// Set by the page before UpdateView: the challenge id selects the master and progress
        /// records, and the condition id selects the text record.
        /// </summary>
        private int _challengeId;
        private int _challengeType;
        private int _challengeConditioinId;

        public void SetChallengeId(int challengeId)
        {
            _challengeId = challengeId;
        }

        public void SetChallengeType(int challengeType)
        {
            _challengeType = challengeType;
        }

        public void SetChallengeConditionId(int challengeConditioinId)
        {
            _challengeConditioinId = challengeConditioinId;
        }

        public void UpdateView()
        {
            // All three state objects are hidden first, so exactly one is shown below.
            _buttonRecieveObj.SetActive(false);
            _recievedObj.SetActive(false);
            _unlockObj.SetActive(false);

            GlobalData globalData = GlobalData.Instance;
            MasterDataManager masterDataManager = MasterDataManager.Instance;

            //------------------
            // ドメインオブジェクトとマスターデータの取得
            ChallengeList challengeList = globalData.ChallengeList;
            // Null when the player has no progress entry for this challenge, and that case is
            // shown as in progress.
            Allavo.Domain.Challenge.Challenge challengeObj = challengeList.GetChallenge(_challengeId);
            MasterChallenge masterChallenge = masterDataManager.MasterChallenge;
            MasterChallengeText masterChallengeText = masterDataManager.MasterChallengeText;

            MasterChallengeRecord record = masterChallenge.Find(_challengeId);
            MasterChallengeTextRecord recordText = masterChallengeText.Find(_challengeConditioinId);
        
            //------------------
            // タイトルテキスト
            string challengeTitle = ReplaceChallengeValueText(recordText.title, record.challengeConditionValue);
            _titleText.text = challengeTitle;

            //------------------
            // 説明テキスト
            _descriptionText.text = recordText.description;
            string challengeDesc = ReplaceChallengeValueText(recordText.description, record.challengeConditionValue);
            _descriptionText.text = challengeDesc;

            //------------------
            // 達成値テキスト
            int challengeValue = GetChallengeNum(challengeList);
            // Progress and target each get the unit; progress 3 of 5 with unit 回 gives 3回/5回.
            _numText.text = string.Format("{0}{1}/{2}{3}", challengeValue, recordText.unit, record.challengeConditionValue, recordText.unit);

            //------------------
            // 報酬テキスト
            RewardObject rewardObject = new RewardObject(record.objectType, record.objectId, record.objectNum);
            string rewardName = rewardObject.GetObjectName();
            // Shows the reward name followed by ×, then the master objectNum.
            _rewardText.text = string.Format("{0} ×{1}", rewardName, rewardObject.objectNum);

            //------------------
            // 期間テキスト
            ChallengeDate challengeDate = _root.GetDomainChallengeDate();
            // The daily and weekly checks come first and show the remaining time from the
            // challenge date object, so they take priority over the condition id test.
            if (record.challengeType == MasterChallengeRecord.CHALLENGE_TYPE_DAILY)
            {
                // デイリーなら
                string limitDailyTimeText = challengeDate.GetLimitDailyTimeText();
                _timeLimitText.text = limitDailyTimeText;
            }
            else
            if (record.challengeType == MasterChallengeRecord.CHALLENGE_TYPE_WEEKLY)
            {
                // ウィークリーなら
                string limitWeeklyTimeText = challengeDate.GetLimitWeeklyTimeText();
                _timeLimitText.text = limitWeeklyTimeText;
            }
            else
            if (record.challengeConditionId == 201)
            {
                // ハイスコアなら
                _timeLimitText.text = "-";
            }
            else
            {
                // それ以外なら
                string limitDateText = record.endDate.Replace("-", "/");
                // Any other challenge, except condition id 201, which shows a dash, shows its end
                // date with every hyphen turned into a slash.
                _timeLimitText.text = limitDateText;
            }

            //------------------
            // 状態ごとの表示切替え
            if (challengeObj != null)
            {
                // Progress below the target keeps the row in progress whatever the receive flag
                // says. At or above the target, a receive flag of 0 or less makes the reward
                // claimable and anything higher means it was already claimed.
                if (challengeObj.ChallengeValue < record.challengeConditionValue)
                {
                    // 解放中
                    _unlockObj.SetActive(true);
                }
                else if (challengeObj.ChallengeReceiveFlg <= 0)
                {
                    // 解放済み
                    _buttonRecieveObj.SetActive(true);
                }
                else
                {
                    // 受取済み
                    _recievedObj.SetActive(true);
                }
            }
            else
            {
                _unlockObj.SetActive(true);
            }

            //------------------
            // 非同期ロード
            if(_rewardObject == null)
            {
                // Started only while _rewardObject is null; LoadAsset sets it at once, so repeated
                // UpdateView calls do not reload the icon.
                StartCoroutine(LoadAsset(record.objectType, record.objectId));
            }
        }

        // テキスト内の○を数値で置換する
        private string ReplaceChallengeValueText(string text, int value)
        {
            // Each run of one or more ○ becomes a single copy of the value, so ○○ with 5 gives 5,
            // not 55; then each backslash followed by n becomes a real newline.
            string replaced = string.Empty;
            Regex regex = new Regex(@"○+");
            string replace = text;
            replaced = regex.Replace(replace, value.ToString());
            replaced = replaced.Replace("\\n", "\n");
            return replaced;
        }

        // 達成値の取得
        private int GetChallengeNum(ChallengeList challengeList)
        {
            // Returns the stored ChallengeValue, or 0 when the player has no entry.
            int num = 0;

            Allavo.Domain.Challenge.Challenge challengeObj = challengeList.GetChallenge(_challengeId);
            if (challengeObj != null)
            {
                num = challengeObj.ChallengeValue;
            }

            return num;
        }

        public void OnClickButton()
        {
            AudioManager.Instance.PlaySE(AudioDefine.SE.BTM001);
            // The mask guard blocks input while the request is pending and is lifted in the
            // response handler.
            _root.SetMaskGuard(true);
            RequestReceiveChallengeAPI();
        }

        // 報酬を受け取るAPIリクエスト
        private void RequestReceiveChallengeAPI()
        {
            ChallengeReceiveAPIRequest request = new ChallengeReceiveAPIRequest();
            ChallengeReceiveAPI challengeReceiveAPI = new ChallengeReceiveAPI();

            request.challengeId = _challengeId;

            // The response handler runs its steps in order: it stores the updated challenge, lifts
            // the mask and shows the reward, refreshes this challenge type's page and tab, and
            // then updates the menu badge.
            challengeReceiveAPI.Request(request, (response) =>
            {
                GlobalData globalData = GlobalData.Instance;

                // ドメインオブジェクトに反映
                globalData.ChallengeList.UpdatChallenge(response.challenge);

                RewardObjectResponse rewardObjectResponse = response.rewardObject;
                List<RewardObjectResponse> list = new List<RewardObjectResponse>();
                // The result window takes a list, so the single reward is wrapped in one.
                list.Add(rewardObjectResponse);

                // マスクを外し、報酬ウィンドウを表示する
                _root.SetMaskGuard(false);
                _root.ShowResultItemWindow(list);

                // ページを更新
                _root.UpdatePageList(_challengeType);
                _root.ChangeTabSettings(_challengeType);

                // チャレンジタブのバッジ更新
                globalData.GlobalMenu.UpdateChallengeNum(-1, false);
            });
        }

        private IEnumerator LoadAsset(int objectType, int objectId)
        {
            // The icon stays invisible until a sprite arrives, and is then set to white so the
            // sprite shows with its own colors.
            _rewardIconImage.color = Color.clear;

            // Assigned before any yield, so _rewardObject is non-null as soon as the coroutine
            // starts.
            _rewardObject = new RewardObject(objectType, objectId, 1);

            // Items load a small sprite through ItemAssetManager; other rewards load through
            // RewardObject.LoadAsset.
            if(_rewardObject.IsItem())
            {
                yield return ItemAssetManager.Instance.LoadAsset
                (
                    ItemAssetManager.ItemCategory.Item,
                    _rewardObject.objectId,
                    ImageSize.Format.S,
                    (Sprite sprite) => 
                    {
                        _rewardIconImage.sprite = sprite;
                        _rewardIconImage.color = Color.white;
                    }
                );
            }
            else
            {
                yield return _rewardObject.LoadAsset
                (
                    (Sprite sprite) => 
                    {
                        _rewardIconImage.sprite = sprite;
                        _rewardIconImage.color = Color.white;
                    }, false
                );
            }
        }
    }
}
