/*
 * Collects the event-specific special skills that a team's characters have equipped, groups them
 * by the status they affect, and fills SkillSpecialParamView rows with the summed bonuses. A Setup
 * overload first resolves the event and the team. It then rebuilds the shared
 * _statusSkillSpecialDictionary from both the member and bench id lists, and hands off to one of
 * two row builders chosen by isParamOnly. The dictionary is the only state kept between calls, and
 * it is cleared by each Setup that gets past the event id check. Whenever nothing can be shown,
 * the controller deactivates its own GameObject.
 */
using Amazing;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Domain.Skill;
using Allavo.Domain.Team;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Skill
{
	public class SkillSpecialController : MonoBehaviour
	{
		// 表示する特別スキルのステータス
		private int[] _displaySkillSpecialStatus = new int[]{ 1 };

		/// <summary>
		/// Both this array and _statusTextArray are indexed by status minus one, so status 1 uses
		/// element 0. Each must have an element for every displayed status.
		/// </summary>
		[SerializeField]
		private Color[] _statusColorArray;
		[SerializeField]
		private string[] _statusTextArray;
		/// <summary>
		/// Rows are filled from index 0 upward, one per displayed status, so this needs at least as
		/// many entries as there are displayed statuses.
		/// </summary>
		[SerializeField]
		private SkillSpecialParamView[] _paramViewArray;

		/// <summary>
		/// Maps a status to every special-skill record found for it across the team. It stays null
		/// until the first Setup that passes the event id check, and is then reused and cleared.
		/// </summary>
		private Dictionary<int, StatusSkillSpecial> _statusSkillSpecialDictionary;


		/// <summary>
		/// Uses the registered EventMap-type event. If there is none, the panel is hidden and the
		/// dictionary is left untouched.
		/// </summary>
		public void Setup(Team team, bool isParamOnly = false)
		{
			var eventMaster = GlobalData.Instance.MasterEventList.GetEventByEventType(Allavo.Domain.Event.EventType.EventMap);
			if (eventMaster == null)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				return;
			}
			Setup(team, eventMaster.EventId, isParamOnly);
		}

		public void Setup(int teamIndex, int eventId, bool isParamOnly = false)
		{
			var team = GlobalData.Instance.TeamList.GetTeamByIndex(teamIndex);
			Setup(team, eventId, isParamOnly);
		}

		/// <summary>
		/// An event id below 1 hides the panel. Otherwise the dictionary is rebuilt before either
		/// row builder runs, because both builders read only from it.
		/// </summary>
		public void Setup(Team team, int eventId, bool isParamOnly = false)
		{
			if (eventId < 1)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				return;
			}
			if (_statusSkillSpecialDictionary == null)
			{
				_statusSkillSpecialDictionary = new Dictionary<int, StatusSkillSpecial>();
			}
			else
			{
				_statusSkillSpecialDictionary.Clear();
			}

			var masterSkillSpecialList = GlobalData.Instance.MasterSkillSpecialList;
			SetStatusSkillSpecialDictionary(eventId, team.MemberCharaIdList, masterSkillSpecialList);
			// Bench characters are added after members into the same dictionary, so one status can
			// gather records from both lists.
			SetStatusSkillSpecialDictionary(eventId, team.BenchCharaIdList, masterSkillSpecialList);

			if (_statusSkillSpecialDictionary.Count == 0)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				return;
			}

			// isParamOnly selects the split rate/add layout instead of the combined total layout.
			// Either builder returns false when no displayed status produced a row.
			bool isSet = false;
			if (!isParamOnly)
			{
				isSet = SetupTotalParamView();
			}
			else
			{
				isSet = SetupParamView();
			}
			if (!isSet)
			{
				if (gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
				return;
			}

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// For each character, reads up to three equipped skills and appends one record per skill
		/// that has a special entry for this event.
		/// </summary>
		private void SetStatusSkillSpecialDictionary(int eventId, List<int> memberCharaList, MasterSkillSpecialList masterSkillSpecialList)
		{
			var memberCount = memberCharaList.Count;
			for (int memberIndex = 0; memberIndex < memberCount; memberIndex++)
			{
				var charaId = memberCharaList[memberIndex];
				// モブキャラは除く
				if (charaId >= Define.MOB_CHARACTER_START_ID)
				{
					continue;
				}

				var chara = GlobalData.Instance.CharaList.GetChara(charaId);
				if (chara == null)
				{
					continue;
				}

				// Slot order is field 1, field 2, then bench. A slot left null is skipped in the
				// loop below.
				var useSkillSpecial = new MasterSkillSpecial[3];
				var useSkillDuplicateCount = new int[3];

				// チームに設定している特別スキル所得
				if (chara.FieldSkill_1.SkillId > 0)
				{
					// If the lookup yields null for this event, the slot stays null and is dropped
					// by the null check below.
					useSkillSpecial[0] = masterSkillSpecialList.GetSkillSpecial(eventId, chara.FieldSkill_1.SkillId);
					useSkillDuplicateCount[0] = chara.FieldSkill_1.DuplicateCount;
				}
				if (chara.FieldSkill_2.SkillId > 0)
				{
					useSkillSpecial[1] = masterSkillSpecialList.GetSkillSpecial(eventId, chara.FieldSkill_2.SkillId);
					useSkillDuplicateCount[1] = chara.FieldSkill_2.DuplicateCount;
				}
				if (chara.BenchSkill.SkillId > 0)
				{
					useSkillSpecial[2] = masterSkillSpecialList.GetSkillSpecial(eventId, chara.BenchSkill.SkillId);
					useSkillDuplicateCount[2] = chara.BenchSkill.DuplicateCount;
				}

				// 所得設定している特別スキルをステータスごとにチェックし、ディクショナリへ記録していく
				for (int i = 0; i < 3; i++)
				{
					if (useSkillSpecial[i] != null)
					{
						var status = useSkillSpecial[i].Status;
						// The first record for a status creates its group. Later ones, including
						// the same skill held by another character, are appended as separate
						// records.
						if (_statusSkillSpecialDictionary.ContainsKey(status))
						{
							_statusSkillSpecialDictionary[status].Add(useSkillSpecial[i], useSkillDuplicateCount[i]);
						}
						else
						{
							StatusSkillSpecial statusSkillSpecial = new StatusSkillSpecial(useSkillSpecial[i], useSkillDuplicateCount[i]);
							_statusSkillSpecialDictionary.Add(status, statusSkillSpecial);
						}
					}
				}
			}
		}

		/// <summary>
		/// 特別スキル名、ステータス、説明文のように基本の文章はMaterSkillSpecialClass
		/// に記録しておきます。
		/// しかしスキル効果ステータスごとに使用している特別スキルの数が違います。
		/// ジャンルごとにリスト化して、それを使用しているキャラクターの数で強弱をつける処理になっています。
		/// </summary>
		private bool SetupTotalParamView()
		{
			int paramViewCount = 0;
			int viewCount = _statusSkillSpecialDictionary.Count;

			foreach (var item in _statusSkillSpecialDictionary)
			{
				var status = item.Key;
				var isDsplay = false;
				for (int i = 0; i < _displaySkillSpecialStatus.Length; i++)
				{
					if (status == _displaySkillSpecialStatus[i])
					{
						isDsplay = true;
						break;
					}
				}
				if (!isDsplay)
				{
					continue;
				}

				var recordList = item.Value.recordList;
				var recordCount = recordList.Count;

				// The base comes from the current story. The total adds add-type skill values as
				// they are and multiply-type ones as a percent of the base, rounded up. Example:
				// base 100 with one add skill worth 5 and one multiply skill worth 10 gives 5 + 10
				// = 15, so the row shows 115(+15).
				var prioritySkillSpecialBaseValue = GetSkillSpecialBaseValue(status);

				var skillSpecialTotalValue = Mathf.CeilToInt(item.Value.GetSkillSpecialTortalValue(prioritySkillSpecialBaseValue));
				var skillSpecialAddValue = prioritySkillSpecialBaseValue + skillSpecialTotalValue;

				// Five arguments select the combined-text overload. The last-row flag is true when
				// this row's position plus one equals the number of collected statuses.
				_paramViewArray[paramViewCount].Setup(_statusColorArray[status - 1], _statusTextArray[status - 1], skillSpecialAddValue, skillSpecialTotalValue, paramViewCount + 1 == viewCount);

				paramViewCount++;
			}
			return (paramViewCount > 0);
		}

		private bool SetupParamView()
		{
			int paramViewCount = 0;
			int viewCount = _statusSkillSpecialDictionary.Count;

			foreach (var item in _statusSkillSpecialDictionary)
			{
				var status = item.Key;
				var isDsplay = false;
				for (int i = 0; i < _displaySkillSpecialStatus.Length; i++)
				{
					if (status == _displaySkillSpecialStatus[i])
					{
						isDsplay = true;
						break;
					}
				}
				if (!isDsplay)
				{
					continue;
				}

				var recordList = item.Value.recordList;
				var recordCount = recordList.Count;

				// The true call sums only add-type skill values and the false call only
				// multiply-type ones, both taken raw without a base. In argument order, the
				// multiply sum becomes rateValue (shown with %) and the add sum becomes addValue.
				var skillSpecialTotalRateValue = Mathf.CeilToInt(item.Value.GetSkillSpecialTortalValue(true));
				var skillSpecialTotalAddValue = Mathf.CeilToInt(item.Value.GetSkillSpecialTortalValue(false));
				_paramViewArray[paramViewCount].Setup(_statusColorArray[status - 1], _statusTextArray[status - 1], skillSpecialTotalAddValue, skillSpecialTotalRateValue);

				paramViewCount++;
			}
			return (paramViewCount > 0);
		}

		/// <summary>
		/// Status 1 reads GetEMP from the master event story matching the user's current story id.
		/// Every other status returns 0, which makes multiply-type skills contribute nothing.
		/// </summary>
		private int GetSkillSpecialBaseValue(int status)
		{
			int baseValue = 0;
			switch (status)
			{
				case 1:     // 力
					var masterEventStory = Singleton<MasterDataManager>.CreateInstance().MasterEventStory;
					var storyId = GlobalData.Instance.StoryUser.NowStoryId;
                    var nowMasterEventStory = masterEventStory.Find(storyId);
                    baseValue = nowMasterEventStory.GetEMP;
					break;
			}
			return baseValue;
		}

		/// <summary>
		/// マスターにある特別スキルの情報を使用するキャラクター人数分管理する為に利用しています。<br/>
		/// 特別スキルは同じ物を複数持てるので、重複数も記録します。
		/// </summary>
		private class MasterSkillSpecialRecord
		{
			public MasterSkillSpecial useSkillSpecial;

			public MasterSkillSpecialRecord(MasterSkillSpecial master, int duplicateCount)
			{
				useSkillSpecial = master;
				skillDuplicateCount = duplicateCount;
			}

			/// <summary>
			/// Set only by the constructor. It is passed to SkillValue to get the value for this
			/// many copies.
			/// </summary>
			public int skillDuplicateCount
			{
				get;
				private set;
			}
		}

		/// <summary>
		/// キャラクターが所持している特別スキル記録クラスです。<br/>
		/// どの特別スキルを記録しているのかは<see cref="MasterSkillSpecialRecord"/>で記録している。
		/// </summary>
		private class StatusSkillSpecial
		{
			/// <summary>
			/// Never empty, because the constructor seeds it with the first record.
			/// </summary>
			public List<MasterSkillSpecialRecord> recordList;

			/// <summary>
			/// 特別スキルを記録していきます
			/// </summary>
			public StatusSkillSpecial(MasterSkillSpecial master, int duplicateCount)
			{
				recordList = new List<MasterSkillSpecialRecord>();
				MasterSkillSpecialRecord record = new MasterSkillSpecialRecord(master, duplicateCount);
				recordList.Add(record);
			}

			/// <summary>
			/// 特別スキルの記録を追加します
			/// </summary>
			public void Add(MasterSkillSpecial master, int duplicateCount)
			{
				MasterSkillSpecialRecord record = new MasterSkillSpecialRecord(master, duplicateCount);
				recordList.Add(record);
			}

			/// <summary>
			///  強化済みスキル値を計算します
			/// </summary>
			public float GetSkillSpecialTortalValue(int value)
			{
				// The int base goes to the float overload of CalcSkillSpecial, so the sum keeps
				// fractions until the caller rounds up.
				float skillTotalValue = 0.0f;
				var recordCount = recordList.Count;
				for (int i = 0; i < recordCount; i++)
				{
					skillTotalValue += CalcSkillSpecial(recordList[i], value);
				}

				return skillTotalValue;
			}

			public float GetSkillSpecialTortalValue(bool isCalcTypeAdd)
			{
				float skillTotalValue = 0.0f;
				var recordCount = recordList.Count;
				for (int i = 0; i < recordCount; i++)
				{
					skillTotalValue += CalcSkillSpecial(recordList[i], isCalcTypeAdd);
				}

				return skillTotalValue;
			}

			/// <summary>
			/// Add-type returns the skill value unchanged. Multiply-type returns that value as a
			/// percent of the base; for example, base 200 with value 15 gives 30. A record of
			/// neither type adds 0.
			/// </summary>
			private float CalcSkillSpecial(MasterSkillSpecialRecord record, float value)
			{
				var skillValue = record.useSkillSpecial.SkillValue(record.skillDuplicateCount);

				float skillTotalValue = 0.0f;
				if (record.useSkillSpecial.IsCalcTypeAdd)           // 足し算の種類の場合の処理
				{
					skillTotalValue += skillValue;
				}
				else if (record.useSkillSpecial.IsCalcTypeMultiply) // 掛け算とかの種類の場合の処理
				{
					skillTotalValue += value * (skillValue / 100f);
				}
				return skillTotalValue;
			}

			/// <summary>
			/// Filters by type instead of applying a base. With true only add-type values count,
			/// and with false only multiply-type values count, each taken raw.
			/// </summary>
			private float CalcSkillSpecial(MasterSkillSpecialRecord record, bool isCalcTypeAdd)
			{
				var skillValue = record.useSkillSpecial.SkillValue(record.skillDuplicateCount);

				float skillTotalValue = 0.0f;
				if (isCalcTypeAdd)
				{
					if (record.useSkillSpecial.IsCalcTypeAdd)           // 足し算の種類の場合の処理
					{
						skillTotalValue += skillValue;
					}
				}
				else
				{
					if (record.useSkillSpecial.IsCalcTypeMultiply)      // 掛け算とかの種類の場合の処理
					{
						skillTotalValue += skillValue;
					}
				}
				return skillTotalValue;
			}
		}
	}
}
