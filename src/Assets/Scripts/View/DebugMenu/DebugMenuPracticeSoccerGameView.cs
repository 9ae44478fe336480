/*
 * A debug panel that starts a practice match against a chosen enemy team. InitView builds a label
 * for every team in the enemy team master and maps it to the team id; OnClickStartGame sends the
 * selected team's id to the server, stores the returned encounter and opens the match confirmation
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Scene;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuPracticeSoccerGameView : DebugMenuViewBase
	{
		[SerializeField]
		private Dropdown _enemyTeamId;

		private Dictionary<string, int> _enemyTeamDictionary;

		//初期化
		public override void InitView(DebugMenuScene root)
		{
			// 親
			base.InitView(root);

			var masterSoccerGameEnemyTeamList = Singleton<MasterDataManager>.Instance.MasterSoccerGameEnemyTeam.FindAll();
			
			_enemyTeamDictionary = new Dictionary<string, int>();
			for (int i = 0; i < masterSoccerGameEnemyTeamList.Count; i++)
			{
				// Team 5 at rank 2 named "A" gives "5 ランク2:A"; two teams with the same label would
				// make Add throw.
				var key = string.Format("{0} ランク{1}:{2}", masterSoccerGameEnemyTeamList[i].EnemyTeamId,
				                        masterSoccerGameEnemyTeamList[i].EncounterRank,
				                        masterSoccerGameEnemyTeamList[i].EnemyTeamName);
				_enemyTeamDictionary.Add(key, masterSoccerGameEnemyTeamList[i].EnemyTeamId);
			}

			_enemyTeamId.ClearOptions();
			foreach (string key in _enemyTeamDictionary.Keys)
			{
				_enemyTeamId.options.Add(new Dropdown.OptionData(key));
			}
			_enemyTeamId.RefreshShownValue();
		}

		public void OnClickStartGame()
		{
			// Holds a team id from the dictionary, not a dropdown index.
			int enemyTeamIndex = _enemyTeamDictionary[_enemyTeamId.captionText.text];
		
			DebugSoccerGameStartAPI api = new DebugSoccerGameStartAPI();
			var request = new DebugSoccerGameStartAPIRequest();
			request.enemyTeamId = enemyTeamIndex;
			api.Request(request, response =>
			{
				// A null encounter means no match was created; the message is shown through the
				// success style and nothing else changes.
				if(response.encounter==null)
				{
					_root.SetDebugInfoTextSuccess("練習試合できませんでした。敵チームIDが存在しないか、ストックをこれ以上追加できません");
					return;
				}
				GlobalData.Instance.EncounterList.UpdateEncounter(response.encounter);
				// The scene argument is set before LoadScene so the confirmation scene can read
				// the encounter's manId.
				SingletonMonoBehaviour<AllavoSceneManager>.Instance.AddSceneArg<int>(SceneArg.SoccerGameConfirm_EncounterManId, response.encounter.manId);
				SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("SoccerGameConfirm", false);
			});
		}
	}
}
