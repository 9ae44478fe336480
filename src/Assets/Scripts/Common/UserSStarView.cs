/*
 * Shows the player's star balance and opens the shop scene from its buy button. The button stays
 * disabled until the tutorial is finished. The balance is redrawn only when Refresh is called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Tutorial;

namespace Allavo.View.Common
{
	public class UserSStarView : MonoBehaviour
	{
		[SerializeField]
		private Button _sstarBuyButton = null;

		[SerializeField]
		private Text _sstarText = null;

		private void Start()
		{
			this.StartCoroutine(this.InitTutorialCoroutine());
		}

		private IEnumerator InitTutorialCoroutine()
		{
			UserTutorial userTutorial = null;

			// Waits frame by frame until tutorial data is available.
			while (userTutorial == null)
			{
				userTutorial = GlobalData.Instance.UserTutorial;
				yield return null;
			}

			if (userTutorial.Progress != Definitions.TUTORIAL_PROGRESS_END)
			{
				_sstarBuyButton.interactable = false;
			}
		}

		public void Refresh()
		{
			GlobalData global = GlobalData.Instance;

			this.UpdateUserSStarText(global.SStar.GetBalance());
		}

		public void UpdateUserSStarText(int sstar)
		{
			// Groups thousands; for example, 12345 shows as 12,345.
			_sstarText.SetText("{0:#,0}", sstar);
		}

		public void OnClickButtonSStarBuy()
		{
			AudioManager.Instance.PlaySE(SEList.SE_BUTTON_1);

			var sceneMgr = AllavoSceneManager.Instance;

			// Skips loading when the shop scene is already open.
			if (sceneMgr.GetSceneName() != "Shop")
			{
				sceneMgr.LoadScene("Shop", false);
			}
		}
	}
}
