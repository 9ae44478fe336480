/*
 * Renders one team's formation screen from a Team. Initialize builds a Formation from the team's
 * formation id, places the starter and bench icons, and writes the team, formation and leader
 * names. It also writes the total rating and four stat totals with colored correction values and
 * fills the field and bench skill texts, then hides the formation and leader buttons and sets
 * IsReady. Because Initialize hides those two buttons, SetFormationActionCallback and
 * SetLeaderActionCallback only leave them visible when called after it. Skill text prefers the
 * global skill list entry for the skill's id and falls back to the character's own skill object,
 * and icon sprites arrive through a load callback, possibly after Initialize returns.
 */
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.View.Skill;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Amazing.Unity;

#pragma warning disable 618

namespace Allavo.View.Chara
{
	public class TeamView : ViewMonoBehaviour
	{
		#region Properties
		/// <summary>
		/// Becomes true at the end of Initialize and is not set back to false anywhere in this
		/// class.
		/// </summary>
		public bool IsReady { get { return _isReady; } }
		[SerializeField] private Image _leaderPanelImage;
		[SerializeField] private Text _formationText;
		[SerializeField] private Text _teamNameText;
		[SerializeField] private Text _leaderNameText;
		[SerializeField] private Button _formationButton;
		[SerializeField] private Button _leaderButton;
		[SerializeField] private Button _positionEditButton;

		// 編成チームの総合評価
		[SerializeField] private Text _teamTotalStatusText;
		// 編成チームの総合シュート（あと補正値）
		[SerializeField] private Text _teamTotalShootText;
		// 編成チームの総合ドリブル（あと補正値）
		[SerializeField] private Text _teamTotalDribbleText;
		// 編成チームの総合パス（あと補正値）
		[SerializeField] private Text _teamTotalPassText;
		// 編成チームの総合ディフェンス（あと補正値）
		[SerializeField] private Text _teamTotalDefenseText;

		/// <summary>
		/// Filled in order from the skills InitializeFieldSkill collects; any slot past the
		/// collected count is set to empty text.
		/// </summary>
		[SerializeField] private Text[] _fieldSkillTitle = new Text[6];
		[SerializeField] private Text[] _fieldSkillDetail = new Text[6];

		[SerializeField] private Text[] _benchSkillTitle = new Text[3];
		[SerializeField] private Text[] _benchSkillDetail = new Text[3];

		/// <summary>
		/// One marker for each of the formation's SkillPosition1 to SkillPosition3; a marker is
		/// shown only on the starter icon whose 1-based slot number matches.
		/// </summary>
		[SerializeField] private GameObject _skillPointObject1 = null;
		[SerializeField] private GameObject _skillPointObject2 = null;
		[SerializeField] private GameObject _skillPointObject3 = null;

		[SerializeField] private SkillSpecialController _skillSpecialController;

		/// <summary>
		/// Slot i of the starter array is paired with PositionTypeList[i], FormationPositionList[i]
		/// and MemberCharaIdList[i], so those lists need at least as many entries as this array.
		/// </summary>
		[SerializeField] private CharaDetailLongPress[] _iconMainScriptArray = new CharaDetailLongPress[11];
		[SerializeField] private CharaDetailLongPress[] _iconBenchScriptArray = new CharaDetailLongPress[3];
		/// <summary>
		/// Hex RGBA strings inserted into rich-text color tags by GetColorCorrectText.
		/// </summary>
		[SerializeField] private string _plusParcentColor = "0000FFFF";
		[SerializeField] private string _minusParcentColor = "FF0000FF";
		[SerializeField] private string _zeroParcentColor = "000000FF";

		// テキスト色つきで取得
		private string GetColorCorrectText(int param)
		{
			// Positive values get an explicit '+', negative values keep their own '-', and zero is
			// written as "+0" in the zero color; with the default colors, 5 becomes
			// <color='#0000FFFF'>+5</color>.
			string text = string.Empty;
			if (param > 0)
			{
				text = string.Format("<color='#{0}'>+{1}</color>", _plusParcentColor, param);
			}
			else if (param < 0)
			{
				text = string.Format("<color='#{0}'>{1}</color>", _minusParcentColor, param);
			}
			else
			{
				text = string.Format("<color='#{0}'>+{1}</color>", _zeroParcentColor, param);
			}
			return text;
		}
		#endregion

		#region Members
		private TeamAssetPreLoad _teamAssetLoad;
		private Formation _formation;
		private bool _isReady;
		#endregion

