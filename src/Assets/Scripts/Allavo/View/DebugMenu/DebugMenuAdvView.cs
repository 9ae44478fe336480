/*
 * Debug panel that plays a scenario by id. The typed id is sent to the debug open-scenario API. On
 * response, the local scenario list is refreshed, the Adv state is reset and given that id with
 * debug play on, and the Adv scene is loaded. The scene name read before LoadScene is stored as
 * the Adv state's next scene name.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Infrastructure.WebAPI.AdvScenario;
using Allavo.Infrastructure.WebAPI.CG;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Data.Master;
using Allavo.Domain.Scenario;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuAdvView : DebugMenuViewBase
	{
		[SerializeField]
		private InputField _playAdvIdInputField;

		public override void InitView(DebugMenuScene root)
		{
			base.InitView(root);
		}

		public void OnClickPlayAdvButton()
		{
			// int.Parse throws on empty or non-numeric text, so no request is sent in that case.
			int advId = int.Parse(_playAdvIdInputField.text);

			var request = new DebugOpenScenarioAPIRequest();
            request.scenarioId = advId;
            var api = new DebugOpenScenarioAPI();
            api.Request(request, delegate(DebugOpenScenarioAPIResponse response) 
            {
                var globalData = GlobalData.Instance;

                globalData.ScenarioList.UpdateScenarios(response.scenarios);

                string sceneName = AllavoSceneManager.Instance.GetSceneName();

                var adv = GlobalData.Instance.Adv;

                adv.Reset();
                adv.SetAdvId(advId);
                adv.SetNextSceneName(sceneName);
                adv.SetDebugPlay(true);

                AllavoSceneManager.Instance.LoadScene("Adv", false);
            });
		}
	}
}
