/*
 * Debug-menu panel that opens map cells on the server, either for a pair of characters or for one
 * character's costume, at a depth and height index the user types in. Characters and costumes come
 * from master data shown as "id:name" dropdown entries. Every getter parses the id back from the
 * text before the first ':'. The costume dropdown depends on the selected character and is rebuilt
 * when that choice changes. Neither request updates local data; the success messages tell the user
 * to re-enter from the title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.DebugMenu;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuAllavoMapView : DebugMenuViewBase
	{
		[SerializeField]
		Dropdown _allavoMapCharaOpenCharaIdDropdown;
		[SerializeField]
		Dropdown _allavoMapCharaOpenTargetCharaIdDropdown;
		[SerializeField]
		InputField _allavoMapCharaOpenDepthIndexInputField;
		[SerializeField]
		InputField _allavoMapCharaOpenHeightIndexInputField;

		[SerializeField]
		Dropdown _allavoMapCostumeOpenCharaIdDropdown;
		[SerializeField]
		Dropdown _allavoMapCostumeOpenCostumeIdDropdown;
		[SerializeField]
		InputField _allavoMapCostumeOpenDepthIndexInputField;
		[SerializeField]
		InputField _allavoMapCostumeOpenHeightIndexInputField;

		/// <summary>
		/// Character master records by id, cached in InitView and used to fill all three character
		/// dropdowns.
		/// </summary>
		Dictionary<int, MasterCharaRecord> _masterCharas;

		public override void InitView (DebugMenuScene root)
		{
			base.InitView (root);

			// Both masters are loaded before the dropdowns are built, because SetCostumeIdDropDown
			// reads the costume master during InitAllavoMapCostumeOpen.
			var masterDataManager = Singleton<MasterDataManager>.Instance;
			masterDataManager.LoadMasterChara ();
			masterDataManager.LoadMasterCostume ();
			_masterCharas = masterDataManager.MasterChara.FindAll ();

			InitAllavoMapCharaOpen();
			InitAllavoMapCostumeOpen ();
		}

		private void InitAllavoMapCharaOpen()
		{
			_allavoMapCharaOpenCharaIdDropdown.options.Clear ();
			_allavoMapCharaOpenTargetCharaIdDropdown.options.Clear ();

			// The same OptionData object goes into both dropdowns, so both list the same
			// characters in the same order.
			foreach(var chara in _masterCharas)
			{
				var op = new Dropdown.OptionData(string.Format ("{0}:{1}", chara.Key, chara.Value.Name));
				_allavoMapCharaOpenCharaIdDropdown.options.Add (op);
				_allavoMapCharaOpenTargetCharaIdDropdown.options.Add (op);
			}

			_allavoMapCharaOpenCharaIdDropdown.RefreshShownValue ();
			_allavoMapCharaOpenTargetCharaIdDropdown.RefreshShownValue ();
		}

		private void InitAllavoMapCostumeOpen()
		{
			_allavoMapCostumeOpenCharaIdDropdown.options.Clear ();
			_allavoMapCostumeOpenCostumeIdDropdown.options.Clear ();
			
			foreach(var chara in _masterCharas)
			{
				var op = new Dropdown.OptionData(string.Format ("{0}:{1}", chara.Key, chara.Value.Name));
				_allavoMapCostumeOpenCharaIdDropdown.options.Add (op);
			}

			_allavoMapCostumeOpenCharaIdDropdown.RefreshShownValue ();
			// Builds the costume list for whichever character the rebuilt dropdown now shows.
			SetCostumeIdDropDown ();
		}

		public void OnClickAllavoMapCharaOpenButton()
		{
			int charaId = GetAllavoMapCharaOpenCharaId ();
			int targetCharaId = GetAllavoMapCharaOpenTargetCharaId ();

			// A pair needs two different characters; a repeated id is rejected before any request.
			if (charaId == targetCharaId) {
				_root.SetDebugInfoTextError ("同じキャラIDが指定されています");
				return;
			}

			// The pair is ordered so the smaller id is sent as charaId. For example, 7 and 3 are
			// sent as 3 and 7, so either selection order gives the same request.
			if (charaId > targetCharaId) {
				var temp = charaId;
				charaId = targetCharaId;
				targetCharaId = temp;
			}

			var depthIndexString = _allavoMapCharaOpenDepthIndexInputField.text;
			// Only empty text is rejected; the index fields must still hold integer text for
			// int.Parse below.
			if (string.IsNullOrEmpty (depthIndexString)) {
				_root.SetDebugInfoTextError ("depth値が不正な値です");
				return;
			}

			var heightIndexString = _allavoMapCharaOpenHeightIndexInputField.text;
			if (string.IsNullOrEmpty (heightIndexString)) {
				_root.SetDebugInfoTextError ("height値が不正な値です");
				return;
			}

			var requestParam = new DebugAllavoMapCharaOpenAPIRequest ();
			requestParam.charaId = charaId;
			requestParam.targetCharaId = targetCharaId;
			requestParam.depthIndex = int.Parse (depthIndexString);
			requestParam.heightIndex = int.Parse (heightIndexString);

			var api = new DebugAllavoMapCharaOpenAPI ();
			api.Request (requestParam, (response) => {

				var message = string.Format ("友情のキズナマップを開放しました。タイトルから入り直してください。");
				_root.SetDebugInfoTextSuccess (message);
			});
		}

		/// <summary>
		/// When wired to the character dropdown's value change, this keeps the costume options in
		/// step with the selected character.
		/// </summary>
		public void OnValueChangedAllavoMapCostumeOpenCharaId()
		{
			SetCostumeIdDropDown ();
		}

		/// <summary>
		/// Clears the costume dropdown and refills it with "costumeId:name" entries for the
		/// selected character; a character with no costumes leaves it empty. The character dropdown
		/// must have at least one option.
		/// </summary>
		private void SetCostumeIdDropDown()
		{
			_allavoMapCostumeOpenCostumeIdDropdown.options.Clear ();

			var masterDataManager = Singleton<MasterDataManager>.Instance;

			var selectString = _allavoMapCostumeOpenCharaIdDropdown.options [_allavoMapCostumeOpenCharaIdDropdown.value].text;
			var charaIdString = selectString.Substring (0, selectString.IndexOf (':'));
			var charaId = int.Parse (charaIdString);

			var costumes = masterDataManager.MasterCostume.FindByCharaId (charaId);
			for (var i = 0; i < costumes.Count; i++) {
				var op = new Dropdown.OptionData (string.Format ("{0}:{1}", costumes [i].costumeId, costumes [i].name));
				_allavoMapCostumeOpenCostumeIdDropdown.options.Add (op);
			}

			_allavoMapCostumeOpenCostumeIdDropdown.RefreshShownValue ();
		}

		public void OnClickAllavoMapCostumeOpenButton()
		{
			// Unlike the pair path, nothing is compared or reordered here, because the two ids
			// come from different kinds of record.
			var charaId = GetAllavoMapCostumeOpenCharaId ();
			var costumeId = GetAllavoMapCostumeOpenCostumeId ();
			
			var depthIndexString = _allavoMapCostumeOpenDepthIndexInputField.text;
			if (string.IsNullOrEmpty (depthIndexString)) {
				_root.SetDebugInfoTextError ("depth値が不正な値です");
				return;
			}
			
			var heightIndexString = _allavoMapCostumeOpenHeightIndexInputField.text;
			if (string.IsNullOrEmpty (heightIndexString)) {
				_root.SetDebugInfoTextError ("height値が不正な値です");
				return;
			}
			
			var requestParam = new DebugAllavoMapCostumeOpenAPIRequest ();
			requestParam.charaId = charaId;
			requestParam.costumeId = costumeId;
			requestParam.depthIndex = int.Parse (depthIndexString);
			requestParam.heightIndex = int.Parse (heightIndexString);
			
			var api = new DebugAllavoMapCostumeOpenAPI ();
			api.Request (requestParam, (response) => {
				
				var message = string.Format ("衣装のキズナマップを開放しました。タイトルから入り直してください。");
				_root.SetDebugInfoTextSuccess (message);
			});
		}

		/// <summary>
		/// All four getters follow one rule: the id is the text before the first ':' of the
		/// selected option, e.g. "15:Name" gives 15.
		/// </summary>
		int GetAllavoMapCharaOpenCharaId()
		{
			var selectString = _allavoMapCharaOpenCharaIdDropdown.options [_allavoMapCharaOpenCharaIdDropdown.value].text;
			var charaIdString = selectString.Substring (0, selectString.IndexOf (':'));
			var charaId = int.Parse (charaIdString);
			return charaId;
		}
		
		int GetAllavoMapCharaOpenTargetCharaId()
		{
			var selectString = _allavoMapCharaOpenTargetCharaIdDropdown.options [_allavoMapCharaOpenTargetCharaIdDropdown.value].text;
			var targetCharaIdString = selectString.Substring (0, selectString.IndexOf (':'));
			var targetCharaId = int.Parse (targetCharaIdString);
			return targetCharaId;
		}

		int GetAllavoMapCostumeOpenCharaId()
		{
			var selectString = _allavoMapCostumeOpenCharaIdDropdown.options [_allavoMapCostumeOpenCharaIdDropdown.value].text;
			var charaIdString = selectString.Substring (0, selectString.IndexOf (':'));
			var charaId = int.Parse (charaIdString);
			return charaId;
		}

		int GetAllavoMapCostumeOpenCostumeId()
		{
			var selectString = _allavoMapCostumeOpenCostumeIdDropdown.options [_allavoMapCostumeOpenCostumeIdDropdown.value].text;
			var costumeIdString = selectString.Substring (0, selectString.IndexOf (':'));
			var costumeId = int.Parse (costumeIdString);
			return costumeId;
		}
	}
}