		#region Public Methods
		public void Initialize(Team team, TeamAssetPreLoad preLoad = null)
		{
			// A caller-supplied preload is kept; otherwise a fresh TeamAssetPreLoad is created.
			_teamAssetLoad = preLoad;
			if (_teamAssetLoad == null)
			{
				_teamAssetLoad = new TeamAssetPreLoad();
			}
			// Must be set before InitializeField, which reads its position types, icon positions
			// and skill positions.
			this._formation = new Formation(team.FormationId);
			this.InitializeField(team);
			// The leader id has to resolve to a character, since its Name is read without a null
			// check.
			var chara = GlobalData.Instance.CharaList.GetChara(team.LeaderCharaId);
			// For example, TeamId 2 gives "編成 2".
			var teamNameText = string.Format("編成 {0}", team.TeamId);
			this.InitializeText(teamNameText, this._formation.FormationName, chara.Name);

			// 編成チームの総合評価
			TeamTotalData teamTotalData = team.GetTeamTotalStatusData();
			this._teamTotalStatusText.SetText("{0}", teamTotalData.TotalStatus);
			// Each stat shows its total followed by the colored correction in parentheses, e.g.
			// total 120 with correction -3 gives "120(" plus the red "-3" tag plus ")".
			this._teamTotalShootText.SetText("{0}({1})", teamTotalData.TotalShoot, GetColorCorrectText(teamTotalData.Correct.TotalShoot));
			this._teamTotalDribbleText.SetText("{0}({1})", teamTotalData.TotalDribble, GetColorCorrectText(teamTotalData.Correct.TotalDribble));
			this._teamTotalPassText.SetText("{0}({1})", teamTotalData.TotalPass, GetColorCorrectText(teamTotalData.Correct.TotalPass));
			this._teamTotalDefenseText.SetText("{0}({1})", teamTotalData.TotalDefense, GetColorCorrectText(teamTotalData.Correct.TotalDefense));

			InitializeFieldSkill(team);
			InitializeBenchSkill(team);
			_skillSpecialController.Setup(team, true);

			// Hidden on every Initialize; callers reveal them by registering callbacks afterwards.
			this._formationButton.gameObject.SetActive(false);
			this._leaderButton.gameObject.SetActive(false);

			_isReady = true;
		}

		public void SetCharaPopUpView(CharaDetailPopUpView charaPopUp)
		{
			// Every starter and bench icon shares the same popup instance.
			for (var j = 0; j < this._iconMainScriptArray.Length; j++)
			{
				this._iconMainScriptArray[j].SetPopUp(charaPopUp);
			}
			for (var j = 0; j < this._iconBenchScriptArray.Length; j++)
			{
				this._iconBenchScriptArray[j].SetPopUp(charaPopUp);
			}
		}

		public void SetFormationActionCallback(UnityAction callback)
		{
			// Clearing first makes repeated calls replace the earlier callback instead of adding
			// another one.
			this._formationButton.onClick.RemoveAllListeners();
			this._formationButton.onClick.AddListener(callback);
			this._formationButton.gameObject.SetActive(true);
		}

		public void SetLeaderActionCallback(UnityAction callback)
		{
			this._leaderButton.onClick.RemoveAllListeners();
			this._leaderButton.onClick.AddListener(callback);
			this._leaderButton.gameObject.SetActive(true);
		}

		public void SetPositionEditActionCallback(UnityAction callback)
		{
			_positionEditButton.onClick.RemoveAllListeners();
			_positionEditButton.onClick.AddListener(callback);
			_positionEditButton.gameObject.SetActive(true);
		}
		/// <summary>
		/// Only changes interactability, not visibility; the formation button stays usable only
		/// when formationActive is true.
		/// </summary>
		public void TutorialSetting(bool formationActive)
		{
			this._leaderButton.interactable = false;
			this._formationButton.interactable = formationActive ? true : false;
			_positionEditButton.interactable = false;
		}

		public Vector3 GetTutorialFormationButton()
		{
			return _formationButton.transform.position;
		}
		#endregion

		#region Private Methods
		private void InitializeField(Team team)
		{
			// Markers start hidden so that a skill position matching no slot leaves its marker
			// off.
			_skillPointObject1.SetActive(false);
			_skillPointObject2.SetActive(false);
			_skillPointObject3.SetActive(false);
			var iconPos = Vector3.zero;
			for (var i = 0; i < this._iconMainScriptArray.Length; i++)
			{
				// Slot index i doubles as the member index, so the member list order must follow
				// the formation's slot order.
				SetPositionIcon(_formation.PositionTypeList[i], team.LeaderCharaId, team.MemberCharaIdList[i], true, i); // スタメン
																														// 位置座標を取得して配置
				iconPos = _formation.GetTeamIconPosition((Vector3)_formation.FormationPositionList[i]);
				_iconMainScriptArray[i].SetIconLocalPosition(iconPos);

				// スキル表示位置を設定する
				int pos = i + 1;
				if (_formation.MasterRecord.SkillPosition1 == pos)
				{
					_skillPointObject1.SetActive(true);
					// The marker takes the icon's current local position.
					_skillPointObject1.transform.localPosition = _iconMainScriptArray[i].transform.localPosition;
				}
				if (_formation.MasterRecord.SkillPosition2 == pos)
				{
					_skillPointObject2.SetActive(true);
					_skillPointObject2.transform.localPosition = _iconMainScriptArray[i].transform.localPosition;
				}
				if (_formation.MasterRecord.SkillPosition3 == pos)
				{
					_skillPointObject3.SetActive(true);
					_skillPointObject3.transform.localPosition = _iconMainScriptArray[i].transform.localPosition;
				}
			}
			for (var j = 0; j < this._iconBenchScriptArray.Length; j++)
			{
				// Bench icons pass -1 as the position type and false to select the bench icon
				// array.
				SetPositionIcon(-1, team.LeaderCharaId, team.BenchCharaIdList[j], false, j); // ベンチ
			}
		}

