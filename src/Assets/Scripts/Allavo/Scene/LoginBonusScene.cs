/*
 * Runs the login bonus screen. It shows the loading overlay, calls the login bonus execute API,
 * and builds one hidden content view for each returned bonus. It then shows those views one at a
 * time and loads the next scene after the last one. Start waits for the API response, the view
 * setup, the background sprite and the audio loads before showing the first bonus. _loginBonuses
 * and _loginBonusContentViews share indexes, and _loginBonusIndex points at the view on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.View.Common;
using Allavo.Domain.Core;
using Allavo.Domain.Item;
using Allavo.Data.Master;
using Allavo.Domain.LoginBonus;
using Allavo.View.LoginBonus;
using Allavo.Infrastructure.WebAPI.LoginBonus;

namespace Allavo.Scene
{
	public class LoginBonusScene : SceneBase
	{
		//References------------------------------------//
		[SerializeField]
		BgBaseId _bgId = BgBaseId.Clubroom;
		[SerializeField]
		Image _bgImage;

		[SerializeField]
		LoginBonusContentView _loginBonusContentViewPrefab;
		[SerializeField]
		GameObject _loginBonusContents;

		//Buffers---------------------------------------//
		List<LoginBonus> _loginBonuses = new List<LoginBonus>();
		List<LoginBonusContentView> _loginBonusContentViews = new List<LoginBonusContentView>();
		/// <summary>
		/// Keyed by loginBonusId; filled from the master responses in the API callback and looked
		/// up for each returned bonus in Start.
		/// </summary>
		Dictionary<int, MasterLoginBonus> _masterLoginBonuses = new Dictionary<int, MasterLoginBonus>();

		/// <summary>
		/// -1 means no bonus view is on screen yet; Next moves it forward by one on each call.
		/// </summary>
		int _loginBonusIndex = -1;
		/// <summary>
		/// Scene loaded once every bonus has been shown; the API callback replaces it when the
		/// response carries tutorial progress.
		/// </summary>
		string _nextScene = SceneName.Clubroom;

		//--------------------------------------------//
		IEnumerator Start()
		{
			SingletonMonoBehaviour<Loading>.Instance.Show(0);

			yield return Initialize();
			
			// The BGM and SE loads run as separate coroutines alongside the rest of Start;
			// IsLoaded is polled further down before anything plays.
			StartCoroutine(
				SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(
					BGM.MAIN_THEME,
					false
					));
			StartCoroutine(
				SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadSE(
					SE.LOGIN_BONUS_COUNT
					));
			
			// Must finish before the loop below, which reads the lists that the response callback
			// fills.
			yield return CoroutineRequestLoginBonusExecuteAPI();
			
			//Clear.
			ObjectUtility.DeleteChildAll(_loginBonusContents);
			
			int loginBonusNum = this._loginBonuses.Count;
			for (int iii = 0; iii < loginBonusNum; iii++) {
				LoginBonus loginBonus = this._loginBonuses[iii];
				// Each returned bonus needs a master entry with the same id in the same response,
				// because the dictionary indexer requires the key to exist.
				MasterLoginBonus masterLoginBonus = this._masterLoginBonuses[loginBonus.loginBonusId];
				
				//Create view.
				LoginBonusContentView loginBonusContentView = Instantiate<LoginBonusContentView>(_loginBonusContentViewPrefab);
				loginBonusContentView.transform.SetParent(_loginBonusContents.transform, false);
				
				//Initialize view.
				loginBonusContentView.Initialize();
				// Views are set up one after another and left inactive; Next brings them up
				// through Play one at a time.
				yield return loginBonusContentView.SetContents(this, masterLoginBonus, loginBonus);
				loginBonusContentView.gameObject.SetActive(false);
				
				this._loginBonusContentViews.Add(loginBonusContentView);
			}
			
			yield return LoadAsset();
			
			while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded()) {
				yield return null;
			}
			
			this._loginBonusIndex = -1;
			// With no bonuses, Next loads _nextScene at once and returns false, so the BGM switch
			// and the overlay hide are skipped.
			if (Next()) {
				if (!AudioManager.Instance.IsPlayingBGM(BGM.MAIN_THEME)) {
					AudioManager.Instance.StopAllBGM();
					AudioManager.Instance.PlayBGM(BGM.MAIN_THEME);
				}
				SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
			}
		}
		public override void OnSceneEnd()
		{
			base.OnSceneEnd();
		}

		//Methods.--------------------------------------//
		#region load asset.
		/// <summary>
		/// Loads the asset.
		/// </summary>
		/// <returns>The asset.</returns>
		IEnumerator LoadAsset()
		{
			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(
				bgId,
				(Sprite asset) => { this._bgImage.sprite = asset; }
			);
		}
		#endregion

		#region request webapi.
		/// <summary>
		/// Coroutines the request login bonus execute API.
		/// </summary>
		/// <returns>The request login bonus execute API.</returns>
		IEnumerator CoroutineRequestLoginBonusExecuteAPI()
		{
			bool isRequesting = true;
			
			//Request.
			LoginBonusExecuteAPIRequest requestParam = new LoginBonusExecuteAPIRequest();
			LoginBonusExecuteAPI api = new LoginBonusExecuteAPI();
			api.Request(
				requestParam,
				(LoginBonusExecuteAPIResponse response) =>
				{
					//Update login bonus next time.
					GlobalData.Instance.UpdateLoginBonusNextTime(response.loginBonusNextTime);
					
					//Success.
					if (response.status == 1) {
						foreach (LoginBonusResponse loginBonusResponse in response.updateLoginBonusResponses) {
							LoginBonus loginBonus = new LoginBonus(loginBonusResponse);
							this._loginBonuses.Add(loginBonus);
						}
						foreach (MasterLoginBonusResponse masterLoginBonusResponse in response.masterLoginBonusResponses) {
							MasterLoginBonus masterLoginBonus = new MasterLoginBonus(masterLoginBonusResponse, response.masterLoginBonusContentResponses);
							this._masterLoginBonuses[masterLoginBonus.loginBonusId] = masterLoginBonus;
						}
					}
					
					// Non-zero tutorial progress sends the player, after the bonuses, to the scene
					// that master data lists for that progress.
					if (response.tutorial.progress != 0) {
						GlobalData.Instance.UpdateUserTutorial(response.tutorial);
						
						MasterTutorialProgressRecord masterTutorialProgressRecord = MasterDataManager.Instance.MasterTutorialProgress.Find(GlobalData.Instance.UserTutorial.Progress);
						this._nextScene = masterTutorialProgressRecord.scene_name;
					}
					
					// Cleared last, so the polling loop below ends only after the lists and
					// _nextScene are updated.
					isRequesting = false;
				}
			);
			
			while (isRequesting) {
				yield return 0;
			}
		}
		#endregion

		//Event.----------------------------------------//
		public void OnClickNextButton()
		{
			AudioManager.Instance.PlaySE(SE.CLICK_BUTTON);
	
			Next();
		}
		
		//Private methods.------------------------------//
		/// <summary>
		/// Next content.
		/// </summary>
		bool Next()
		{
			// Example with two bonuses: Start moves the index from -1 to 0. The first click moves
			// it to 1. The second click finds 2 not below the count and loads _nextScene.
			int nextIndex = this._loginBonusIndex + 1;
			if (nextIndex < this._loginBonuses.Count) {
				if (this._loginBonusIndex >= 0) {
					// Hides the view being left; on the first call the index is -1 and there is
					// nothing to hide.
					this._loginBonusContentViews[this._loginBonusIndex].gameObject.SetActive(false);
				}
				
				this._loginBonusIndex = nextIndex;
				
				this._loginBonusContentViews[this._loginBonusIndex].Play();
				
				return true;
			}
			
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(this._nextScene);
			return false;
		}
	}
}
