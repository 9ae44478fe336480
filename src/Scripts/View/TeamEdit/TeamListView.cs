/*
 * Shows every team as a page in a horizontal snap scroller so the player can pick one and open an
 * editing mode for it. Initialize builds or reuses one TeamView per team, restores the saved
 * selection and starts WaitReady. WaitReady polls the views each frame and reports readiness to
 * the scene once all of them are loaded. Swipes and the arrow handlers keep _nowTeamIndex in step
 * with the scroller's hIndex and store the chosen team's id. The edit handlers pass that team to
 * the scene and switch its state. Initialize must run before any handler, because they all read
 * _teams and the view list it fills.
 */
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.View.Gadget;
using Allavo.Scene;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Domain.TeamEdit;
using Allavo.Domain.Chara;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.View.Chara;
using Allavo.View.Common; 
using UnityEngine;

namespace Allavo.View.TeamEdit
{
	public class TeamListView : ViewMonoBehaviour
	{
        [SerializeField]    private GameObject 	_nextTeam;
        [SerializeField]    private GameObject 	_prevTeam;

        [SerializeField] private TeamEditScene _teamEditScene;
        [SerializeField] private GameObject _teamContents;

        [SerializeField] private ScrollSnapSelector _scrollSnap;

        [SerializeField] private PopUpWindow _teamEditTipsPopUpWindow; // TIPS

        /// <summary>
        /// One readiness flag per TeamView, in the same order as _teamViewList; it is recreated on
        /// each Initialize and refreshed every frame by WaitReady.
        /// </summary>
        private List<bool> _waitObjects;
        private List<TeamView> _teamViewList;

        private TeamList _teams;
        private int _nowTeamIndex;

        private bool _isReady;

	    /// <summary>
	    /// 初期化処理
	    /// </summary>
	    public void Initialize(TeamView prefab, CharaDetailPopUpView charaDetail)
	    {
			// Must be reset before InitializeTeamList, which appends one flag per team to this
			// list.
			_waitObjects = new List<bool>();

	        _isReady = false;
	        // The stored selected team id is taken as the list index plus one, so id 1 becomes
	        // index 0.
	        _nowTeamIndex = GlobalData.Instance.StoryUser.SelectTeamId - 1;

            gameObject.SetActive(true);


            InitializeTeamList(prefab, charaDetail);

		    _teamEditScene.SetPrevType(TeamEditStateType.TeamList);
            _scrollSnap.OnSnapStart = OnSnapAction;

            // Wraps the index into range before it is used to place the scroller.
            ChangeFormation(_nowTeamIndex);
            _scrollSnap.ChangeHorizontalPositionByIndex(_nowTeamIndex);

            StartCoroutine(ScrollEnable());

            _teamEditTipsPopUpWindow.Initialize();
            _teamEditTipsPopUpWindow.SetButtonOne(true);
            _teamEditTipsPopUpWindow.SetCloseOnClickCallback(() => { _teamEditTipsPopUpWindow.UpdatePopUp(false); });

            StartCoroutine(WaitReady());
        }

		public void OnBack()
		{
		    _teamEditScene.EndTeamEdit();
		}

        public void OnLeaderEdit()
        {
            ChangeNextState(TeamEditStateType.LeaderEdit);
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
        }

	    public void OnPositionEdit()
	    {
            ChangeNextState(TeamEditStateType.PositionEdit);
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
        }

        public void OnAutoEdit()
        {
            ChangeNextState(TeamEditStateType.AutoEdit);
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
        }

        public void OnFormationEdit()
	    {
            ChangeNextState(TeamEditStateType.FormationEdit);
            AudioManager.Instance.PlaySE(SoundDefine.SE_DECIDE);
        }

	    public void OnTeamNext()
	    {
	        // Reads the scroller's page first so the step starts from what is on screen, then
	        // wraps: with 3 teams, next from index 2 gives 0.
	        _nowTeamIndex = _scrollSnap.hIndex;
            ChangeFormation(_nowTeamIndex + 1);
            _scrollSnap.ChangeHorizontalPositionByIndex(_nowTeamIndex);
        }

	    public void OnTeamPrev()
	    {
	        _nowTeamIndex = _scrollSnap.hIndex;
            // Same as OnTeamNext in the other direction: with 3 teams, previous from index 0 gives
            // 2.
            ChangeFormation(_nowTeamIndex - 1);
            _scrollSnap.ChangeHorizontalPositionByIndex(_nowTeamIndex);
        }

