/*
 * Debug panel that grants characters, allavo values, costumes, costume experience and costume
 * allavo through debug web APIs. InitView loads character and costume master data and caches the
 * character table. It then fills every character dropdown from that table with "id:name" options,
 * and each costume dropdown is filled for the character currently selected beside it. Button
 * handlers read ids back from the text before the first colon, check the typed input and send the
 * request. In the callback they write the returned records into GlobalData and post a
 * before-and-after message through the root scene.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using System.Collections.Generic;
using System;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Infrastructure.WebAPI.AdvScenario;
using Allavo.Infrastructure.WebAPI.CG;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Data.Master;
using Allavo.Domain.Scenario;
using Allavo.Domain.CG;
using Allavo.Domain.Chara;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuCharaView : DebugMenuViewBase
	{
		[SerializeField]
		private Dropdown _addCharaIdDropdown;

		[SerializeField]
		private Dropdown _addAllavoCharaIdDropdown;

		[SerializeField]
		private Dropdown _addAllavoTargetCharaIdDropdown;

		[SerializeField]
		private InputField _addAllavoAddAllavoInputField;

		[SerializeField]
		private Dropdown _addCostumeCharaIdDropdown;

		[SerializeField]
		private Dropdown _addCostumeIdDropdown;

		[SerializeField]
		private InputField _addCostumeNumInputField;

		[SerializeField]
		private Dropdown _addCostumeExpCharaIdDropdown;

		[SerializeField]
		private Dropdown _addCostumeExpIdDropdown;

		[SerializeField]
		private InputField _addCostumeExpInputField;

		[SerializeField]
		private Dropdown _addCostumeAllavoCharaIdDropdown;

		[SerializeField]
		private Dropdown _addCostumeAllavoCostumeIdDropdown;

		[SerializeField]
		private InputField _addCostumeAllavoInputField;

		/// <summary>
		/// Character master records keyed by chara id, filled once in InitView. Every Init method
		/// iterates this dictionary, so it must be set before they run.
		/// </summary>
		Dictionary<int, MasterCharaRecord> _masterCharas;

		public override void InitView(DebugMenuScene root)
		{
			base.InitView(root);

			// Both tables are loaded before FindAll runs and before the costume dropdowns query
			// MasterCostume.FindByCharaId.
			var masterData = MasterDataManager.Instance;
			masterData.LoadMasterChara();
			masterData.LoadMasterCostume();
			_masterCharas = masterData.MasterChara.FindAll();

			InitChara();
			InitAllavo();
			InitCostume();
			InitCostumeExp();
			InitCostumeAllavo();
		}

		private void InitChara()
		{
			_addCharaIdDropdown.options.Clear();
			foreach(var pair in _masterCharas)
			{
				// pair.Key is the chara id, so the prefix matches what OnClickAddCharaButton
				// parses back.
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Key, pair.Value.Name));
				_addCharaIdDropdown.options.Add(opts);
			}
			_addCharaIdDropdown.RefreshShownValue();
		}

		private void InitAllavo()
		{
			_addAllavoCharaIdDropdown.options.Clear();
			_addAllavoTargetCharaIdDropdown.options.Clear();
			foreach(var pair in _masterCharas)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Key, pair.Value.Name));
				_addAllavoCharaIdDropdown.options.Add(opts);
				// The same OptionData instance goes into both dropdowns, so they show identical
				// lists.
				_addAllavoTargetCharaIdDropdown.options.Add(opts);
			}
			_addAllavoCharaIdDropdown.RefreshShownValue();
			_addAllavoTargetCharaIdDropdown.RefreshShownValue();
		}

		private void InitCostume()
		{
			_addCostumeCharaIdDropdown.options.Clear();
			_addCostumeIdDropdown.options.Clear();
			foreach(var pair in _masterCharas)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Key, pair.Value.Name));
				_addCostumeCharaIdDropdown.options.Add(opts);
			}
			_addCostumeCharaIdDropdown.RefreshShownValue();
			
			// Runs after the character options exist, because it reads the selected character
			// option to choose costumes.
			SetCostumeIdDropDown();
		}

		private void InitCostumeExp()
		{
			_addCostumeExpCharaIdDropdown.options.Clear();
			_addCostumeExpIdDropdown.options.Clear();
			foreach(var pair in _masterCharas)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Key, pair.Value.Name));
				_addCostumeExpCharaIdDropdown.options.Add(opts);
			}
			_addCostumeExpCharaIdDropdown.RefreshShownValue();
			
			// Unlike the plain costume section, this list holds only costumes present in
			// GlobalData's costume list for the selected character.
			SetCostumeExpIdDropDown();
		}

		private void InitCostumeAllavo()
		{
			_addCostumeAllavoCharaIdDropdown.options.Clear();
			_addCostumeAllavoCostumeIdDropdown.options.Clear();
			foreach(var pair in _masterCharas)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Key, pair.Value.Name));
				_addCostumeAllavoCharaIdDropdown.options.Add(opts);
			}
			_addCostumeAllavoCharaIdDropdown.RefreshShownValue();
			
			// Uses the same owned-costume filtering as the experience section.
			SetCostumeAllavoCostumeIdDropDown();
		}


		public void OnClickAddCharaButton()
		{
			var charaIdString = _addCharaIdDropdown.options[_addCharaIdDropdown.value].text;
			// The text before the first colon is the id, so "7:Name" gives "7".
			var charaId = charaIdString.Substring(0, charaIdString.IndexOf(':'));
			var request = new DebugAddCharaAPIRequest();
			request.charaId = int.Parse(charaId);
			var api = new DebugAddCharaAPI();
			api.Request(request, delegate(DebugAddCharaAPIResponse response) 
			{
				// An empty charaResponses array counts as failure, and nothing local changes.
				if(response.charaResponses.Length > 0)
				{
					var globalData = GlobalData.Instance;
					// Costumes, skills and allavo pairs are stored before the characters. The
					// character is then looked up after UpdateChara, so its name comes from the
					// data just stored.
					globalData.CostumeList.UpdateCostumes(response.costumeResponses);
					globalData.SkillList.UpdateSkills(response.skillResponses);
					for(int i = 0; i < response.charaAllavoResponses.Length; i++)
					{
						globalData.CharaAllavoList.UpdateCharaAllavo(response.charaAllavoResponses[i]);
					}
					for(int i = 0; i < response.charaResponses.Length; i++)
					{
						globalData.CharaList.UpdateChara(response.charaResponses[i]);
					}
					var chara = globalData.CharaList.GetChara(int.Parse(charaId));
					string sysMessage = string.Format("キャラクタを追加しました({0})", chara.Name);
					_root.SetDebugInfoTextSuccess(sysMessage);
				}
				else
				{
					string sysMessage = string.Format("キャラクタを追加できませんでした");
					_root.SetDebugInfoTextError(sysMessage);
				}
			});
		}

		public void OnClickAddAllavoButton()
		{
			var charaIdString = _addAllavoCharaIdDropdown.options[_addAllavoCharaIdDropdown.value].text;
			var targetCharaIdString = _addAllavoTargetCharaIdDropdown.options[_addAllavoTargetCharaIdDropdown.value].text;
			
			var charaId = charaIdString.Substring(0, charaIdString.IndexOf(':'));
			var targetCharaId = targetCharaIdString.Substring(0, targetCharaIdString.IndexOf(':'));

			// The ids are compared as text before parsing, so picking the same character twice is
			// rejected without a request.
			if(charaId == targetCharaId)
			{
				_root.SetDebugInfoTextError("同じキャラIDが指定されています");
				return;
			}

			var allavoString = _addAllavoAddAllavoInputField.text;

			// Only empty text is caught here; int.Parse below still throws on non-numeric input.
			if (string.IsNullOrEmpty(allavoString))
			{
				_root.SetDebugInfoTextError("キズナ値が不正な値です");
				return;
			}

			// All three values are parsed only after both checks pass.
			var requestParam = new DebugAddAllavoApiRequest();
			requestParam.charaId = int.Parse(charaId);
			requestParam.targetCharaId = int.Parse(targetCharaId);
			requestParam.addAllavo = int.Parse(allavoString);

			// Read before the request, so the message can show the old value next to the one the
			// response carries.
			var beforeAllavo = GlobalData.Instance.CharaAllavoList.GetAllavo(requestParam.charaId, requestParam.targetCharaId);

			var api = new DebugAddAllavoApi();
			api.Request(requestParam, delegate(DebugAddAllavoApiResponse response) 
			{
				var globalData = GlobalData.Instance;
				globalData.CharaAllavoList.UpdateCharaAllavo(response.charaAllavo);

				// The after value is taken from the response record itself, not re-read from
				// GlobalData.
				string sysMessage = string.Format("キズナ値を加算しました({0}->{1})", beforeAllavo, response.charaAllavo.allavo);
				_root.SetDebugInfoTextSuccess(sysMessage);
			});


		}

		public void OnValueChangedCostumeCharaId()
		{
			SetCostumeIdDropDown();
		}

		private void SetCostumeIdDropDown()
		{
			_addCostumeIdDropdown.options.Clear();
			var masterData = MasterDataManager.Instance;
			var charaIdString = _addCostumeCharaIdDropdown.options[_addCostumeCharaIdDropdown.value].text;
			// Costume options come straight from master data, so all of the character's costumes
			// are offered whether or not they are owned.
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var masterCostumes = masterData.MasterCostume.FindByCharaId(charaId);
			for(var i = 0; i < masterCostumes.Count; i++)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", masterCostumes[i].costumeId, masterCostumes[i].name));
				_addCostumeIdDropdown.options.Add(opts);
			}
			_addCostumeIdDropdown.RefreshShownValue();
		}


		public void OnClickAddCostumeButton()
		{
			var costumeNumString = _addCostumeNumInputField.text;
			// An empty count field stops the handler before any dropdown is read.
			if (string.IsNullOrEmpty(costumeNumString))
			{
				_root.SetDebugInfoTextError("衣装値が不正な値です");
				return;
			}

			var charaIdString = _addCostumeCharaIdDropdown.options[_addCostumeCharaIdDropdown.value].text;
			var costumeIdString = _addCostumeIdDropdown.options[_addCostumeIdDropdown.value].text;
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var costumeId = int.Parse(costumeIdString.Substring(0, costumeIdString.IndexOf(':')));
			var requestParam = new DebugAddCostumeApiRequest();

			// A costume missing from the local list counts as 0 duplicates.
			var beforeDuplicateCount = 0;
			if (GlobalData.Instance.CostumeList.GetCostume(costumeId) != null)
			{
				beforeDuplicateCount = GlobalData.Instance.CostumeList.GetCostume(costumeId).DuplicateCount;
			}

			// At 10 or more local duplicates no request is sent, so a count of 9 passes and 10
			// stops.
			if (beforeDuplicateCount >= 10)
			{
				_root.SetDebugInfoTextError("衣装被り回数が上限に達しています");
				return;
			}

			requestParam.charaId = charaId;
			requestParam.costumeId = costumeId;
			requestParam.addNum = int.Parse(costumeNumString);

			var api = new DebugAddCostumeApi();
			api.Request(requestParam, delegate(DebugAddCostumeApiResponse response) 
			{
				var globalData = GlobalData.Instance;
				globalData.CostumeList.UpdateCostume(response.costume);

				// The before count is the local value; the after count is the response's
				// duplicateCount.
				string sysMessage = string.Format("衣装を追加しました(被り回数：{0}->{1})", beforeDuplicateCount, response.duplicateCount);
				_root.SetDebugInfoTextSuccess(sysMessage);
			});
		}

		public void OnValueChangedCostumeExpCharaId()
		{
			SetCostumeExpIdDropDown();
		}

		private void SetCostumeExpIdDropDown()
		{
			_addCostumeExpIdDropdown.options.Clear();
			var masterData = MasterDataManager.Instance;
			var charaIdString = _addCostumeExpCharaIdDropdown.options[_addCostumeExpCharaIdDropdown.value].text;
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var costumeList = GlobalData.Instance.CostumeList;
			// With no local costume list, the dropdown stays empty because its options were
			// cleared above, and RefreshShownValue is not reached.
			if(costumeList == null)
			{
				return;
			}
			// costumes holds the owned costumes from GlobalData, and masterCostumes holds the
			// character's master costume records.
			var costumes = costumeList.GetCostumes();
			var masterCostumes = masterData.MasterCostume.FindByCharaId(charaId);
			// Walks the owned costumes in their own order and keeps those whose id appears among
			// the character's master costumes. The break stops after the first match, so each
			// owned costume is added at most once.
			for(var i = 0; i < costumes.Count; i++)
			{
				for(var j = 0; j < masterCostumes.Count; j++)
				{
					if(masterCostumes[j].costumeId == costumes[i].CostumeId)
					{
						var opts = new Dropdown.OptionData(String.Format("{0}:{1}", costumes[i].CostumeId, costumes[i].Name));
						_addCostumeExpIdDropdown.options.Add(opts);
						break;
					}
				}
			}
			_addCostumeExpIdDropdown.RefreshShownValue();
		}


		public void OnClickAddCostumeExpButton()
		{
			var costumeExpString = _addCostumeExpInputField.text;
			if (string.IsNullOrEmpty(costumeExpString))
			{
				_root.SetDebugInfoTextError("Exp数値が不正な値です");
				return;
			}

			var charaIdString = _addCostumeExpCharaIdDropdown.options[_addCostumeExpCharaIdDropdown.value].text;
			var costumeIdString = _addCostumeExpIdDropdown.options[_addCostumeExpIdDropdown.value].text;
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var costumeId = int.Parse(costumeIdString.Substring(0, costumeIdString.IndexOf(':')));
			var requestParam = new DebugAddCostumeExpAPIRequest();
			
			// Exp and Lv are captured before the request for the before-and-after message. They
			// are read from the local costume list, which is also where this dropdown's options
			// come from.
			var beforeExp = GlobalData.Instance.CostumeList.GetCostume(costumeId).Exp;
			var beforeLv = GlobalData.Instance.CostumeList.GetCostume(costumeId).Lv;

			requestParam.charaId = charaId;
			requestParam.costumeId = costumeId;
			// addExp is the typed amount, and the resulting Exp and Lv come back in
			// response.costume.
			requestParam.addExp = int.Parse(costumeExpString);

			var api = new DebugAddCostumeExpAPI();
			api.Request(requestParam, delegate(DebugAddCostumeExpAPIResponse response) 
			{
				var globalData = GlobalData.Instance;
				globalData.CostumeList.UpdateCostume(response.costume);

				// After UpdateCostume, the stored record is read back so the message shows the new
				// Exp and Lv.
				var costume = globalData.CostumeList.GetCostume(requestParam.costumeId);

				string sysMessage = string.Format("衣装Expを追加しました({0}->{1}) Lv({2}->{3})", beforeExp, costume.Exp, beforeLv, costume.Lv);
				_root.SetDebugInfoTextSuccess(sysMessage);
			});
		}

		public void OnValueChangedCostumeAllavoCharaId()
		{
			SetCostumeAllavoCostumeIdDropDown();
		}

		private void SetCostumeAllavoCostumeIdDropDown()
		{
			// Cleared first, so an early return for a missing costume list leaves this dropdown
			// empty.
			_addCostumeAllavoCostumeIdDropdown.options.Clear();
			var masterData = MasterDataManager.Instance;
			var charaIdString = _addCostumeAllavoCharaIdDropdown.options[_addCostumeAllavoCharaIdDropdown.value].text;
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var costumeList = GlobalData.Instance.CostumeList;
			if(costumeList == null)
			{
				return;
			}
			var costumes = costumeList.GetCostumes();
			var masterCostumes = masterData.MasterCostume.FindByCharaId(charaId);
			for(var i = 0; i < costumes.Count; i++)
			{
				for(var j = 0; j < masterCostumes.Count; j++)
				{
					if(masterCostumes[j].costumeId == costumes[i].CostumeId)
					{
						var opts = new Dropdown.OptionData(String.Format("{0}:{1}", costumes[i].CostumeId, costumes[i].Name));
						_addCostumeAllavoCostumeIdDropdown.options.Add(opts);
						break;
					}
				}
			}
			_addCostumeAllavoCostumeIdDropdown.RefreshShownValue();
		}


		public void OnClickAddCostumeAllavoButton()
		{
			var costumeAllavoString = _addCostumeAllavoInputField.text;
			if (string.IsNullOrEmpty(costumeAllavoString))
			{
				_root.SetDebugInfoTextError("キズナ値が不正な値です");
				return;
			}

			var charaIdString = _addCostumeAllavoCharaIdDropdown.options[_addCostumeAllavoCharaIdDropdown.value].text;
			var costumeIdString = _addCostumeAllavoCostumeIdDropdown.options[_addCostumeAllavoCostumeIdDropdown.value].text;
			var charaId = int.Parse(charaIdString.Substring(0, charaIdString.IndexOf(':')));
			var costumeId = int.Parse(costumeIdString.Substring(0, costumeIdString.IndexOf(':')));
			var requestParam = new DebugAddCostumeAllavoAPIRequest();
			
			// Captured before the request; the callback reads the updated record back, so the
			// message shows the local value before and after.
			var beforeAllavo = GlobalData.Instance.CostumeList.GetCostume(costumeId).Allavo;

			requestParam.charaId = charaId;
			requestParam.costumeId = costumeId;
			requestParam.addAllavo = int.Parse(costumeAllavoString);

			var api = new DebugAddCostumeAllavoAPI();
			api.Request(requestParam, delegate(DebugAddCostumeAllavoAPIResponse response) 
			{
				var globalData = GlobalData.Instance;
				globalData.CostumeList.UpdateCostume(response.costume);

				var costume = globalData.CostumeList.GetCostume(costumeId);

				string sysMessage = string.Format("衣装キズナ値を加算しました({0}->{1})", beforeAllavo, costume.Allavo);
				_root.SetDebugInfoTextSuccess(sysMessage);
			});
		}
	}
}
