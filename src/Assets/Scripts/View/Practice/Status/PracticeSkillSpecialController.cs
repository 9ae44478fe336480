/*
 * Computes and shows the bonus that characters' skills give to one status of an event. Setup
 * resolves the event, then SetStatusSkillSpecialDictionary groups every character's special skill
 * records by status number. Either SetupTotalParamView or SetupParamView then draws the group
 * matching _displaySkillSpecialStatus on _paramView. When there is no event, no matching skill, or
 * no group for that status, the object is deactivated. _isSetuped and _isSetupActive remember the
 * last outcome, so a repeated Setup starts from that active state.
 */
using System.Collections.Generic;
using UnityEngine;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Skill;
using MasterSkillSpecial = Allavo.Domain.Skill.MasterSkillSpecial;
using Allavo.Domain.Chara;
using Allavo.Domain.Event;
using Allavo.View.Skill;
using UnityEngine.UI;

namespace Allavo.View.Practice.Status
{
	/// <summary>
	/// 特訓スキル表示コントロール.
	/// </summary>
	public class PracticeSkillSpecialController : MonoBehaviour
	{
		/// <summary>
		/// Holds all skill records found for one status number. The constructor adds the first
		/// record and Add appends the rest.
		/// </summary>
		private class StatusSkillSpecial {
			public List<MasterSkillSpecialRecord> recordList;
			public StatusSkillSpecial(MasterSkillSpecial master, int duplicateCount)
			{
				this.recordList = new List<MasterSkillSpecialRecord>();
				MasterSkillSpecialRecord record = new MasterSkillSpecialRecord(master, duplicateCount);
				this.recordList.Add(record);
			}
			
			public void Add(MasterSkillSpecial master, int duplicateCount)
			{
				MasterSkillSpecialRecord record = new MasterSkillSpecialRecord(master, duplicateCount);
				this.recordList.Add(record);
			}
			
			/// <summary>
			/// 特訓スキルのトータル加算値を取得.
			/// </summary>
			/// <returns>特訓スキルのトータル加算値</returns>
			/// <param name="value">基礎値</param>
			public float GetSkillSpecialTortalValue(int value)
			{
				// Sums each record's contribution against one base value. Example: base 20 with an
				// add record of 5 and a multiply record of 10 gives 5 + 20 * 10 / 100 = 7.
				float tortalValue = 0f;
				int num = this.recordList.Count;
				for (int i = 0; i < num; i++) {
					tortalValue += this.CalcSkillSpecial(this.recordList[i], value);
				}
				return tortalValue;
			}
			
			/// <summary>
			/// 特訓スキルのトータル加算値を取得.
			/// </summary>
			/// <returns>特訓スキルのトータル加算値</returns>
			/// <param name="isCalcTypeAdd">
			/// true:増減値計算タイプが合計加算
			/// false:増減値計算タイプが掛け算
			/// </param>
			public float GetSkillSpecialTortalValue(bool isCalcTypeAdd)
			{
				// Sums the raw skill values of one calculation type only, so the add and multiply
				// totals can be shown separately.
				float tortalValue = 0f;
				int num = this.recordList.Count;
				for (int i = 0; i < num; i++) {
					tortalValue += this.CalcSkillSpecial(this.recordList[i], isCalcTypeAdd);
				}
				return tortalValue;
			}
			
			// 衣装技加算の計算.
			private float CalcSkillSpecial(MasterSkillSpecialRecord record, float value)
			{
				// SkillValue is taken at the record's duplicate count. A skill that is neither add
				// nor multiply type contributes 0.
				float skillValue = record.useSkillSpecial.SkillValue(record.skillDuplicateCount);
				float addValue = 0f;
				if (record.useSkillSpecial.IsCalcTypeAdd) {
					addValue += skillValue;
				} else if (record.useSkillSpecial.IsCalcTypeMultiply) {
					// Multiply-type values are percentages of the base value.
					addValue += (value * (skillValue / 100));
				}
				return addValue;
			}
			
			// 衣装技加算の計算.
			private float CalcSkillSpecial(MasterSkillSpecialRecord record, bool isCalcTypeAdd)
			{
				float skillValue = record.useSkillSpecial.SkillValue(record.skillDuplicateCount);
				float addValue = 0f;
				if (isCalcTypeAdd) {
					if (record.useSkillSpecial.IsCalcTypeAdd) {
						addValue += skillValue;
					}
				} else {
					if (record.useSkillSpecial.IsCalcTypeMultiply) {
						addValue += skillValue;
					}
				}
				return addValue;
			}
		}

		/// <summary>
		/// Pairs a skill master with the duplicate count of the character skill slot it came from.
		/// </summary>
		private class MasterSkillSpecialRecord {
			/// <summary>特訓スキルのステータス種別.</summary>
			public enum Status {
				/// <summary>
				/// These numbers are compared with the masters' Status values, which are the keys
				/// of _statusSkillSpecialDictionary.
				/// </summary>
				Event = 1,
				Encount = 2,
			}

