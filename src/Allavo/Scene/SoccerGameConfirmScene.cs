/*
 * Runs the screen shown before a practice match against an encountered opponent, then starts the
 * mini-game once a CP cost is chosen. Start reads the encounter's ManId from a scene argument,
 * looks up that encounter to build the enemy team, hands this scene to the cost popup, and shows
 * team 0 and the current CP. OnButtonStart runs SelectCostAndStart, which waits on the cost popup
 * and, for a nonzero cost, passes the team id, encounter id and cost to the SoccerGame scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.SoccerGameEncounter;
using Allavo.Domain.Team;
using Allavo.View.Common;
using Allavo.View.SoccerGame;

namespace Allavo.Scene
{
    /// <summary>
    /// 練習試合前の確認（遭遇した相手と自チーム、消費CPを選んでミニゲームへ）
    /// </summary>
    public class SoccerGameConfirmScene : SceneBase
    {
        [SerializeField]
        private SoccerGameConfirmTeam _userTeam;
        [SerializeField]
        private SoccerGameConfirmTeam _enemyTeam;
        [SerializeField]
        private SoccerGameConfirmPopUpView _popUpView;
        [SerializeField]
        private SoccerGameConfirmCostPopUpView _costPopUpView;
        [SerializeField]
        private Text _userCpText;

        private int _teamIndex;
        private int _encounterManId;
        private TeamSoccerGameEnemy _teamEnemy;

        private IEnumerator Start()
        {
            yield return Initialize();

            _encounterManId = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.SoccerGameConfirm_EncounterManId, 0);
            // Precondition: the encounter list must hold an entry with this ManId, because
            // List.Find returns null otherwise and the next line reads from the result.
            Encounter encounter = GlobalData.Instance.EncounterList.GetEncounters().Find(target => target.ManId == _encounterManId);
            _teamEnemy = new TeamSoccerGameEnemy(encounter.EncounterEnemyId);
            _enemyTeam.Initialize(_teamEnemy);
            _popUpView.InitializeSoccerConfirm();
            _costPopUpView.Init(this);
            // The screen opens on the first team, and unlike the story confirm scene, OnButtonTeam
            // here does not save the choice.
            OnButtonTeam(0);
            CallbackUserRecoveryCpAPI();

            Loading.Instance.Hide(0.5f);
        }

        /// <summary>
        /// 出場チームを切り替える
        /// </summary>
        public void OnButtonTeam(int teamIndex)
        {
            _teamIndex = teamIndex;
            _userTeam.Initialize(GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex));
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
            _popUpView.UpdatePopUpToReward(_teamEnemy);
        }

        public void OnButtonStart()
        {
            StartCoroutine(SelectCostAndStart());
        }

        /// <summary>
        /// CP回復後の所持CP表示
        /// </summary>
        public void CallbackUserRecoveryCpAPI()
        {
            _userCpText.text = GlobalData.Instance.User.GetCP().ToString();
        }

        /// <summary>
        /// 消費CPを選ばせて（閉じたら0）ミニゲームへ
        /// </summary>
        private IEnumerator SelectCostAndStart()
        {
            _costPopUpView.Open(false);
            // A negative Cost counts as not chosen yet. The loop checks once per frame, and if
            // Cost is already 0 or more it does not wait at all.
            while (_costPopUpView.Cost < 0)
            {
                yield return null;
            }
            if (_costPopUpView.Cost == 0)
            {
                // No scene arguments have been added at this point, so closing the popup leaves
                // nothing behind.
                yield break;
            }

            // The team id is looked up from _teamIndex at start time, so the last team picked
            // through OnButtonTeam is the one sent.
            AllavoSceneManager.Instance.AddSceneArg(SceneArg.SoccerGame_TeamId, GlobalData.Instance.TeamList.GetTeamByIndex(_teamIndex).TeamId);
            AllavoSceneManager.Instance.AddSceneArg(SceneArg.SoccerGame_EncounterManId, _encounterManId);
            AllavoSceneManager.Instance.AddSceneArg(SceneArg.SoccerGame_Cost, _costPopUpView.Cost);
            AllavoSceneManager.Instance.LoadScene("SoccerGame");
        }
    }
}
