/*
 * Keeps the list of Skill objects built from raw server response strings, each parsed by
 * SkillResponse.SetFromStrResponse. The list is kept sorted by ascending SkillId, which is read
 * from each skill's master record. An update whose id matches an existing skill passes the new
 * response to that Skill in place. Any other update is appended and the list re-sorted. GetSkills
 * returns the internal list itself, so changes made by callers alter this state.
 */
using System;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Skill;

namespace Allavo.Domain.Chara
{

	//---------------------------------------------
	// スキル一覧
	//---------------------------------------------

	public class SkillList
	{
		private List<Skill> _skills = new List<Skill>();

		//---------------------------------------------
		// 生成
		//---------------------------------------------

		public SkillList(string[] responses)
		{
			_skills = new List<Skill>();

			if (responses != null) {
				for (int i = 0; i < responses.Length; ++i) {
					SkillResponse response = new SkillResponse();
					response.SetFromStrResponse(responses[i]);
					_skills.Add(new Skill(response));
				}

				// skillId順にソート
				_skills.Sort(delegate(Skill a, Skill b) {
						// Subtracting ids gives an ascending order.
						return a.SkillId - b.SkillId;
					});
				}
		}

		//---------------------------------------------
		// 更新
		//---------------------------------------------

		// 更新
		public void UpdateSkill(string response)
		{
			// A null or empty response string is skipped.
			if (String.IsNullOrEmpty(response))
				return;

			SkillResponse skillRes = new SkillResponse();
			skillRes.SetFromStrResponse(response);
			for (int i = 0; i < _skills.Count; ++i) {
				if (_skills[i].SkillId == skillRes.skillId) {
					// The id is unchanged here, so the list stays sorted without a re-sort.
					_skills[i].UpdateResponse(skillRes);
					return;
				}
			}

			// Appending and re-sorting keep ascending SkillId order after every new skill.
			_skills.Add(new Skill(skillRes));
			// skillId順にソート
			_skills.Sort(delegate(Skill a, Skill b) {
					return a.SkillId - b.SkillId;
				});
		}

		public void UpdateSkills(string[] responses)
		{
			if (responses == null)
				return;

			int len = responses.Length;
			for (int i = 0; i < len; ++i) {
				UpdateSkill(responses[i]);
			}
		}

		//---------------------------------------------
		// 取得
		//---------------------------------------------

		public List<Skill> GetSkills()
		{
			return _skills;
		}

		public Skill GetSkill(int skillId)
		{
			for (int i = 0; i < _skills.Count; ++i) {
				if (_skills[i].SkillId == skillId)
					return _skills[i];
			}
			// Returns null when no skill has the id.
			return null;
		}

		//---------------------------------------------
		// 判定
		//---------------------------------------------

		public bool IsSkill(int skillId)
		{
			for (int i = 0; i < _skills.Count; ++i) {
				if (_skills[i].SkillId == skillId)
					return true;
			}
			return false;
		}

	}

}
