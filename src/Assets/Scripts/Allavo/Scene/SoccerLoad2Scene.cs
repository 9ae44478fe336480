/*
 * Runs the screen between the soccer strategy choice and the match result. Start loads the
 * background, cut image and BGM, asks GlobalSoccerEnd for the soccer end API result, and then
 * waitSoccerLoadData waits for local files and that result before it fills the view and starts the
 * battle. BattleEnd fades the screen and slides a cut image over it while the manga asset bundle
 * scenes load additively, and then SoccerScene plays the manga. In the tutorial (progress 24) a
 * parallel coroutine waits on the shared _state for the manga to end, shows one message per touch
 * and then reports the progress to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Allavo.Domain.Core;
using Allavo.Core;
using Amazing;
using AssetBundles;
using UnityEngine.UI;
using Allavo.View.Common;
using System;
using UnityEngine.SceneManagement;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.Soccer;
using Allavo.View.SoccerLoad2;
using Allavo.Domain.Chara;
using Allavo.Domain.Soccer;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.View.Tutorial;

namespace Allavo.Scene
{
	public class SoccerLoad2Scene : SceneBase
	{
		public enum TutorialSoccerLoad2State
		{
			None,
			Block,
			SoccerLoad,
			Manga,
			MangaEnd
		}

		[SerializeField]
		private SoccerLoad2View _view;

		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private Image _soccerCutImage;

		[SerializeField]
		public Camera _mainCamera;

		[SerializeField]
		private Button _exitButton;

		[SerializeField]
		private Button _restartButton;

		[SerializeField]
		private Button _mangaButton;

		[SerializeField]
		private Image _fadeImage;

		[SerializeField]
		private GameObject _screenTouchObj;

		/// <summary>
		/// Scene name taken from the manga response; it also forms the asset bundle name
		/// "soccer-manga-" plus its lower-case form.
		/// </summary>
		private string _playSoccerMangaSceneName = string.Empty;

		/// <summary>
		/// Set by WaitSoccerDataAllLoadEnd; cutSoccer will not reveal the manga until it is true.
		/// </summary>
		private bool _isSoccerDataAllLoadEnd;

		private LocalFileManager _localFileManager;

		private SoccerScene _soccerScene;

		private SoccerManga _soccerManga;

		private SoccerWazaScene _soccerWazaScene;

		private DataLoadingViewController _dataLoadingViewController;

		/// <summary>
		/// BGM id: 9 by default, changed to 10 in Start when the story's target team type is 2
		/// (TARGET_TYPE_RIVAL).
		/// </summary>
		private int _bgmType = 9;

		private bool _tutorialInitialized;

		private TutorialCharaView _tutorialCharaView;

		private bool _isTouch;

		/// <summary>
		/// Shared between UpdateTutorialCoroutine and SoccerMangaAnimEnd; the tutorial waits here
		/// until it becomes MangaEnd.
		/// </summary>
		private SoccerLoad2Scene.TutorialSoccerLoad2State _state;

		/// <summary>
		/// Stays 1 unless InitializetTutorial finds tutorial progress 24. It is also the progress
		/// sent by ResultTutorialSoccer.
		/// </summary>
		private int _progress = 1;

		/// <summary>
		/// One-based index of the next tutorial message, post-incremented by GetNextMessage.
		/// </summary>
		private int _tutorialProgressMessageIndex = 1;

		private const int TARGET_TYPE_MOB = 1;

		private const int TARGET_TYPE_RIVAL = 2;

		public SoccerLoad2Scene.TutorialSoccerLoad2State TutorialState
		{
			get
			{
				return this._state;
			}
		}

		private bool _isEndApi
		{
			get
			{
				return Singleton<GlobalSoccerEnd>.Instance.IsEndAPI;
			}
		}

		private IEnumerator Start()
		{
			yield return this.Initialize();
			// Removes stored manga text selections so that stale values are not carried into this
			// manga.
			PlayerPrefs.DeleteKey("SoccerMangaTextTargetCommon");
			PlayerPrefs.DeleteKey("SoccerMangaTextVariationMain");
			PlayerPrefs.DeleteKey("SoccerMangaTextVariationOther");
			ThreadManager.CleanThread();
			this._localFileManager = Singleton<LocalFileManager>.CreateInstance();
			int bgId = Allavo.Core.BgAssetManager.Instance.GetBgId(BgBaseId.SoccerLoad, BgTimeZoneId.Noon);
			yield return Allavo.Core.BgAssetManager.Instance.LoadAsset(bgId, delegate(Sprite sprite)
			{
				this._bgImage.sprite = sprite;
				this._bgImage.gameObject.SetActive(true);
			});
			this._localFileManager.isBackground = true;
			this._localFileManager.readAsyncFileSprite("LocalData/Download/image/soccer_load/soccer_cut.png", this, new ThreadTask.ThreadEndDelegate(this.onEndLoadCutSprite), TextureFormat.ARGB4444, false, false);
			GlobalSoccerEnd globalResultData = Singleton<GlobalSoccerEnd>.CreateInstance();
			// A finished result from an earlier match is reset before the new request, so
			// _isEndApi only turns true for this match.
			if (globalResultData.IsEndAPI)
			{
				globalResultData.Reset();
			}
			// The strategy argument is read once and removed, with a default of 0 when none was
			// passed.
			int strategy = Allavo.Core.AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(Allavo.Core.SceneArg.SoccerLoad_Strategy, 0);
			globalResultData.RequestSoccerEndAPI(strategy);
			this.InitializetTutorial();
			int targetTeamType = GlobalData.Instance.StoryUser.GetNowStoryTargetTeamType();
			if (targetTeamType == 2)
			{
				this._bgmType = 10;
			}
			yield return Allavo.Core.CriAudioAssetManager.Instance.LoadBGM(this._bgmType, false, null);
			// Started rather than yielded: Start ends here and the loading chain continues in its
			// own coroutine.
			base.StartCoroutine(this.waitSoccerLoadData());
			yield break;
		}

		private IEnumerator LoadSoccerManga()
		{
			// Counts frames while waiting; 12000 frames at 60 fps is about 200 seconds.
			int timeout = 12000;
			while (!this._isEndApi)
			{
				timeout--;
				if (timeout <= 0)
				{
					SceneManager.LoadScene("Clubroom");
				}
				yield return null;
			}
			this._soccerManga = new SoccerManga(Singleton<GlobalSoccerEnd>.Instance.SoccerResultData.SoccerMangaResponse);
			this._playSoccerMangaSceneName = this._soccerManga.MangaSceneName;
			base.StartCoroutine(this.loadAssetBundleScene());
			yield break;
		}

		private IEnumerator waitSoccerLoadData()
		{
			// Here the timeout does not abort. After 1200 waited frames it logs the active threads
			// once, and the wait goes on.
			int timeOut = 1200;
			while (true)
			{
				if (this._localFileManager.LoadingNum == 0)
				{
					break;
				}
				if (timeOut > 0)
				{
					timeOut--;
					if (timeOut <= 0)
					{
						ThreadManager.ShowActiveThreadDebugLog();
					}
				}
				yield return null;
			}
			// The view needs the game data from the API response, so it is initialised only after
			// both the file loads and the API have finished.
			while (!this._isEndApi)
			{
				yield return null;
			}
			SoccerEndGameDataResponse gameDataResponse = Singleton<GlobalSoccerEnd>.Instance.SoccerResultData.SoccerEndGameDataResponse;
			this._view.Init(gameDataResponse);
			while (!this._view.IsLoadEndAll)
			{
				yield return null;
			}
			Loading.Instance.Hide(0.5f);
			Singleton<Amazing.Audio.AudioManager>.Instance.PlayBGM(this._bgmType);
			// Manga loading and the battle start run side by side, so the manga bundles load while
			// the battle plays.
			base.StartCoroutine(this.LoadSoccerManga());
			base.StartCoroutine(this.BattleStart());
			yield break;
		}

		private IEnumerator BattleStart()
		{
			yield return new WaitForSeconds(0.5f);
			this._view.BattleStart();
			yield break;
		}

		private IEnumerator loadAssetBundleScene()
		{
			this.ShowDataLoad();
			// Additive load, so the manga scene sits beside this one; a waza bundle is loaded as
			// well only for a positive WazaId.
			yield return this.LoadAssetLevelAsync("soccer-manga-" + this._playSoccerMangaSceneName.ToLower(), this._playSoccerMangaSceneName, true);
			if (this._soccerManga.WazaId > 0)
			{
				// Bundle and scene names are "waza_" plus the id formatted by fillZero with width
				// 8.
				string wazaAssetBundleName = "waza_" + StringUtility.fillZero(this._soccerManga.WazaId, 8);
				yield return this.LoadAssetLevelAsync("soccer-manga-" + wazaAssetBundleName, wazaAssetBundleName, true);
			}
			// The SoccerScene object comes from the additively loaded manga scene, so this lookup
			// must run after the load above.
			this._soccerScene = GameObject.Find("SoccerScene").GetComponent<SoccerScene>();
			base.StartCoroutine(this._soccerScene.loadMangaImageTable(this._soccerManga));
			do
			{
				if (this._soccerScene.IsLoadEnd)
				{
					break;
				}
				yield return null;
			}
			while (!this._soccerScene.IsLoadEnd);
			this.HideDataLoad();
			base.StartCoroutine(this.WaitSoccerDataAllLoadEnd());
			yield break;
		}

		private IEnumerator WaitSoccerDataAllLoadEnd()
		{
			// Also waits for the LocalFileManager background loads, such as the cut sprite
			// requested with isBackground set, to reach zero.
			while (this._soccerScene == null || !this._soccerScene.IsLoadEnd || Singleton<LocalFileManager>.Instance.BackGroundLoadingNum != 0)
			{
				yield return null;
			}
			this._isSoccerDataAllLoadEnd = true;
			this._mangaButton.gameObject.SetActive(true);
			yield break;
		}

		private IEnumerator FadeOut()
		{
			Color color = this._fadeImage.color;
			float alpha = color.a;
			// Alpha goes up by 0.08 per frame and is clamped at 1; from 0 it reaches 1 in 13
			// frames (12 × 0.08 = 0.96, then clamped).
			while (alpha < 1f)
			{
				alpha += 0.08f;
				if (alpha > 1f)
				{
					alpha = 1f;
				}
				color.a = alpha;
				this._fadeImage.color = color;
				yield return null;
			}
			yield return new WaitForSeconds(0.75f);
			yield return this.cutSoccer();
			yield break;
		}

		/// <summary>
		/// Slides the cut image down to cover the screen, waits for all data, prepares the waza and
		/// manga views behind it, then slides it up and starts the manga. OnButtonRestart and
		/// OnButtonManga also run it.
		/// </summary>
		private IEnumerator cutSoccer()
		{
			Transform tr = this._soccerCutImage.transform;
			Vector3 pos = tr.localPosition;
			float addY = -27f;
			// Each frame the step grows 1.58 times. Starting from y 400: 373, 330.3, 262.9, 156.4,
			// then -11.8 is clamped to 0, so it takes five frames.
			while (pos.y > 10f)
			{
				pos.y += addY;
				addY *= 1.58f;
				if (pos.y < 0f)
				{
					pos.y = 0f;
				}
				tr.localPosition = pos;
				yield return null;
			}
			tr.localPosition = Vector3.zero;
			while (!this._isSoccerDataAllLoadEnd)
			{
				yield return null;
			}
			// The loader may still be open from loadAssetBundleScene if the cut is reached first.
			if (this._dataLoadingViewController)
			{
				this._dataLoadingViewController.Hide();
				this._dataLoadingViewController = null;
			}
			// The waza scene is set up only once; on later runs, such as a restart, the existing
			// one is re-initialised instead.
			if (this._soccerManga.WazaId > 0 && !this._soccerWazaScene)
			{
				SoccerManga.SoccerMangAffiliationByPlayer affiliationUserData = this._soccerManga.AffiliationUserData;
				// Uses the first chara id of the player entry under key 1; that chara's current
				// costume is passed to the waza scene.
				SoccerManga.SoccerMangaPlayer soccerMangaPlayer = affiliationUserData.relationByDic[1];
				int charaId = soccerMangaPlayer.charaIdList[0];
				Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
				int costumeId = chara.Costume.CostumeId;
				GameObject wazaGameObject = GameObject.Find("SoccerWazaScene");
				// Polls every 0.1 s until the waza scene object from the additive bundle exists.
				while (wazaGameObject == null)
				{
					yield return new WaitForSeconds(0.1f);
					wazaGameObject = GameObject.Find("SoccerWazaScene");
				}
				this._soccerWazaScene = wazaGameObject.GetComponent<SoccerWazaScene>();
				this._soccerWazaScene.Setup(this._mainCamera, costumeId);
			}
			else if (this._soccerWazaScene)
			{
				this._soccerWazaScene.Init();
			}
			this._fadeImage.gameObject.SetActive(false);
			this._mangaButton.gameObject.SetActive(false);
			// The manga scene is turned off for one frame and back on before it gets the main
			// camera.
			this._soccerScene.gameObject.SetActive(false);
			this._soccerScene.setActiveView(false);
			yield return null;
			this._soccerScene.gameObject.SetActive(true);
			this._soccerScene.settingMainCamera(this._mainCamera);
			this._soccerScene.setActiveView(true);
			this._view.gameObject.SetActive(false);
			this._screenTouchObj.SetActive(false);
			yield return new WaitForSeconds(0.8f);
			// On the way up the step starts at 180 and grows 1.71 times. From 0: 180, 487.8, then
			// 1014.1 is clamped to 1000, so it takes three frames.
			addY = 180f;
			while (pos.y < 1000f)
			{
				pos.y += addY;
				addY *= 1.71f;
				if (pos.y > 1000f)
				{
					pos.y = 1000f;
				}
				tr.localPosition = pos;
				yield return null;
			}
			// The callbacks report the end of the manga and hide or show the exit button during
			// it.
			this._soccerScene.startSoccerManga(this._soccerWazaScene, new Action(this.SoccerMangaAnimEnd), delegate
			{
				this._exitButton.gameObject.SetActive(false);
			}, delegate
			{
				this._exitButton.gameObject.SetActive(true);
			});
			// In the tutorial the exit button appears only through the manga callback, not right
			// away.
			if (!this.IsTutorial())
			{
				this._exitButton.gameObject.SetActive(true);
			}
			yield break;
		}

		private void onEndLoadCutSprite(ThreadTask task)
		{
			// Runs when the background file read ends; the loaded sprite arrives in the task's
			// commonParam.
			this._soccerCutImage.sprite = (task.commonParam as Sprite);
		}

		public void BattleEnd()
		{
			base.StartCoroutine(this.FadeOut());
		}

		public void onButtonExit()
		{
			if (!Singleton<GlobalSoccerEnd>.Instance.IsEndAPI)
			{
				global::Allavo.Core.AllavoSceneManager.Instance.LoadScene("Title", false);
			}
			if (this.IsTutorial())
			{
				this.ResultTutorialSoccer();
			}
			else
			{
				global::Allavo.Core.AllavoSceneManager.Instance.LoadScene("SoccerResult", false);
			}
		}

		public void OnButtonRestart()
		{
			this._exitButton.gameObject.SetActive(false);
			this._restartButton.gameObject.SetActive(false);
			base.StartCoroutine(this.cutSoccer());
		}

		/// <summary>
		/// Same path as a restart, but it leaves the exit and restart buttons as they are.
		/// </summary>
		public void OnButtonManga()
		{
			base.StartCoroutine(this.cutSoccer());
		}

		/// <summary>
		/// In the tutorial the manga end moves the tutorial on by setting MangaEnd. Outside it, the
		/// restart button is offered instead.
		/// </summary>
		private void SoccerMangaAnimEnd()
		{
			if (this.IsTutorial())
			{
				this.ChangeTutorialState(SoccerLoad2Scene.TutorialSoccerLoad2State.MangaEnd);
			}
			else
			{
				this._restartButton.gameObject.SetActive(true);
			}
		}

		public override void OnSceneEnd()
		{
			base.OnSceneEnd();
			// The fade is requested before the stop, on the BGM chosen in Start.
			Singleton<Amazing.Audio.AudioManager>.Instance.SetFadeOutBGM(this._bgmType, 1000);
			Singleton<Amazing.Audio.AudioManager>.Instance.StopBGM(this._bgmType);
		}

		private IEnumerator LoadAssetLevelAsync(string assetBundleName, string assetName, bool isAdditive)
		{
			// A null request or a failed load shows an error alert and passes a new copy of this
			// coroutine as the retry callback.
			MangaAssetBundleLoadOperation request = MangaAssetBundleManager.LoadLevelAsync(assetBundleName, assetName, isAdditive);
			if (request == null)
			{
				IEnumerator retryCallBack = this.LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);
				yield return base.StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000016, null));
				yield break;
			}
			yield return base.StartCoroutine(request);
			if (request.IsError())
			{
				IEnumerator retryCallBack = this.LoadAssetLevelAsync(assetBundleName, assetName, isAdditive);
				yield return base.StartCoroutine(request.ShowErrorAlert(retryCallBack));
				yield break;
			}
			yield break;
		}

		private void ShowDataLoad()
		{
			if (!this._dataLoadingViewController)
			{
				this._dataLoadingViewController = DataLoadingViewController.Show();
			}
			// The loading view is set not to catch raycasts.
			this._dataLoadingViewController.SetActiveRaycastTarget(false);
		}

		private void HideDataLoad()
		{
			if (this._dataLoadingViewController)
			{
				this._dataLoadingViewController.Hide();
				this._dataLoadingViewController = null;
			}
		}

		/// <summary>
		/// Does nothing without tutorial data or when progress is not 24. The _tutorialInitialized
		/// guard keeps the chara view and coroutine from being created twice.
		/// </summary>
		public void InitializetTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial == null)
			{
				return;
			}
			if (userTutorial.Progress != 24)
			{
				return;
			}
			this._progress = userTutorial.Progress;
			if (!this._tutorialInitialized)
			{
				this._tutorialCharaView = TutorialCharaView.Show(string.Empty);
				this._tutorialCharaView.SetTouchCallback(new Action(this.EndWaitTouch));
				this.ChangeSettingCamera();
				base.StartCoroutine(this.UpdateTutorialCoroutine());
				this._tutorialInitialized = true;
			}
		}

		public void ChangeSettingCamera()
		{
			if (this._tutorialCharaView)
			{
				this._tutorialCharaView.ChangeCanvasSetting(this._mainCamera);
			}
		}

		public void ChangeTutorialState(SoccerLoad2Scene.TutorialSoccerLoad2State state)
		{
			if (this._tutorialInitialized)
			{
				this._state = state;
			}
		}

		public bool IsTutorial()
		{
			return this._tutorialInitialized;
		}

		public IEnumerator UpdateTutorialCoroutine()
		{
			if (this._progress == 24)
			{
				this._state = SoccerLoad2Scene.TutorialSoccerLoad2State.SoccerLoad;
				yield return base.StartCoroutine(this.WaitMangaEnd());
				// Six messages follow, message indices 1 to 6 for progress 24. Each waits for one
				// touch before the next, and after the last the progress is reported.
				string message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessageCenterPos(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessage(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessage(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessage(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessage(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				message = this.GetNextMessage(this._progress);
				this._tutorialCharaView.UpdateMessage(message, true);
				yield return base.StartCoroutine(this.WaitTouchCoroutine());
				this.ResultTutorialSoccer();
			}
			yield break;
		}

		/// <summary>
		/// Sends _progress to the tutorial update API. The response replaces the user's tutorial
		/// data, and the next scene is the one the master progress record lists for the new
		/// progress.
		/// </summary>
		public void ResultTutorialSoccer()
		{
			if (!this.IsTutorial())
			{
				return;
			}
			TutorialUpdateAPIRequest request = new TutorialUpdateAPIRequest();
			request.progress = this._progress;
			TutorialUpdateAPI api = new TutorialUpdateAPI();
			api.Request(request, delegate(TutorialUpdateAPIResponse response)
			{
				GlobalData instance = GlobalData.Instance;
				instance.UpdateUserTutorial(response.tutorial);
				AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_soccer", 1);
				MasterTutorialProgressRecord masterTutorialProgressRecord = Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(instance.UserTutorial.Progress);
				global::Allavo.Core.AllavoSceneManager.Instance.LoadScene(masterTutorialProgressRecord.scene_name, false);
			});
		}

		private IEnumerator WaitMangaEnd()
		{
			// The chara view is disabled during the manga, so EndWaitTouch ignores touches until
			// Enable below.
			this._tutorialCharaView.Disable();
			this._state = SoccerLoad2Scene.TutorialSoccerLoad2State.SoccerLoad;
			while (this._state != SoccerLoad2Scene.TutorialSoccerLoad2State.MangaEnd)
			{
				yield return null;
			}
			this._state = SoccerLoad2Scene.TutorialSoccerLoad2State.MangaEnd;
			this._tutorialCharaView.Enable();
			this._tutorialCharaView.HideSupportIcon();
			yield break;
		}

		private IEnumerator WaitTouchCoroutine()
		{
			while (!this._isTouch)
			{
				yield return null;
			}
			// The flag is cleared so that the next WaitTouchCoroutine needs a new touch.
			this._isTouch = false;
			yield break;
		}

		private void EndWaitTouch()
		{
			if (this._tutorialCharaView.IsEnable)
			{
				this._isTouch = true;
			}
		}

		private string GetNextMessage(int progress)
		{
			// Post-increment: the call with index 1 returns message 1 and leaves the index at 2.
			string result = Singleton<MasterDataManager>.Instance.MasterTutorialMessage.FindMessage(progress, this._tutorialProgressMessageIndex++);
			return result;
		}
	}
}
