/*
 * Debug panel that unlocks or re-locks a CG. InitView fills a character dropdown from master data
 * and a costume dropdown for character 1, and changing the character rebuilds the costume list. On
 * a button click, the costume id is read from the selected costume option and its master record is
 * looked up. The record's chara id, month and number are combined with the typed diff through
 * CG.CreateCGId. That id goes to the debug release or delete API, and the status code decides
 * whether GlobalData.CGList changes and which message goes to the root scene.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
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
	public class DebugMenuCGView : DebugMenuViewBase
	{
		[SerializeField]
		private Dropdown _releaseCharaDropdown;

		[SerializeField]
		private Dropdown _releaseCostumeDropdown;

		[SerializeField]
		private InputField _releaseCGDiffInputField;


		public override void InitView(DebugMenuScene root)
		{
			base.InitView(root);
			InitCharaList();
			InitCostumeList(1);
		}

		public void InitCharaList()
		{
			MasterDataManager.Instance.LoadMasterChara();
            var masterChara = MasterDataManager.Instance.MasterChara;
            var masterCharaDic = masterChara.FindAll();

			_releaseCharaDropdown.options.Clear();

			foreach(var pair in masterCharaDic)
			{
				// Options are written as "id:name", for example "3:Name". OnUpdateChara and the
				// button handlers recover the id by taking the text before the first colon.
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", pair.Value.CharaId, pair.Value.Name));

				_releaseCharaDropdown.options.Add(opts);
			}

			_releaseCharaDropdown.RefreshShownValue();
		}

		public void InitCostumeList(int charaId)
		{
			// Costume master data is loaded here, so the Find calls in the button handlers read
			// records that are already loaded.
			MasterDataManager.Instance.LoadMasterCostume();
            var masterCostume = MasterDataManager.Instance.MasterCostume;
			var costumeList = masterCostume.FindByCharaId(charaId);

			_releaseCostumeDropdown.options.Clear();

			foreach(var record in costumeList)
			{
				var opts = new Dropdown.OptionData(String.Format("{0}:{1}", record.costumeId, record.name));

				_releaseCostumeDropdown.options.Add(opts);
			}

			_releaseCostumeDropdown.RefreshShownValue();
		}

		public void OnUpdateChara()
		{
			var charaId = _releaseCharaDropdown.options[_releaseCharaDropdown.value].text;

			// For example, "12:Name" gives 12, which then rebuilds the costume list for that
			// character.
			var id = int.Parse(charaId.Substring(0, charaId.IndexOf(':')));
			
			InitCostumeList(id);
		}

		public void OnClickReleaseCGButton()
		{
			var costumePath = _releaseCostumeDropdown.options[_releaseCostumeDropdown.value].text;
			var costumeIdString = costumePath.Substring(0, costumePath.IndexOf(':'));
			var costumeId = int.Parse(costumeIdString);
			var costume = MasterDataManager.Instance.MasterCostume.Find(costumeId);


			var diff = int.Parse(_releaseCGDiffInputField.text);
			// The CG id comes from the costume's master record and the diff field, not from the
			// character dropdown.
			var cgId = CG.CreateCGId(costume.charaId, costume.month, costume.no, diff);

			var request = new DebugReleaseCGAPIRequest();
			request.cgId = cgId;

			var api = new DebugReleaseCGAPI();

			api.Request(request, delegate(DebugReleaseCGAPIResponse response) {

				// Only status 0 updates the local CG list. Statuses 1 and 2 just post a message,
				// and any other status posts nothing.
				if(response.status == 0)
				{
					var globalData = GlobalData.Instance;
					globalData.CGList.UpdateCGId(cgId);

					// D8 pads the id to eight digits, so 1234 shows as 00001234.
					string sysMessage = string.Format("CGを開放しました(id:{0:D8})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
				else if(response.status == 1)
				{
					string sysMessage = string.Format("CGが存在しませんでした(id:{0:D8})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
				else if(response.status == 2)
				{
					string sysMessage = string.Format("既に開放されていました(id:{0:D8})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
			});

		}

		public void OnClickDeleteCGButton()
		{
			var costumePath = _releaseCostumeDropdown.options[_releaseCostumeDropdown.value].text;
			var costumeIdString = costumePath.Substring(0, costumePath.IndexOf(':'));
			var costumeId = int.Parse(costumeIdString);
			var costume = MasterDataManager.Instance.MasterCostume.Find(costumeId);


			var diff = int.Parse(_releaseCGDiffInputField.text);
			var cgId = CG.CreateCGId(costume.charaId, costume.month, costume.no, diff);

			var request = new DebugDeleteCGAPIRequest();
			request.cgId = cgId;

			var api = new DebugDeleteCGAPI();

			api.Request(request, delegate(DebugDeleteCGAPIResponse response) {

				// Status handling matches release, except that status 0 removes the id from the
				// local list and the messages show the id without padding.
				if(response.status == 0)
				{
					var globalData = GlobalData.Instance;
					globalData.CGList.DeleteCG(cgId);

					string sysMessage = string.Format("CGを未開放にしました({0})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
				else if(response.status == 1)
				{
					string sysMessage = string.Format("CGが存在しませんでした({0})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
				else if(response.status == 2)
				{
					string sysMessage = string.Format("開放されていませんでした({0})", cgId);
					_root.SetDebugInfoTextError(sysMessage);
				}
			});
		}
	}
}
