/*
 * Builds the enemy's reward list once. The reward string is split into RewardObject entries,
 * entries with objectType 2 are skipped, and one prefab icon is created under the contents object
 * for each remaining entry. If no icon was created, the explanatory text is replaced by the
 * no-reward text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Amazing;
using Amazing.Unity;
using Allavo.Domain;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.Data.Master;
using Allavo.View.Gadget;

using System;
using System.Collections.Generic;

namespace Allavo.View.SoccerGame {
	public class SoccerGameConfirmRewardView : ViewMonoBehaviour {
		#region Field
        [SerializeField]
        private SoccerGameConfirmReward	   _rewardPrefab;
        [SerializeField]
        private GameObject          _contetns;
        [SerializeField]
        private Text                _nullText;
        [SerializeField]
        private Text                _afterRewardText;

        private bool			_isGenerate;
        private bool            _isInit;
		#endregion
		
		#region Method

        /// <summary>
        /// _isInit makes this a one-time build. A second call, even for another enemy, returns at
        /// once and keeps the icons already created.
        /// </summary>
        public void Initialize(TeamSoccerGameEnemy enemyTeam) {
            if(_isInit) {
                return;
            }
            _nullText.gameObject.SetActive(false);
            _afterRewardText.gameObject.SetActive(false);

            string reward = enemyTeam.Reward;

            List<RewardObject>	rewardObjects	= SplitRewardObject(reward);

			GenerateRewardObject(rewardObjects);
            _afterRewardText.SetText("下記アイテムのいずれかを一定確率で入手します(入手できない場合もあります)");
            _afterRewardText.gameObject.SetActive(true);
            if(!_isGenerate) {
                _nullText.SetText("報酬はありません");
                _nullText.gameObject.SetActive(true);
                _afterRewardText.gameObject.SetActive(false);
            }

            _isInit = true;
        }

        private void GenerateRewardObject(List<RewardObject>	rewardObjects) {
			for(int i=0; i<rewardObjects.Count; i++) {					
				// Only entries that are actually instantiated set _isGenerate, so a list made only
				// of objectType 2 entries still counts as having no reward.
				if(rewardObjects[i].objectType == 2) {
                    continue;
                }
				SoccerGameConfirmReward icon = UIUtil.Instantiate<SoccerGameConfirmReward>(_rewardPrefab, _contetns.transform, false);
				icon.Initialize(rewardObjects[i]);
				_isGenerate = true;
			}
        }

		/// <summary>
		/// Splits on '|' and drops empty pieces and the exact text "0,0,0". For example,
		/// "A||0,0,0|B" yields two objects, one for A and one for B.
		/// </summary>
		private List<RewardObject> SplitRewardObject(string rewardtext) {
			List<RewardObject> rewardList = new List<RewardObject> ();
			
            string[] rewardAllLine 	= rewardtext.Split('|');
            for(int i=0; i<rewardAllLine.Length; i++) {
                
                if(string.IsNullOrEmpty(rewardAllLine[i])) {
					continue;
				}

                if(rewardAllLine[i] == "0,0,0") {
                    continue;
                }
                
				RewardObject rewardObject	= new RewardObject(rewardAllLine[i]);
			    rewardList.Add(rewardObject);
            }

			return rewardList;
		}
		#endregion

	}
}
