/*
 * Shows the player's team beside the story's current opponent before a story match. Start waits
 * for Initialize, builds the enemy from the story's target team id, then selects the team saved in
 * StoryUser. OnButtonTeam keeps _teamIndex and StoryUser's selected team in step, and the detail
 * buttons pass that index or the enemy to the popup.
 */
using System.Collections;
using UnityEngine;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.View.Common;
using Allavo.View.Soccer;

namespace Allavo.Scene
{
    /// <summary>
    /// ストーリーの試合前確認（自チームと相手チーム、作戦を選んで試合へ）
    /// </summary>
    public class SoccerConfirmScene : SceneBase
    {
        [SerializeField]
        private SoccerConfirmTeam _userTeam;
        [SerializeField]
        private SoccerConfirmTeam _enemyTeam;
        [SerializeField]
        private SoccerConfirmPopUpView _popUpView;

        private int _teamIndex;
        private TeamEnemy _teamEnemy;

        private IEnumerator Start()
        {
            yield return Initialize();

            StoryUser storyUser = GlobalData.Instance.StoryUser;
            _teamEnemy = new TeamEnemy(storyUser.GetNowStoryTargetTeamId());
            _enemyTeam.Initialize(_teamEnemy);
            _popUpView.InitializeSoccerConfirm();
            // FindIndex gives -1 when the saved team id is not in the list, and Mathf.Max turns
            // that into 0, so the first team is shown instead.
            OnButtonTeam(Mathf.Max(0, GlobalData.Instance.TeamList.GetTeams().FindIndex(team => team.TeamId == storyUser.SelectTeamId)));

            Loading.Instance.Hide(0.5f);
        }

        /// <summary>
        /// 出場チームを切り替える
        /// </summary>
        public void OnButtonTeam(int teamIndex)
        {
            _teamIndex = teamIndex;
            Team team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);
            // Writing the choice back means Start reopens on this team the next time the scene
            // loads.
            GlobalData.Instance.StoryUser.UpdateSelectTeamId(team.TeamId);
            _userTeam.Initialize(team);
        }

        public void OnButtonCharacter()
        {
            _popUpView.UpdatePopUpToCharacter(_teamIndex);
        }

        public void OnButtonEnemy()
        {
            _popUpView.UpdatePopUpToEnemy(_teamEnemy);
        }

        public void OnButtonSkill()
        {
            _popUpView.UpdatePopUpToSkill(_teamIndex);
        }

        public void OnButtonReward()
        {
            _popUpView.UpdatePopUpToReward();
        }

        /// <summary>
        /// 選んだ作戦で試合を始める
        /// </summary>
        public void OnButtonStart(int strategy)
        {
            // The strategy travels to SoccerLoad2 as a scene argument, added before the scene is
            // loaded.
            AllavoSceneManager.Instance.AddSceneArg(SceneArg.SoccerLoad_Strategy, strategy);
            AllavoSceneManager.Instance.LoadScene("SoccerLoad2");
        }
    }
}
