/*
 * Fills a team confirmation display for either a player team or an enemy team. Each icon slot is
 * given the member character id for its formation slot, then has its icon image loaded
 * asynchronously or cleared, and is placed at a position derived from the formation. Both
 * Initialize overloads build the Formation first, because InitializeField reads its position
 * lists. The leader badge image is moved onto the icon whose member id equals the leader id.
 */
using Amazing;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Master;
using Allavo.Domain.Team;
using Allavo.View.Chara;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Soccer
{
	public class SoccerConfirmTeam : ViewMonoBehaviour
	{
		[SerializeField]
		private Image _leaderPanelImage;

		private Formation _formation;
		[SerializeField]
		private CharaDetailLongPress[] _iconMainScriptArray = new CharaDetailLongPress[11];
	
		public void Initialize(Team team)
		{
			this._formation = new Formation(team.FormationId);
			this.InitializeField(team);
		}

		public void Initialize(TeamEnemy team)
		{
			this._formation = new Formation (team.FormationId);
			this.InitializeField (null, team);
		}
	
		/// <summary>
		/// Loops over _iconMainScriptArray.Length (11 by default), so the formation's lists and the
		/// team's member list must have at least that many entries. With an enemy team, member ids
		/// come from the chara objects instead of an id list.
		/// </summary>
		private void InitializeField(Team team, TeamEnemy teamEnemy = null)
		{
			Vector3 iconPos = Vector3.zero;
			for (int i = 0; i < _iconMainScriptArray.Length; i++)
			{
	            if (teamEnemy == null)
	            {
	                this.SetPositionIcon(_formation.PositionTypeList[i], team.LeaderCharaId, team.MemberCharaIdList[i], true, i);
	            }
	            else
	            {
	                this.SetPositionIcon(_formation.PositionTypeList[i], teamEnemy.LeaderChara.CharaId, teamEnemy.MemberCharaList[i].CharaId, true, i);
	            }

				iconPos = this._formation.GetTeamIconPosition ((Vector3)this._formation.FormationPositionList [i]);
				this._iconMainScriptArray[i].SetIconLocalPosition(iconPos);
			}
		}
	
		private void SetPositionIcon(int formationType, int leaderId, int memberId, bool isMain, int index)
		{
			CharaDetailLongPress iconScript = this._iconMainScriptArray[index];
	        iconScript.Initialize(memberId);
			// An id of zero or below means an empty slot, so the icon image is cleared rather than
			// loaded.
			if (memberId <= 0)
			{
	            iconScript.SetImageNull();
	        }
	        else
	        {
		        GameAssetManager.Instance.LoadCharaIconImage(memberId, delegate(Sprite asset)
		        {
		            iconScript.SetImageSprite(asset);
		        });
	        }
			if (leaderId == memberId)
			{
				// Passing false keeps the badge's local offset, so it sits at the same place on
				// whichever icon it is attached to.
				this._leaderPanelImage.transform.SetParent(iconScript.transform, false);
				this._leaderPanelImage.gameObject.SetActive(true);
			}
		}
	}
}
