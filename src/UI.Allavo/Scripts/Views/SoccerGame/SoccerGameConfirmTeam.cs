/*
 * Lays out character icons on a formation field for either the player's Team or an enemy team,
 * loading each icon's sprite and moving one leader marker onto the leader's icon. Both Initialize
 * overloads build a Formation from the team's formation id before InitializeField runs, because
 * the layout reads that Formation's position type and position lists by icon index.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.View.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.SoccerGameEncounter;

namespace Allavo.View.SoccerGame
{
	public class SoccerGameConfirmTeam : ViewMonoBehaviour
	{
		[SerializeField] CharaDetailLongPress[] _iconMainScriptArray = new CharaDetailLongPress[11];

		[SerializeField] Image _leaderPanelImage;

		Formation _formation;

		public void Initialize( Team team )
		{
			_formation = new Formation( team.FormationId );

			InitializeField( team );
		}

		public void Initialize( TeamSoccerGameEnemy team )
		{
			_formation = new Formation( team.FormationId );

			InitializeField( null, team );
		}

		/// <summary>
		/// The enemy overload passes a null Team, so teamEnemy alone picks the branch. The loop
		/// indexes the member list and both formation lists by i, so each needs at least as many
		/// entries as there are icon scripts.
		/// </summary>
		private void InitializeField( Team team, TeamSoccerGameEnemy teamEnemy = null )
		{
			Vector3 teamPosition = Vector3.zero;

			for ( var i = 0; i < _iconMainScriptArray.Length; i++ )
			{
				if ( teamEnemy == null )
				{
					SetPositionIcon( _formation.PositionTypeList[i], team.LeaderCharaId, team.MemberCharaIdList[i], true, i );
				}
				else
				{
					SetPositionIcon( _formation.PositionTypeList[i], teamEnemy.LeaderChara.CharaId, teamEnemy.MemberCharaList[i].CharaId, true, i );
				}

				teamPosition = _formation.GetTeamIconPosition( _formation.FormationPositionList[i] );
				_iconMainScriptArray[i].SetIconLocalPosition( teamPosition );
			}
		}

		private void SetPositionIcon(int formationType, int leaderId, int memberId, bool isMain, int index)
		{
			CharaDetailLongPress iconScript = _iconMainScriptArray[index];
			iconScript.Initialize( memberId );

			// An id of zero or below clears the image. Any other id starts a callback-based sprite
			// load, so the image is set only when the asset arrives.
			if ( memberId <= 0 )
			{
				iconScript.SetImageNull();
			}
			else
			{
				SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage( memberId, (asset) =>
				{
					iconScript.SetImageSprite( asset );
				} );
			}
			
			// The leader panel is reparented without keeping its world position, so it follows the
			// matching icon. If several icons match, the last one in the loop keeps it.
			if ( leaderId == memberId )
			{
				_leaderPanelImage.transform.SetParent( iconScript.transform, false );
                _leaderPanelImage.gameObject.SetActive( true );
			}
		}
	}
}
