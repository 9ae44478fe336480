/*
 * Runs the emblem list screen. Start shows the loading overlay and builds the global menu once. It
 * fetches emblems from the server only when a PlayerPrefs flag is missing, then loads the
 * background sprite and initializes the list. It switches to menu BGM if that is not already
 * playing, then hides the overlay. Leaving the scene sends a new-look request whose response
 * updates the shared emblem list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene
{
	public class EmblemScene : SceneBase
	{
		[SerializeField]
		private Transform _globalMenuParent;
		[SerializeField]
		private Transform _globalMenuButtonParent;
		[SerializeField]
		private Image _bgImage;
		[SerializeField]
		Allavo.Core.BgBaseId _bgId = Allavo.Core.BgBaseId.Classroom;
		[SerializeField]
		Allavo.View.Emblem.EmblemListView _emblemListView;
		[SerializeField]
		Allavo.View.Common.FooterInfoBar _footerInfoBar = null;

		Allavo.View.Common.GlobalMenuView _globalMenuView = null;
		
		IEnumerator Start()
		{
			Amazing.Unity.SingletonMonoBehaviour<Allavo.View.Common.Loading>.Instance.Show();
			yield return Initialize();
			// The null check keeps the menu from being built twice; its button is moved under a
			// separate parent after Initialize.
			if (_globalMenuView == null)
			{
				var prefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = Amazing.UIUtil.Instantiate<Allavo.View.Common.GlobalMenuView>(prefab, _globalMenuParent);
				_globalMenuView.Initialize();
				_globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
			}
			_footerInfoBar.Initialize (Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.AllavoSceneManager>.Instance.GetSceneName ());
			_footerInfoBar.SetInfoText ("取得している称号の一覧です");
			
			// The key is written only inside the load callback, so the server load is skipped on
			// later visits until the key is deleted, and the list in GlobalData is used as it
			// stands.
			if (!PlayerPrefs.HasKey("EmblemLoaded"))
			{
				yield return EmblemLoadAPI();
			} 
		
			bool changeBgm = false;
			// The BGM load runs alongside the background load, and changeBgm records that a switch
			// is pending.
			if (!Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.IsPlayingBGM((int)Core.CueSheetEnum.CueSheetType.BGM_MENU))
			{
				changeBgm = true;
				StartCoroutine(Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.CriAudioAssetManager>.Instance.LoadBGM((int)Allavo.Core.CueSheetEnum.CueSheetType.BGM_MENU));
			}

			yield return StartCoroutine(LoadAsset());
			_emblemListView.Initialize();

			if (changeBgm)
			{
				// Waits frame by frame for the load, then stops all BGM before playing the menu
				// track so two tracks never overlap.
				while (!Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.CriAudioAssetManager>.Instance.IsLoaded())
				{
					yield return null;
				}
				Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.StopAllBGM();
				Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM((int)Allavo.Core.CueSheetEnum.CueSheetType.BGM_MENU);
			}
			Amazing.Unity.SingletonMonoBehaviour<Allavo.View.Common.Loading>.Instance.Hide();
		}

		public override void OnSceneEnd ()
		{
			base.OnSceneEnd ();

			// The response is not awaited, so the list update can land after the next scene has
			// started loading.
			var request =new Infrastructure.WebAPI.Emblem.EmblemNewLookAPIRequest();

			var api = new Infrastructure.WebAPI.Emblem.EmblemNewLookAPI();

			api.Request(request, (response) =>
				{

					Domain.Core.GlobalData.Instance.EmblemList.UpdateEmblems(response.emblems);
				});
	
		}


		public void OnBack()
		{
			Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)Core.CueSheetEnum.SEFileNameType.buttonLabel01);
			Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.AllavoSceneManager>.Instance.LoadScene("Clubroom");
		}

		public void OnTweet()
		{
			Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)Core.CueSheetEnum.SEFileNameType.buttonLabel01);
		}

		IEnumerator LoadAsset()
		{
			// Maps the serialized base id, Classroom by default, to an asset id; the sprite is
			// assigned in the callback.
			var bgId = Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.BgAssetManager>.Instance.GetBgId(_bgId);
			yield return Amazing.Unity.SingletonMonoBehaviour<Allavo.Core.BgAssetManager>.Instance.LoadAsset(
				bgId,
				(asset) =>
				{
					_bgImage.sprite = asset;
				});
		}

		IEnumerator EmblemLoadAPI()
		{
			// The flag is set only in the callback, so if no response arrives the loop keeps
			// yielding and Start never reaches Hide.
			bool isLoad = false;
			var request = new Infrastructure.WebAPI.Emblem.EmblemLoadAPIRequest();

			var api = new Infrastructure.WebAPI.Emblem.EmblemLoadAPI();

			api.Request (request, (response) =>
				{

					Domain.Core.GlobalData.Instance.EmblemList.UpdateEmblems(response.emblems);
					PlayerPrefs.SetInt("EmblemLoaded",1);
					isLoad = true;
				});

			while (!isLoad)
			{
				yield return null;
			}
	

		}


	}
}
