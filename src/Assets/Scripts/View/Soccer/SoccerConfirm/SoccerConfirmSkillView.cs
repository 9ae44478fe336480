/*
 * Fills the skill panel from a team: six field views in pairs and three bench views.
 * InitializeFieldSkills walks the members with a 1-based position number, and when it equals
 * SkillPosition1, 2 or 3 of the formation's master record, that member's two field skills go to
 * views 0–1, 2–3 or 4–5 in turn. Bench views read benchCharaId1–3 straight from the team's
 * Response rather than from BenchCharaIdList.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Domain.Chara;
using Allavo.Domain.Skill;
using Allavo.Domain.Team;

namespace Allavo.View.Soccer
{
    /// <summary>
    /// サッカー前の確認ポップアップ内のスキル表示.
    /// </summary>
    public class SoccerConfirmSkillView : ViewMonoBehaviour
    {
        /// <summary>
        /// Six views, used in pairs: the first and second field skills of the member in each of the
        /// three skill positions.
        /// </summary>
        [SerializeField] private CharaSkillView[] _charaSkillViews = new CharaSkillView[6];

        [SerializeField] private CharaSkillView[] _charaBenchSkillViews = new CharaSkillView[3];

        /// <summary>
        /// スキルをセットする.
        /// </summary>
        public void SetSkill(Domain.Team.Team team)
        {
            InitializeFieldSkills(team);
            InitializeBenchSkills(team);
        }

        /// <summary>
        /// フォーメーションキャラのスキル描画処理.
        /// </summary>
        private void InitializeFieldSkills(Domain.Team.Team team)
        {
            for (int i = 0; i < team.MemberCharaIdList.Count; i++)
            {
                // Skill positions are 1-based, so with SkillPosition2 = 5 the member at i = 4
                // fills views 2 and 3.
                int num = i + 1;

                // フォーメーションによっては、スキルが発動するキャラが異なるので、スキル発動ポジションであるかを判定する.

                // 一人目
                if (team.Formation.MasterRecord.SkillPosition1 == num)
                {
                    _charaSkillViews[0].InitializeFieldSkill_1(team.MemberCharaIdList[i]);
                    _charaSkillViews[1].InitializeFieldSkill_2(team.MemberCharaIdList[i]);
                }

                // 二人目
                if (team.Formation.MasterRecord.SkillPosition2 == num)
                {
                    _charaSkillViews[2].InitializeFieldSkill_1(team.MemberCharaIdList[i]);
                    _charaSkillViews[3].InitializeFieldSkill_2(team.MemberCharaIdList[i]);
                }
               
                // 三人目
                if (team.Formation.MasterRecord.SkillPosition3 == num)
                {
                    _charaSkillViews[4].InitializeFieldSkill_1(team.MemberCharaIdList[i]);
                    _charaSkillViews[5].InitializeFieldSkill_2(team.MemberCharaIdList[i]);
                }
            }
        }

        /// <summary>
        /// ベンチキャラのスキル描画処理.
        /// </summary>
        private void InitializeBenchSkills(Domain.Team.Team team)
        {
            // Each bench view is bound to a fixed response field, so the order here follows
            // benchCharaId1 to benchCharaId3.
            _charaBenchSkillViews[0].InitializeBenchSkill(team.Response.benchCharaId1);
            _charaBenchSkillViews[1].InitializeBenchSkill(team.Response.benchCharaId2);
            _charaBenchSkillViews[2].InitializeBenchSkill(team.Response.benchCharaId3);
        }
    }
}
