/*
 * Fills a skill confirmation panel from a Team. Each of the formation's three skill positions
 * feeds two field skill views, and the three bench character ids each feed one bench view.
 * SetSkill fills the field views first, then the bench views.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.View.Chara;
using Amazing;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Domain.Skill;
using Allavo.Domain.Chara;
using Allavo.Infrastructure.WebAPI.Skill;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Core;
using Allavo.View.Soccer;

namespace Allavo.View.SoccerGame
{
	public class SoccerGameConfirmSkillView : ViewMonoBehaviour
	{
		[SerializeField] private CharaSkillView[] _charaSkillViews = new CharaSkillView[6];
		[SerializeField] private CharaSkillView[] _charaBenchSkillViews = new CharaSkillView[3];

		public void SetSkill(Team team)
		{
			InitializeFieldSkills(team);
			InitializeBenchSkills(team);
		}

		private void InitializeFieldSkills(Team team)
		{
			// The order is 1-based because it is incremented before the comparisons, so the first
			// member matches a SkillPosition of 1. If no member's order equals a skill position,
			// that position's two views are not touched.
			int characterOrder = 0;

			foreach (var memberCharaId in team.MemberCharaIdList)
			{
				characterOrder++;
				if (team.Formation.MasterRecord.SkillPosition1 == characterOrder)
				{
					_charaSkillViews[0].InitializeFieldSkill_1(memberCharaId);
					_charaSkillViews[1].InitializeFieldSkill_2(memberCharaId);
				}
				if (team.Formation.MasterRecord.SkillPosition2 == characterOrder)
				{
					_charaSkillViews[2].InitializeFieldSkill_1(memberCharaId);
					_charaSkillViews[3].InitializeFieldSkill_2(memberCharaId);
				}
				if (team.Formation.MasterRecord.SkillPosition3 == characterOrder)
				{
					_charaSkillViews[4].InitializeFieldSkill_1(memberCharaId);
					_charaSkillViews[5].InitializeFieldSkill_2(memberCharaId);
				}
			}
		}
		private void InitializeBenchSkills(Team team)
		{
			_charaBenchSkillViews[0].InitializeBenchSkill(team.Response.benchCharaId1);
			_charaBenchSkillViews[1].InitializeBenchSkill(team.Response.benchCharaId2);
			_charaBenchSkillViews[2].InitializeBenchSkill(team.Response.benchCharaId3);
		}
	}
}