			public MasterSkillSpecial useSkillSpecial;
			public int skillDuplicateCount { get; private set; }
			public MasterSkillSpecialRecord(MasterSkillSpecial master, int duplicateCount)
			{
				this.useSkillSpecial = master;
				this.skillDuplicateCount = duplicateCount;
			}
		}
		/// <summary>状態詳細フォント.</summary>
		[SerializeField]
		string _statusText;
		
		/// <summary>状態色.</summary>
		[SerializeField]
		Color _statusColor = Color.white;

		/// <summary>表示する特訓スキルのステータス.</summary>
		int _displaySkillSpecialStatus = (int)MasterSkillSpecialRecord.Status.Encount;

		/// <summary>パラメータ表示コントロール.</summary>
		[SerializeField]
		SkillSpecialParamView _paramView;
		
		/// <summary>特訓スキルステータス辞書.</summary>
		Dictionary<int, StatusSkillSpecial> _statusSkillSpecialDictionary;

		/// <summary>初期化済みか.</summary>
		bool _isSetuped;
		
		/// <summary>初期化の活性.</summary>
		bool _isSetupActive;
		
		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="isParamOnly">パラメータの表示のみか</param>
		public void Setup(bool isParamOnly = false)
		{
			// Without an EventMap event the panel is hidden and nothing is built.
			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEventByEventType(Allavo.Domain.Event.EventType.EventMap);
			if (masterEvent == null) {
				if (this.gameObject.activeSelf) {
					this.gameObject.SetActive(false);
				}
				return;
			}
			this.Setup(masterEvent.EventId, isParamOnly);
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="eventId">イベントID</param>
		/// <param name="isParamOnly">パラメータの表示のみか</param>
		public void Setup(int eventId, bool isParamOnly = false)
		{
			// On repeat calls, the active state from the previous Setup is restored before this
			// run decides again.
			if (this._isSetuped && this.gameObject.activeSelf != this._isSetupActive) {
				this.gameObject.SetActive(this._isSetupActive);
			}
			// Every exit path records _isSetuped and _isSetupActive, so the next Setup can restore
			// this outcome.
			if (eventId < 1) {
				if (this.gameObject.activeSelf) {
					this.gameObject.SetActive(false);
				}
				this._isSetuped = true;
				this._isSetupActive = false;
				return;
			}

			// 再セットアップ用初期化
			if (this._statusSkillSpecialDictionary == null) {
				// The dictionary is reused across setups; clearing it keeps records from an
				// earlier event out of this one.
				this._statusSkillSpecialDictionary = new Dictionary<int, StatusSkillSpecial>();
			} else {
				this._statusSkillSpecialDictionary.Clear();
			}

			// ローカルデータ取得
			MasterSkillSpecialList masterSkillSpecialList = GlobalData.Instance.MasterSkillSpecialList;
			this.SetStatusSkillSpecialDictionary(eventId, masterSkillSpecialList);
			if (this._statusSkillSpecialDictionary.Count == 0) {
				if (this.gameObject.activeSelf) {
					this.gameObject.SetActive(false);
				}
				this._isSetuped = true;
				this._isSetupActive = false;
				return;
			}
			bool isSetup = false;
			if (!isParamOnly) {
				// isParamOnly selects the per-type breakdown instead of one combined percent.
				isSetup = this.SetupTotalParamView(eventId);
			} else {
				isSetup = this.SetupParamView(eventId);
			}
			if (!isSetup) {
				if (this.gameObject.activeSelf) {
					this.gameObject.SetActive(false);
				}
				this._isSetuped = true;
				this._isSetupActive = false;
				return;
			}
			
			if (!this.gameObject.activeSelf) {
				this.gameObject.SetActive(true);
			}
			this._isSetuped = true;
			this._isSetupActive = true;
		}
		
		/// <summary>
		/// 特訓スキルステータス情報を作成.
		/// </summary>
		/// <param name="eventId">イベントID</param>
		/// <param name="masterSkillSpecialList">マスタースキルリスト</param>
		private void SetStatusSkillSpecialDictionary(
			int eventId,
			MasterSkillSpecialList masterSkillSpecialList
		) {
			List<Domain.Chara.Chara> charaList = GlobalData.Instance.CharaList.GetCharas();
			int num = charaList.Count;
			for (int i = 0; i < num; i++) {
				if (charaList[i] == null) {
					continue;
				}
				// Each character has three slots: FieldSkill_1, FieldSkill_2 and BenchSkill. A
				// slot with id 0 or below, or with no special master for this event, stays null
				// and is skipped.
				MasterSkillSpecial[] masterList = new MasterSkillSpecial[3];
				int[] duplicateCount = new int[3];
				if (charaList[i].FieldSkill_1.SkillId > 0) {
					masterList[0] = masterSkillSpecialList.GetSkillSpecial(eventId, charaList[i].FieldSkill_1.SkillId);
					duplicateCount[0] = charaList[i].FieldSkill_1.DuplicateCount;
				}
				if (charaList[i].FieldSkill_2.SkillId > 0) {
					masterList[1] = masterSkillSpecialList.GetSkillSpecial(eventId, charaList[i].FieldSkill_2.SkillId);
					duplicateCount[1] = charaList[i].FieldSkill_2.DuplicateCount;
				}
				if (charaList[i].BenchSkill.SkillId > 0) {
					masterList[2] = masterSkillSpecialList.GetSkillSpecial(eventId, charaList[i].BenchSkill.SkillId);
					duplicateCount[2] = charaList[i].BenchSkill.DuplicateCount;
				}
				for (int j = 0; j < 3; j++) {
					if (masterList[j] != null) {
						// Records are grouped by the master's Status, so skills of several
						// characters for the same status add up in one entry.
						int status = masterList[j].Status;
						if (this._statusSkillSpecialDictionary.ContainsKey(status)) {
							this._statusSkillSpecialDictionary[status].Add(masterList[j], duplicateCount[j]);
						} else {
							StatusSkillSpecial record = new StatusSkillSpecial(masterList[j], duplicateCount[j]);
							this._statusSkillSpecialDictionary.Add(status, record);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// 合計ステータス加算値の描画追加設定.
		/// </summary>
		/// <returns>描画追加設置できたか</returns>
		/// <param name="eventId">イベントID</param>
		private bool SetupTotalParamView(int eventId)
		{
			int completeCount = 0;
			int beforeStatus = this._statusSkillSpecialDictionary.Count;
			// Only the entry equal to _displaySkillSpecialStatus is drawn, and the loop breaks on
			// it. At most one entry counts, and false means that status had no skills.
			foreach (KeyValuePair<int, StatusSkillSpecial> pair in this._statusSkillSpecialDictionary) {
				int status = pair.Key;
				bool isActive = (status == this._displaySkillSpecialStatus) ? true : false;
				if (isActive) {
					List<MasterSkillSpecialRecord> useSkillSpecials = pair.Value.recordList;
					int skillCount = useSkillSpecials.Count;
					int baseValue = this.GetSkillSpecialBaseValue(eventId, status);
					float tortalAdd = pair.Value.GetSkillSpecialTortalValue(baseValue);
					// The total is rounded up, then shown as the percent above the base. Example:
					// base 20 and total 6.5 give 7, then 27 / 20 * 100 = 135, shown as 35.
					int skillAdd = Mathf.CeilToInt(tortalAdd);
					float result = (float)(baseValue + skillAdd);
					int percent = Mathf.RoundToInt((result / (float)baseValue) * 100) - 100; // 100%を引く.
					this._paramView.Setup(this._statusColor, this._statusText, percent);
					completeCount++;
					break;
				}
			}
			return completeCount > 0;
		}
		
		/// <summary>
		/// ステータス加算値の描画追加設定.
		/// </summary>
		/// <returns>描画追加設置できたか</returns>
		/// <param name="eventId">イベントID</param>
		private bool SetupParamView(int eventId)
		{
			int completeCount = 0;
			int beforeStatus = this._statusSkillSpecialDictionary.Count;
			foreach (KeyValuePair<int, StatusSkillSpecial> pair in this._statusSkillSpecialDictionary) {
				int status = pair.Key;
				bool isActive = (status == this._displaySkillSpecialStatus) ? true : false;
				if (isActive) {
					List<MasterSkillSpecialRecord> useSkillSpecials = pair.Value.recordList;
					int skillCount = useSkillSpecials.Count;
					// The add and multiply totals are each rounded up and passed separately. For
					// example, add totals of 4.2 become 5.
					float isCalcTypeAdd = pair.Value.GetSkillSpecialTortalValue(true);
					int parAdd = Mathf.CeilToInt(isCalcTypeAdd);
					float isCalcTypeMultiply = pair.Value.GetSkillSpecialTortalValue(false);
					int percentAdd = Mathf.CeilToInt(isCalcTypeMultiply);
					this._paramView.Setup(this._statusColor, this._statusText, percentAdd, parAdd);
					completeCount++;
					break;
				}
			}
			return completeCount > 0;
		}
		
		/// <summary>
		/// ステータスの基礎値取得.
		/// </summary>
		/// <returns>ステータスの基礎値</returns>
		/// <param name="eventId">イベントID</param>
		/// <param name="status">ステータス</param>
		private int GetSkillSpecialBaseValue(int eventId, int status)
		{
			int value = 0;
			// Event status takes GetEMP from the current story record, Encount takes the event's
			// EncounterRate, and any other status gives 0.
			switch (status) {
			case (int)MasterSkillSpecialRecord.Status.Event:
				MasterEventStory masterEventStory = MasterDataManager.CreateInstance().MasterEventStory;
				int nowStoryId = GlobalData.Instance.StoryUser.NowStoryId;
				MasterEventStoryRecord recode = masterEventStory.Find(nowStoryId);
				value = recode.GetEMP;
				break;
			case (int)MasterSkillSpecialRecord.Status.Encount:
				MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(eventId);
				value = masterEvent.EncounterRate;
				break;
			default:
				break;
			}
			return value;
		}
	}

}