		private void InitializeText(string teamName, string formationName, string leaderName)
		{
			this._teamNameText.SetText("{0}", teamName);
			this._formationText.SetText("{0}", formationName);
			this._leaderNameText.SetText("{0}", leaderName);
		}

		private void InitializeFieldSkill(Team team)
		{
			// Collects two skills per character standing on one of the formation's skill
			// positions, in member order.
			var skillList = new List<Allavo.Domain.Chara.Skill>();

			for (int i = 0; i < team.MemberCharaIdList.Count; i++)
			{
				// Two skills are added per qualifying character, so at most three characters
				// contribute before the six-skill cap stops the loop.
				if (skillList.Count >= 6)
				{
					break;
				}

				int charaIndex = i + 1;
				if (team.Formation.MasterRecord.SkillPosition1 == charaIndex ||
					team.Formation.MasterRecord.SkillPosition2 == charaIndex ||
					team.Formation.MasterRecord.SkillPosition3 == charaIndex)
				{
					// スキルが発動中でのみスキルを出す
					var chara = GlobalData.Instance.CharaList.GetChara(team.MemberCharaIdList[i]);
					// A member id with no character adds nothing, so later skills move forward
					// into the earlier slots.
					if (chara != null)
					{
						skillList.Add(chara.FieldSkill_1);
						skillList.Add(chara.FieldSkill_2);
					}
				}
			}
			for (var i = 0; i < this._fieldSkillTitle.Length; i++)
			{
				var skillName = string.Empty;
				if (i < skillList.Count)
				{
					// スキル取得
					Allavo.Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(skillList[i].SkillId);
					if (skill == null)
					{
						skill = skillList[i];
					}
					skillName = skill.SkillName;
				}
				// Empty text is written to unused slots so that earlier content is cleared.
				this._fieldSkillTitle[i].SetText("{0}", skillName);
			}
			for (var i = 0; i < this._fieldSkillDetail.Length; i++)
			{
				var description = string.Empty;
				if (i < skillList.Count)
				{
					Allavo.Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(skillList[i].SkillId);
					if (skill != null)
					{
						description = skill.SkillDescription;
					}
					else
					{
						description = skillList[i].SkillDescription;
					}
				}
				this._fieldSkillDetail[i].SetText("{0}", description);
			}
		}

		private void InitializeBenchSkill(Team team)
		{
			// Only bench ids that resolve to a character are kept; if the first of three ids does
			// not resolve, slots 0 and 1 show the other two characters' skills and slot 2 is
			// empty.
			var chara = new List<Allavo.Domain.Chara.Chara>();

			for (int i = 0; i < team.BenchCharaIdList.Count; i++)
			{
				var charaTemp = GlobalData.Instance.CharaList.GetChara(team.BenchCharaIdList[i]);
				if (charaTemp != null)
				{
					chara.Add(charaTemp);
				}
			}

			for (var i = 0; i < this._benchSkillTitle.Length; i++)
			{
				var skillName = string.Empty;
				if (i < chara.Count)
				{
					Allavo.Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(chara[i].BenchSkill.SkillId);
					if (skill == null)
					{
						skill = chara[i].BenchSkill;
					}
					skillName = skill.SkillName;
				}
				this._benchSkillTitle[i].SetText("{0}", skillName);
			}
			for (var i = 0; i < this._benchSkillDetail.Length; i++)
			{
				var description = string.Empty;
				if (i < chara.Count)
				{
					Allavo.Domain.Chara.Skill skill = GlobalData.Instance.SkillList.GetSkill(chara[i].BenchSkill.SkillId);
					if (skill == null)
					{
						skill = chara[i].BenchSkill;
					}
					description = skill.SkillDescription;
				}
				this._benchSkillDetail[i].SetText("{0}", description);
			}
		}

		private void SetPositionIcon(int formationType, int leaderId, int memberId, bool isMain, int index)
		{
			// The index must be in range for the chosen array: starter or bench.
			var iconScript = isMain ? this._iconMainScriptArray[index] : this._iconBenchScriptArray[index];
			iconScript.Initialize(memberId);

			// An id of zero or below is treated as an empty slot: the image is cleared and nothing
			// is loaded.
			if (memberId <= 0)
			{
				iconScript.SetImageNull();
			}
			else
			{
				// The sprite is assigned when the load completes, which can be after this method
				// returns.
				GameAssetManager.Instance.LoadCharaIconImage(memberId, asset =>
				{
					iconScript.SetImageSprite(asset);
				});
			}

			// There is one leader panel, so it ends up under the last icon whose id equals
			// leaderId; bench icons are handled after starters. Passing false to SetParent keeps
			// its local transform values.
			if (leaderId == memberId)
			{
				this._leaderPanelImage.transform.SetParent(iconScript.transform, false);
				this._leaderPanelImage.gameObject.SetActive(true);
			}
		}
		#endregion
	}
}
