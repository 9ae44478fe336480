/*
 * Requests the scenario for the user's current story and tracks in IsStoryScenarioAPI whether that
 * request is still in flight. A CP-shortage reply updates the user, hides the loading screen and
 * runs the CP recovery callback. A success runs the general callback, then copies every updated
 * collection from the reply into GlobalData, records reward notices, finds the start scenario in
 * the main or event table, and loads the Adv scene. Both callbacks are set through their setters
 * beforehand and may be left null.
 */
using System;
using System.Collections.Generic;

using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;
using Allavo.View.Common;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Domain.Story
{
    /// <summary>StoryAPI処理</summary>
    public class StoryScenario
    {
        /* ========== //
        //  参照型    //
        // ========== */
        private Action _cpRecoveryCallback;    // CPがたりないときに呼ぶコールバック
        /// <summary>
        /// Runs on success, before GlobalData is updated from the reply.
        /// </summary>
        private Action _callback;              // 通信終了時に呼ぶコールバック

        /// <summary>コンストラクタ</summary>
        public StoryScenario()
        {
            // Starts false, so callers polling the flag see no request in flight until one is
            // sent.
            IsStoryScenarioAPI = false;
        }

        /// <summary>StoryAPIをリクエスト中か</summary>
        public bool IsStoryScenarioAPI { get; private set; }

        /// <summary>StoryAPIをリクエストする処理</summary>
        /// <param name="isCreateStoryData">プレイ中のデータを作成するかどうか</param>
        public void RequestStoryScenarioAPI(int isCreateStoryData = 0)
        {
            // リクエストクラスを作成
            StoryScenarioAPIRequest request = new StoryScenarioAPIRequest();
            // The story ID is read from user data at call time, so NowStoryId must be set before
            // requesting.
            int storyId = GlobalData.Instance.StoryUser.NowStoryId;
            request.story_id = storyId;
            request.is_create_story = isCreateStoryData;

            // 通信中は二重に通信しないようにフラグを立てる
            IsStoryScenarioAPI = true;

            StoryScenarioAPI api = new StoryScenarioAPI();
            // The in-flight flag is raised before sending and lowered first thing in the callback,
            // whatever the status.
            api.Request(request, CallbackStoryScenarioAPI);
        }

        /// <summary>StoryAPI処理コールバック</summary>
        /// <param name="response">通信結果</param>
        private void CallbackStoryScenarioAPI(StoryScenarioResponse response)
        {
            // 通信が終了したのでフラグを下ろす
            IsStoryScenarioAPI = false;

            // statusが0なら処理しない
            if (response.status == 0)
            {
                // A status of 0 stops here. The in-flight flag is already lowered, and nothing
                // else is updated.
                return;
            }

            // CP不足
            if (response.status == ResponseStatus.CP_SHORTAGE)
            {
                // ユーザデータ更新
                GlobalData.Instance.UpdateUser(response.updateUser);

                SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);

                // CP不足の時のコールバック
                if (_cpRecoveryCallback != null)
                {
                    _cpRecoveryCallback();
                }

                // Returns early, with no GlobalData update from the rest of the reply and no scene
                // change.
                return;
            }

            // ここからが通信成功時の処理
            if (_callback != null)
            {
                // Runs before updateGlobalData, so the callback sees GlobalData as it was before
                // this reply is applied.
                _callback();
            }

            updateGlobalData(response);
        }

        /// <summary>GlobalDataを更新する</summary>
        /// <param name="response">通信結果</param>
        private void updateGlobalData(StoryScenarioResponse response)
        {
            GlobalData resource = GlobalData.Instance;

            // ユーザデータ更新
            resource.UpdateUser(response.updateUser);

            // キャラ絆データ更新
            for (int i = 0; i < response.updateCharaKizunas.Count; i++)
            {
                resource.CharaAllavoList.UpdateCharaAllavo(response.updateCharaKizunas[i]);
            }

            // コスチュームデータ更新
            resource.CostumeList.UpdateCostumes(response.updateCostumes);

            // スキルデータ更新
            resource.SkillList.UpdateSkills(response.updateSkills);

            // キャラデータ更新
            for (int i = 0; i < response.updateCharas.Count; i++)
            {
                resource.CharaList.UpdateChara(response.updateCharas[i]);
            }

            // チームデタ更新
            for (int i = 0; i < response.updateTeams.Count; i++)
            {
                resource.TeamList.UpdateTeam(response.updateTeams[i]);
            }

            // ストーリーデータ更新
            for (int i = 0; i < response.updateStories.Count; i++)
            {
                resource.StoryUser.UpdateStoryUser(response.updateStories[i]);
                // Every pass sets the current story to the first entry's ID, so after the loop the
                // current story is updateStories[0]. With an empty list it stays unchanged.
                resource.StoryUser.UpdateNowStoryId(response.updateStories[0].storyId);

                // Storyによって更新したストーリーがあるかどうかを判定し、更新した最新のストーリーを保持する
                if (response.updateStories[i].storyId > 0)
                {
                    // Only positive IDs are passed, in list order. For the IDs [3, 0, 7],
                    // SetDisplayStoryId is called with 3 and then with 7.
                    resource.StoryUser.SetDisplayStoryId(response.updateStories[i].storyId);
                }
            }

            // もしパート１が解放されたら、パート１の一番最初の新規ストーリーを表示させたい
            if (response.updateStories.Count >= 2)
            {
                // Two or more updated stories in one reply raise the new-story flag.
                resource.StoryUser.SetNewStoryFlag(true);
            }

            // ストーリーチャプタキー情報更新
            for (int i = 0; i < response.updateStoryChapterKeys.Count; i++)
            {
                // Each key is inserted or replaced, matched by part and chapter, through
                // StoryChapterKey.UpdateStoryChapterKey.
                resource.StoryChapterKey.UpdateStoryChapterKey(response.updateStoryChapterKeys[i]);
            }

            // シナリオデータ更新
            resource.ScenarioList.UpdateScenarios(response.scenarios);

            // 獲得報酬データ
            // キャラの場合はその名前とID、それ以外はおまけ報酬として名前を保持する
            List<RewardObject> rewardList = new List<RewardObject>();
            // Reward entries are separated by '|'. Empty pieces, such as the one after a trailing
            // separator, are skipped before any RewardObject is built.
            string[] rewardRecords = response.getReward.Split('|');

            for (int currentNum = 0; currentNum < rewardRecords.Length; currentNum++)
            {
                if (string.IsNullOrEmpty(rewardRecords[currentNum])) continue;

                RewardObject rewardObject = new RewardObject(rewardRecords[currentNum]);
                rewardList.Add(rewardObject);
            }

            for (int currentNum = 0; currentNum < rewardList.Count; currentNum++)
            {
                RewardObject reward = rewardList[currentNum];

                // Character rewards set the added character's name and ID. Every other type raises
                // the reward flag and sets the item name. With several rewards of one kind, the
                // setter is called once per reward, in order.
                switch (reward.objectType)
                {
                    case (int)ObjectType.CHARACTER:
                        resource.StoryUser.SetAddCharacterName(reward.GetObjectName());
                        resource.StoryUser.SetAddCharacterId(reward.objectId);
                        break;

                    default:
                        resource.StoryUser.SetGetRewardFlag(true);
                        resource.StoryUser.SetAddRewardItemName(reward.GetObjectName());
                        break;
                }
            }

            // アイテムデータ更新
            for (int i = 0; i < response.itemResponses.Count; i++)
            {
                resource.ItemList.UpdateItem(response.itemResponses[i]);
            }

            // 復刻アイテムデータ更新
            for (int i = 0; i < response.recoveryItemResponses.Count; i++)
            {
                resource.RecoveryItemList.UpdateItem(response.recoveryItemResponses[i]);
            }

            // 絆の証データ更新
            if (response.updateSStar == FlagState.ON)
            {
                // sstarResponse is applied only when updateSStar is ON.
                resource.UpdateSStar(response.sstarResponse);
            }

            // エンブレム情報更新
            resource.EmblemList.UpdateEmblems(response.emblems);
            resource.EmblemList.UpdateNoticeEmblem(response.emblems);

            // シナリオを終了したら、元のシーンに戻れるように次のシーン名を保持しておく
            string nextSceneName = resource.StoryUser.ReturnSceneName;
            // The return scene is read and then reset, so it is handed to the Adv only once.
            resource.StoryUser.ResetReturnSceneName();

            // どちらのデータを参照し、AdvStartIdを取得するかを判定する
            int startScenarioId = 0;

            // Story IDs at or above Define.EVENT_STORY_ID are looked up in the event story table;
            // lower IDs are looked up in the main story table.
            if (resource.StoryUser.NowStoryId >= Define.EVENT_STORY_ID)
            {
                MasterEventStoryRecord tbl = Singleton<MasterDataManager>.Instance.MasterEventStory.Find(resource.StoryUser.NowStoryId);
                startScenarioId = tbl.StartScenarioId;
            }
            else
            {
                MasterStoryRecord tbl = Singleton<MasterDataManager>.Instance.MasterStory.Find(resource.StoryUser.NowStoryId);
                startScenarioId = tbl.StartScenarioId;
            }

            // シーン情報の格納
            Adv adv = GlobalData.Instance.Adv;
            // The shared Adv state is reset before the start scenario and the next scene are set,
            // and then the Adv scene is loaded.
            adv.Reset();
            adv.SetAdvId(startScenarioId);
            adv.SetNextSceneName(nextSceneName);

            // ADVシーンへ
            SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Adv", false);
        }

        /// <summary>CP不足の時のコールバックを設定する処理</summary>
        /// <param name="callback">通信終了時に呼ぶコールバック</param>
        public void SetCPRecoveryCallback(Action callback)
        {
            _cpRecoveryCallback = callback;
        }

        /// <summary>コールバックを設定する処理</summary>
        /// <param name="callback">通信終了時に呼ぶコールバック</param>
        public void SetCallback(Action callback)
        {
            _callback = callback;
        }
    }
}
