/*
 * Builds the reward list for the current story once per component. Initialize picks the
 * first-clear reward string if the current story is not cleared, and otherwise the after-clear
 * string together with a notice that items drop by chance. SplitRewardObject splits that string on
 * '|' into RewardObject entries, and GenerateRewardObject creates one row under the contents
 * object for every entry that is not a flag reward. _isGenerate records whether any row was made,
 * so the "no rewards" text can replace the list when none were.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Team;
using Allavo.Domain.Chara;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using System.Collections.Generic;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー前の確認ポップアップ内の報酬情報.
    /// </summary>
    public class SoccerConfirmRewardView : ViewMonoBehaviour
    {
        [SerializeField] private SoccerConfirmReward _rewardPrefab;
        [SerializeField] private GameObject _contetns;
        [SerializeField] private Text _nullText;
        [SerializeField] private Text _afterRewardText;
        private bool _isGenerate = false;           // 生成したかどうか.
        private bool _isInit = false;               // 初期化したかどうか.

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Initialize()
        {
            // もし初期化されたら通らないようにする.
            if (_isInit)
            {
                return;
            }
         
            // もし報酬が最初のストーリーだけなら報酬が次に変動するというテキストを表示する.
            StoryUser storyUser = GlobalData.Instance.StoryUser;
            string firstReward = storyUser.GetNowStoryFirstReward();
            string afterReward = storyUser.GetNowStoryAfterReward();

            _nullText.gameObject.SetActive(false);
            _afterRewardText.gameObject.SetActive(false);

            if (!storyUser.IsClearStory(storyUser.NowStoryId))
            {
                // 変動報酬でないものを、オブジェクトクラスで格納したリストをもらう.
                List<RewardObject> rewardObjects = SplitRewardObject(firstReward);
                GenerateRewardObject(rewardObjects);
            }
            else
            {
                // 変動報酬のものを、オブジェクトクラスで格納したリストをもらう.
                List<RewardObject> rewardObjects = SplitRewardObject(afterReward);
                GenerateRewardObject(rewardObjects);

                _afterRewardText.SetText("下記アイテムのいずれかを一定確率で入手します(入手できない場合もあります)");
                _afterRewardText.gameObject.SetActive(true);
            }

            // 報酬が一つも生成されなかったらテキストを表示する.
            if (!_isGenerate)
            {
                _nullText.SetText("報酬はありません");
                _nullText.gameObject.SetActive(true);
                // The drop-chance notice is hidden again so that it does not appear above an empty
                // list.
                _afterRewardText.gameObject.SetActive(false);
            }

            _isInit = true;
        }

        /// <summary>
        /// リストから報酬リストを作製する.
        /// </summary>
        private void GenerateRewardObject(List<RewardObject> rewardObjects)
        {
            for (int i = 0; i < rewardObjects.Count; i++)
            {
                // フラグ報酬の場合は表示しない.
                if (rewardObjects[i].objectType == (int)RewardObject.RewardObjectType.Flag)
                {
                    continue;
                }

                // 報酬プレハブを生成する
                SoccerConfirmReward go = UIUtil.Instantiate(_rewardPrefab, _contetns.transform, false);
                // 報酬情報を挿入する
                go.Initialize(rewardObjects[i]);
                // 生成したので確認用に格納しておく
                _isGenerate = true;
            }
        }

        /// <summary>
        /// リストにオブジェクトを汲んでリストにして返す。
        /// </summary>
        private List<RewardObject> SplitRewardObject(string rewardtext)
        {
            // オブジェクトを汲んでリストにしておく
            List<RewardObject> rewardObjects = new List<RewardObject>();

            // まずは大きく分ける
            string[] objectDatas = rewardtext.Split('|');
            // For "A|0,0,0||B" the split gives "A", "0,0,0", "" and "B"; the middle two are
            // skipped, leaving two objects.
            for (int i = 0; i < objectDatas.Length; i++)
            {
                // 空の場合はリストに加えない
                if (string.IsNullOrEmpty(objectDatas[i]))
                {
                    continue;
                }
                // 0,0,0
                if (objectDatas[i] == "0,0,0")
                {
                    continue;
                }

                // オブジェクトの作製に送る
                RewardObject rewardObject = new RewardObject(objectDatas[i]);

                // リストに加える
                rewardObjects.Add(rewardObject);
            }

            return rewardObjects;
        }
    }
}