        public void OnTeamEditTips()
        {
            _teamEditTipsPopUpWindow.UpdatePopUp(true);
        }
        /// <summary>
        /// TeamView が 準備状態になるまで待つ
        /// </summary>
        private IEnumerator WaitReady()
        {
            // Copies each view's IsReady into _waitObjects and counts the true flags; once the
            // count reaches the number of flags, the loop ends after this frame's yield.
            while (!_isReady)
            {
                for (var i = 0; i < _teamViewList.Count; i++)
                {
                    _waitObjects[i] = _teamViewList[i].IsReady;
                }

                var counter = 0;
                for (var i = 0; i < _waitObjects.Count; i++)
                {
                    var flag = _waitObjects[i] ? 1 : 0;
                    counter += flag;
                }

                if (counter >= (_waitObjects.Count))
                { 
                    _isReady = true;
                }                

                yield return null;
            }

            // Runs only after every TeamView is ready; in the tutorial the scene is then given the
            // first team's formation button.
            _teamEditScene.SetReady();

            if (_teamEditScene.IsTutorial())
            {
                _teamEditScene.SetFormationButtonPosition(_teamViewList[0].GetTutorialFormationButton());
            }
        }

        /// <summary>チュートリアル中は準備完了後にスクロールを止める</summary>
        private IEnumerator ScrollEnable()
        {
            // In the tutorial the scroller stays usable until all views are ready, then is
            // switched off so the page can no longer change.
            if (_teamEditScene.IsTutorial())
            {
                while(!_isReady)
                {
                    yield return null;
                }

                _scrollSnap.enabled = false;
            }
            else
            {
                _scrollSnap.enabled = true;
            }
        }

        /// <summary>
        /// チーム一覧を初期化する
        /// </summary>
        private void InitializeTeamList(TeamView prefab, CharaDetailPopUpView charaDetail)
        {
            // Views are kept between calls; only indices past the current count get a new
            // instance, and existing ones are re-initialized with the team at the same index.
            if (_teamViewList == null)
            {
                _teamViewList = new List<TeamView>();
            }

            _teams = GlobalData.Instance.TeamList;

            var num = _teams.GetTeamNum();
            for (var i = 0; i < num; i++)
            {
                if (_teamViewList.Count <= i)
                {
                    var teamView = prefab.Instantiate(_teamContents.transform, false);
                    _teamViewList.Add(teamView);
                }

                var team = _teams.GetTeamByIndex(i);
                _teamViewList[i].Initialize(team, _teamEditScene.GetTeamAssetLoad());
                _teamViewList[i].SetFormationActionCallback(OnFormationEdit);
                _teamViewList[i].SetLeaderActionCallback(OnLeaderEdit);
                _teamViewList[i].SetPositionEditActionCallback(OnPositionEdit);
                _teamViewList[i].SetCharaPopUpView(charaDetail);

                // Records the view's readiness at creation time; WaitReady overwrites this flag
                // each frame.
                _waitObjects.Add(_teamViewList[i].IsReady);

                // チュートリアル用のTeamView設定
                if (_teamEditScene.IsTutorial())
                {
                    _teamViewList[i].TutorialSetting(_teamEditScene.IsFormationButton());
                }
            }
        }

        /// <summary>
        /// リストでチームを表示させる
        /// </summary>
        private void ChangeFormation(int changeIndex)
	    {
	        var num = _teams.GetTeamNum();

            // 切り替え後のIndexを計算する
	        var index = (int) Mathf.Repeat(changeIndex, num);

	        _nowTeamIndex = index;
	    }

	    private void ChangeNextState(TeamEditStateType nextType)
	    {
            // Uses the scroller's page rather than the stored index, so the team opened is the one
            // on screen.
            _nowTeamIndex = _scrollSnap.hIndex;
	        var team = _teams.GetTeamByIndex(_nowTeamIndex);
	        // Saves the selection so the next Initialize reopens on this team.
	        GlobalData.Instance.StoryUser.UpdateSelectTeamId(team.TeamId);

            // 次のチーム編成画面の初期化を行うためにデータをセットする
	        _teamEditScene.SetNowTeam(team.Response);
		    _teamEditScene.SetPrevType(TeamEditStateType.TeamList);
		    _teamEditScene.TransitionTeamEditType(nextType);
	    }

        private void OnSnapAction(int index)
        {
            _nowTeamIndex = _scrollSnap.hIndex;

            // Hides the previous arrow on the first page and the next arrow on the last page;
            // pages in between show both arrows.
            if (_nowTeamIndex <= 0)
            {
                _prevTeam.SetActive(false);
            }
            else if ((_nowTeamIndex >= (_teams.GetTeamNum() - 1)))
            {
                _nextTeam.SetActive(false);
            }
            else
            {
                _prevTeam.SetActive(true);
                _nextTeam.SetActive(true);
            }

            var team = _teams.GetTeamByIndex(_nowTeamIndex);
            GlobalData.Instance.StoryUser.UpdateSelectTeamId(team.TeamId);

            // Snaps that happen before all views are ready play no scroll sound.
            if (_isReady)
            {
                AudioManager.Instance.PlaySE(SoundDefine.SE_SCROLL);
            }
        }
    }
}
