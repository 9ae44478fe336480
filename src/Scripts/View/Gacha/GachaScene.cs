/*
 * Runs the gacha screen. Start loads the gacha list from the server, registers the four
 * sub-screens (Top, Contents, Promote, Result) and picks which gacha to show first. A purchase
 * goes from OnButtonGacha or OnButtonGachaPayDaily through a confirm popup into
 * CoroutineGachaExecuteAPI. Its callback copies the won contents into shared lists and refreshes
 * global data, and only then do the promote animation and the result screen read them. Retry
 * gachas instead roll locally in CoroutineRetry until the player decides, and only that decision
 * sends the kept index to the server. While tutorial progress is 61, Update starts a scripted
 * tutorial coroutine that polls these same screens and fields, then reports progress and changes
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.Domain.Gacha;
using Allavo.Domain.Gadget;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Infrastructure.WebAPI.Gacha;
using Allavo.View.Tutorial;
using Allavo.View.Gadget;
using Allavo.View.Common;
using Allavo.View.Gacha;
using Allavo.View.AllavoMap;

namespace Allavo.Scene
{
	public class GachaScene : Allavo.Scene.SceneBase
	{
		/// <summary>
		/// Keys into _objScene. InitScene maps each value to one child under "Canvas", and
		/// ChangeScene, OpenScene and CloseScene act only on keys already registered there.
		/// </summary>
		public enum Scene
		{
			Top = 0,
			Contents = 1,
			Promote = 2,
			Result = 3
		}

		/// <summary>
		/// Caps the retry index log. After each add, CoroutineRetry drops the oldest entry once the
		/// count reaches the smaller of the content count and this value plus one. That leaves at
		/// most three entries, and fewer for a retry gacha with few contents.
		/// </summary>
		private const int RETRY_LOG_MAX_NUM = 3;

		[SerializeField]
		private Transform _globalMenuParent;
		private GlobalMenuView _globalMenuView;

		[SerializeField]
		private Camera _mainCamera;

		[SerializeField]
		private Canvas _canvas;

		[SerializeField]
		private Button _backButton;

		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private BgBaseId _bgId = BgBaseId.Corridor;

		[SerializeField]
		private GachaListView _gachaListView;

		[SerializeField]
		private GachaContentsView _gachaContentsView;

		[SerializeField]
		private GachaSelectListView _gachaSelectListView;

		[SerializeField]
		private GachaResultView _gachaResultView;

		[SerializeField]
		private FooterInfoBar _footerInfoBar;

		[SerializeField]
		private UserSStarView _userSStarView;

		[SerializeField]
		private GachaPopUpWindowView _popUpWindowGacha;

		[SerializeField]
		private PopUpWindow _popUpWindowReset;

		[SerializeField]
		private PopUpWindow _costumeTips;

		[SerializeField]
		private ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindow;

		/// <summary>
		/// Set only at the very end of Start, so Update runs no tutorial logic while loading is
		/// still in progress.
		/// </summary>
		private bool _initialized;

		private GachaList _gachas;

		/// <summary>
		/// Both lists are filled by CallbackGachaExecuteAPI or CoroutineRetry and handed to
		/// _gachaResultView. They are cleared before every refill, so they only ever hold the
		/// latest draw.
		/// </summary>
		private List<Allavo.Infrastructure.WebAPI.Gacha.GachaContentResponse> _gachaContentResponses = new List<Allavo.Infrastructure.WebAPI.Gacha.GachaContentResponse>();

		private List<Allavo.Infrastructure.WebAPI.Gacha.GachaContentResponse> _omakeGachaContentResponses = new List<Allavo.Infrastructure.WebAPI.Gacha.GachaContentResponse>();

		private PlayAnimationSound _playAnimationSound;

		private PlayAnimationSound _playAnimation10Sound;

		/// <summary>
		/// True only while a promote animation is playing. OpenSceneResultCoroutine stops waiting
		/// for loaded contents as soon as this turns false.
		/// </summary>
		private bool _playAnimation;

		/// <summary>
		/// Counts local retry rolls since the last decide. WaitRetryGacha treats a rise as "retried
		/// again" and a drop to zero (done in OnClickResultDecide) as "decided".
		/// </summary>
		private int _retryCount;

		/// <summary>
		/// Indices of earlier retry draws, passed to lotRetryGacha on every roll and trimmed in
		/// CoroutineRetry.
		/// </summary>
		private List<int> _retryIndexLogs = new List<int>();

		/// <summary>
		/// The last retry draw's gacha, roll count and index, kept so OnClickResultRetry and
		/// OnClickResultDecide can act on it. Both ids stay -1 until the first retry.
		/// </summary>
		private int _retryGachaId = -1;

		private int _retryRollCount = -1;

		private int[] _retryGetIndices;

		/// <summary>
		/// Caches the sub-screen GameObjects found by path, so each lookup happens only once.
		/// </summary>
		private Dictionary<Scene, GameObject> _objScene = new Dictionary<Scene, GameObject>();

		[SerializeField]
		private Animator _promoteAnimator;

		[SerializeField]
		private Animator _promote10Animator;

		/// <summary>
		/// Guards OpenSceneResult, which both the Promote close button and the end of the animation
		/// call, so the result coroutine starts once per draw. CoroutineShowResult and
		/// OnClickResultRetry clear it.
		/// </summary>
		private bool _promoteSkip;

		[SerializeField]
		private GameObject _allavoMapAutoOpenPopUpWindowPrefab;

		private AllavoMapAutoOpenPopUpWindow _allavoMapAutoOpenPopUpWindow;

		/// <summary>
		/// Recomputed by SetAllavoMapNotice after every executed gacha and read by
		/// CoroutineShowResult to decide whether the map popup is shown.
		/// </summary>
		private bool _isAllavoMapAutoOpen;

		public WebView WebView
		{
			get
			{
				// Creates the web view under the canvas on first access and reuses it afterwards.
				if (_webView == null)
				{
					_webView = global::Amazing.UIUtil.Instantiate<WebView>(_webViewPrefab, _canvas.transform, false);
					_webView.Initialize();
				}
				return _webView;
			}
		}

		[SerializeField]
		private GameObject _webViewPrefab;

		private WebView _webView;

		/// <summary>
		/// Set once the tutorial coroutine has been started, so UpdateTutorial does not start it
		/// again on later frames.
		/// </summary>
		private bool _tutorialInitialized;

		private TutorialCharaView _tutorialCharaView;

		private bool _isTouch;

		private bool _isDecide;

		/// <summary>
		/// Next tutorial message index for step 61. It starts at 1 and every GetNextMessage call
		/// advances it, so the number and order of those calls decide which text appears.
		/// </summary>
		private int _tutorialProgressMessageIndex = 1;

		private IEnumerator Start()
		{
			// The loading overlay stays up through every step below and is hidden only after the
			// background, views and BGM are ready.
			SingletonMonoBehaviour<Loading>.Instance.Show();
			if (_globalMenuView == null)
			{
				var prefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = global::Amazing.UIUtil.Instantiate<GlobalMenuView>(prefab, _globalMenuParent, false);
				_globalMenuView.Initialize();
			}

			// The base scene initialisation must finish before the footer and the views below are
			// set up.
			yield return base.Initialize();

			_footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

			var changeBGM = false;
			// The gacha BGM load is only started here and not awaited, so it overlaps the API call
			// and asset load. The end of Start waits for it before switching tracks.
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM((int)BGM.BGM_GACHA))
			{
				changeBGM = true;
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM((int)BGM.BGM_GACHA, false));
			}

			// All four sub-screens are registered and activated first, because ChangeScene further
			// down only toggles keys that already exist in _objScene.
			InitScene(Scene.Top);
			InitScene(Scene.Contents);
			InitScene(Scene.Promote);
			InitScene(Scene.Result);

			// Must finish before _gachaListView.Initialize, since _gachas is only assigned inside
			// this request's callback.
			yield return CoroutineRequestGachaLoadAPI();

			// Picks the gacha the list opens on. It is 999 while tutorial progress is not 99.
			// Otherwise it is a scene argument, which is deleted as it is read so it applies once.
			// Failing that it is 3 when the daily-gacha flag is set, and -1 in all other cases.
			var initGachaId = -1;
			if (GlobalData.Instance.UserTutorial.Progress != 99)
			{
				initGachaId = 999;
			}
			else if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.IsSceneArg(SceneArg.Gacha_InitGhacaId))
			{
				initGachaId = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete<int>(SceneArg.Gacha_InitGhacaId, -1);
			}
			else if (GlobalData.Instance.GlobalMenu.IsDailyGacha)
			{
				initGachaId = 3;
			}

			_gachaListView.Initialize(this, initGachaId);
			yield return LoadAsset();

			_popUpWindowGacha.Init();
			_popUpWindowReset.Initialize();
			_resultGetObjectPopUpWindow.Init();

			_costumeTips.Initialize();
			_costumeTips.SetButtonOne(true);
			_costumeTips.SetCloseOnClickCallback(() => {
				_costumeTips.UpdatePopUp(false);
			});

			_gachaContentsView.Initialize(this);
			_gachaResultView.Initialize(this);
			_userSStarView.Refresh();

			// The promote animators' sounds start switched off and are only switched on for the
			// length of a draw animation.
			_playAnimationSound = _promoteAnimator.gameObject.GetComponent<PlayAnimationSound>();
			if (_playAnimationSound != null)
			{
				_playAnimationSound.SetPlaySoundOff();
			}

			_playAnimation10Sound = _promote10Animator.gameObject.GetComponent<PlayAnimationSound>();
			if (_playAnimation10Sound != null)
			{
				_playAnimation10Sound.SetPlaySoundOff();
			}

			// Leaves only Top active after every sub-screen was switched on for initialisation.
			ChangeScene(Scene.Top);

			if (changeBGM)
			{
				// Polls every frame until the BGM asset started above has loaded, then replaces
				// whatever BGM was playing.
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
				{
					yield return null;
				}

				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM((int)BGM.BGM_GACHA);
			}
			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
			_initialized = true;
		}

		public override void OnSceneEnd()
		{
			base.OnSceneEnd();
			// Tears down the ObjectSprite singleton when the scene ends, so its instance does not
			// carry over into the next scene.
			Singleton<ObjectSprite>.Instance.DestroyInstance();
		}

		private void Update()
		{
			if (!_initialized)
			{
				return;
			}
			UpdateTutorial();
		}

		private IEnumerator CoroutineRequestGachaLoadAPI()
		{
			var requestParam = new GachaLoadAPIRequest();
			var api = new GachaLoadAPI();
			// Builds the list from master data first, then applies the user's gacha state and the
			// paid-daily state on top of it.
			api.Request(requestParam, (response) => {
				_gachas = new GachaList(response.masterGachaResponses);
				_gachas.UpdateGachas(response.gachaResponses);
				_gachas.UpdateGachaPayDailies(response.gachaPayDailyResponses);
			});

			// Polls completion once per frame. The callback above is the only place _gachas is
			// assigned.
			while (!api.IsCompleted)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Both entry points share one coroutine and differ only in the isPayDaily flag, which
		/// picks the endpoint.
		/// </summary>
		public void RequestGachaExecuteAPI(int gachaId, int rollCount, int selectIndex = -1)
		{
			StartCoroutine(CoroutineGachaExecuteAPI(gachaId, rollCount, selectIndex, false));
		}

		public void RequestGachaExecutePayAPI(int gachaId, int rollCount, int selectIndex = -1)
		{
			StartCoroutine(CoroutineGachaExecuteAPI(gachaId, rollCount, selectIndex, true));
		}

		/// <summary>
		/// Executes a gacha on the server and then shows its result. Select gachas close their
		/// selection list first. Retry gachas skip the promote animation, because CoroutineRetry
		/// already played one for the same pick. Every other gacha closes the confirm popup.
		/// </summary>
		private IEnumerator CoroutineGachaExecuteAPI(int gachaId, int rollCount, int selectIndex, bool isPayDaily = false)
		{
			var skipResult = false;
			var exeGacha = GetGacha(gachaId);

			// 今回実行したガチャが特別なガチャであれば事前に画面を一部非表示
			if (exeGacha.IsSelectGacha())
			{
				CloseSelect();
			}
			else if (exeGacha.IsRetryGacha())
			{
				skipResult = true;
			}
			else
			{
				_popUpWindowGacha.Close();
			}
			SingletonMonoBehaviour<Loading>.Instance.Show();

			if (!isPayDaily)
			{
				var requestParam = new GachaExecuteAPIRequest();
				requestParam.gachaId = gachaId;
				requestParam.rollCount = rollCount;
				requestParam.selectIndex = selectIndex;
				var api = new GachaExecuteAPI();
				api.Request(requestParam, CallbackGachaExecuteAPI);

				// CallbackGachaExecuteAPI runs during this wait, so the shared content lists are
				// already filled when the result view reads them below.
				while (!api.IsCompleted)
				{
					yield return null;
				}
			}
			else
			{
				var requestParam = new GachaExecutePayAPIRequest();
				requestParam.gachaId = gachaId;
				requestParam.rollCount = rollCount;
				requestParam.selectIndex = selectIndex;
				var api = new GachaExecutePayAPI();
				api.Request(requestParam, CallbackGachaExecuteAPI);

				while (!api.IsCompleted)
				{
					yield return null;
				}
			}

			// The result view receives the lists the callback just refilled; this must stay after
			// the wait loop.
			_gachaResultView.SetEndObject();
			_gachaResultView.SetGachaContents(_gachaContentResponses, _omakeGachaContentResponses);
			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);

			// ガチャ結果計測
			AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "gacha_" + gachaId.ToString(), 1);

			// For a retry gacha the result screen is still open from the retry roll, so the code
			// goes straight to the follow-up popups and closing.
			if (skipResult)
			{
				StartCoroutine(CoroutineShowResult());
			}
			else
			{
				OpenScene(Scene.Promote);
				_playAnimation = true;
				// The single animator plays only when exactly one item is rolled, and the ten-roll
				// animator plays for any other count.
				_promoteAnimator.gameObject.SetActive(rollCount == 1);
				_promote10Animator.gameObject.SetActive(rollCount != 1);
				if (rollCount == 1)
				{
					_playAnimationSound.SetPlaySoundOn();
					yield return new WaitForAnimation(_promoteAnimator, 0);
					_playAnimationSound.SetPlaySoundOff();
				}
				else
				{
					_playAnimation10Sound.SetPlaySoundOn();
					yield return new WaitForAnimation(_promote10Animator, 0);
					_playAnimation10Sound.SetPlaySoundOff();
				}
				_playAnimation = false;
				// Also reachable through the Promote close button. The _promoteSkip guard makes
				// the later of the two calls do nothing.
				OpenSceneResult();
			}
		}

		/// <summary>
		/// Replaces the shared result lists with the server response and pushes every updated user
		/// collection into GlobalData. Contents of object types 3, 7 and 8 are also queued into the
		/// result popup; these are the same types CoroutineShowResult counts when it builds its
		/// message.
		/// </summary>
		private void CallbackGachaExecuteAPI(GachaExecuteAPIResponse response)
		{
			_gachaContentResponses.Clear();
			_omakeGachaContentResponses.Clear();
			// Clears the popup before queuing, so a draw with none of these types leaves it empty
			// and CoroutineShowResult shows nothing.
			_resultGetObjectPopUpWindow.ClearnUp();
			foreach (var contents in response.gachaContentResponses)
			{
				_gachaContentResponses.Add(contents);
				if (contents.objectType == 3 ||
					contents.objectType == 7 ||
					contents.objectType == 8)
				{
					_resultGetObjectPopUpWindow.Add(contents.objectType, contents.objectId, contents.objectNum);
				}
			}
			foreach (var omakeContents in response.omakeGachaContentResponses)
			{
				_omakeGachaContentResponses.Add(omakeContents);
				if (omakeContents.objectType == 3 ||
					omakeContents.objectType == 7 ||
					omakeContents.objectType == 8)
				{
					_resultGetObjectPopUpWindow.Add(omakeContents.objectType, omakeContents.objectId, omakeContents.objectNum);
				}
			}

			var targetGacha = GetGacha(response.gachaResponse.gachaId);
			// A reset count that differs from the local copy means the server reset the box. The
			// local box is reset before UpdateGacha applies the new state.
			if (targetGacha.ResetCount != response.gachaResponse.resetCount)
			{
				_gachas.ResetBoxGacha(response.gachaResponse.gachaId);
			}

			// 実行したガチャを更新
			_gachas.UpdateGacha(response.gachaResponse);
			_gachas.UpdateGachaPayDaily(response.gachaPayDailyResponse);

			// アイテム情報更新
			GlobalData.Instance.ItemList.UpdateItems(response.itemResponses);

			//衣装情報更新
			GlobalData.Instance.CostumeList.UpdateCostumes(response.costumeResponses);

			//スキル情報更新
			GlobalData.Instance.SkillList.UpdateSkills(response.skillResponses);

			//Sスター情報更新
			if (response.sstarResponseFlag != SStarResponseFlag.NotUpdate)
			{
				GlobalData.Instance.UpdateSStar(response.sstarResponse);
			}

			//MP情報更新
			if (response.mp != -1)
			{
				GlobalData.Instance.User.SetMP(response.mp);
			}

			//部屋アイテム情報更新
			GlobalData.Instance.RoomItemList.UpdateRoomItems(response.roomItemResponses);

			// きずなマップキャラ情報更新
			GlobalData.Instance.AllavoMapCharaList.UpdateAllavoMapCharas(response.allavoMapCharas);
			
			// きずなマップ衣装情報更新
			GlobalData.Instance.AllavoMapCostumeList.UpdateAllavoMapCostumes(response.allavoMapCostumes);

			// プロローグ情報
			GlobalData.Instance.ScenarioList.UpdateScenarios(response.scenarios);

			// ボイスIDリスト
			GlobalData.Instance.VoiceList.UpdateVoiceIds(response.voiceIds);
			
			// Fetched again after all the updates, so the list view and the daily check use the
			// entry as it stands now.
			targetGacha = GetGacha(response.gachaResponse.gachaId);
			_gachaListView.UpdateGacha(targetGacha);
			_userSStarView.Refresh();

			// デイリーガチャのチェック
			if (targetGacha.DailyLimitCount > 0 &&
				targetGacha.IsConsumeTypeFree() &&
				targetGacha.IsDailyLimitOver(1))
			{
				GlobalData.Instance.GlobalMenu.UpdateDailyGachaTime(targetGacha.DailyUpdatedAt);
			}

			// きずなマップ
			SetAllavoMapNotice(response.allavoMapCharas, response.allavoMapCostumes);
		}

		/// <summary>
		/// Closes the reset popup and shows the loading overlay. The callback hides the overlay
		/// whether or not the response carried a gacha.
		/// </summary>
		private void RequestGachaResetAPI(int gachaId)
		{
			SingletonMonoBehaviour<Loading>.Instance.Show();

			_popUpWindowReset.UpdatePopUp(false);

			var requestParam = new GachaResetAPIRequest();
			requestParam.gachaId = gachaId;
			var api = new GachaResetAPI();
			api.Request(requestParam, CallbackGachaResetAPI);
		}

		private void CallbackGachaResetAPI(GachaResetAPIResponse response)
		{
			// ガチャを更新
			if (response.gachaResponse != null)
			{
				// Resets the local box contents and then redraws only that gacha's entry in the
				// list.
				_gachas.ResetBoxGacha(response.gachaResponse.gachaId);

				var gacha = GetGacha(response.gachaResponse.gachaId);
				_gachaListView.UpdateGacha(gacha);
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
		}

		public IEnumerator LoadAsset()
		{
			// 各アセットを取得
			var bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
			// Runs the callback once the background sprite loads; the enclosing coroutine waits
			// for that load.
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, (asset) => {
				_bgImage.sprite = asset;
			});
		}

		public void OnClickButtonBack()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_CANCEL);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Clubroom");
		}

		/// <summary>
		/// Builds the confirm popup for a normal purchase. The text shows how the balance would
		/// change, and warnings are appended when the roll is not allowed. Only when both checks
		/// pass does the popup get a callback that continues into the select, retry or direct
		/// execute flow.
		/// </summary>
		public void OnButtonGacha(Gacha gacha, int rollCount)
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);

			var sstarData = GlobalData.Instance.SStar;
			var balance = 0;
			// The cost scales with the roll count; for example, 5 per roll over 10 rolls is 50.
			var consumeNum = gacha.ConsumeNum * rollCount;
			var popupMessage = gacha.Name;
			var notEnoughMessage = string.Empty;
			// For any consume type other than Sスター, balance stays 0, so the check below only
			// passes when the total cost is 0.
			if (gacha.IsConsumeTypeSStar())
			{
				var consumeTypeName = "Sスター";
				balance = sstarData.GetBalance();
				popupMessage += "\n";
				if (balance < consumeNum)
				{
					// Short of stars, the popup shows the negative result in red instead of a
					// free/paid split.
					popupMessage += string.Format("\n{0}：{1} → <color=#FF7559FF>{2}</color>", consumeTypeName, balance, balance - consumeNum);
				}
				else
				{
					var paySStar = sstarData.PaySStar;
					var changePaySStar = paySStar;
					var freeSStar = sstarData.FreeSStar;
					// Free stars are spent first. With 30 free, 100 paid and a cost of 50, free
					// goes from 30 to 0 and the missing 20 come from paid, which goes from 100 to
					// 80; both lines are shown.
					var remainFreeSStar = Mathf.Max(0, freeSStar - consumeNum);
					if (freeSStar < consumeNum)
					{
						// 所持数が足り無い分を有償Sスターから差し引く
						changePaySStar -= Mathf.Abs(consumeNum - freeSStar);
					}

					// A line is added only for a pool that actually drops, so a purchase covered
					// entirely by free stars shows no paid line.
					if (freeSStar > remainFreeSStar)
					{
						popupMessage += string.Format("\n無償Sスター：{0} → <color=#FF7559FF>{1}</color>", freeSStar, remainFreeSStar);
					}
					if (paySStar > changePaySStar)
					{
						popupMessage += string.Format("\n有償Sスター：{0} → <color=#FF7559FF>{1}</color>", paySStar, changePaySStar);
					}
				}
				notEnoughMessage = string.Format("\n<color=yellow>{0}が足りません</color>", consumeTypeName);
			}

			var isOkGacha = true;
			var isSettingOverGacha = true;
			// Checks are tried in order, and at most one warning is appended. Lacking balance
			// blocks the roll, as does going over the daily limit. A box gacha with fewer items
			// left than rolls only gets a note that it will be reset first, and can still be
			// rolled.
			if (balance < consumeNum)
			{
				isOkGacha = false;
				popupMessage += notEnoughMessage;
			}
			else if (gacha.DailyLimitCount > 0 && gacha.IsDailyLimitOver(rollCount))
			{
				isSettingOverGacha = false;
				popupMessage += string.Format("\n<color=#FF7559FF>デイリー回数オーバーのため実行できません</color>");
			}
			else if (gacha.IsBoxGacha() &&
					gacha.BoxGachaContentResponses.Count > 0 &&
					gacha.GetTotalNum() < rollCount)
			{
				popupMessage += string.Format("\n<color=green>(リセットしてから実行します)</color>");
			}

			if (isOkGacha && isSettingOverGacha)
			{
				UnityEngine.Events.UnityAction callback = null;
				// Select and retry gachas close the popup and move into their own screen or roll
				// loop. Only other gachas call the server directly from here.
				if (gacha.IsSelectGacha())
				{
					callback = () => {
						_popUpWindowGacha.UpdatePopUp(false);
						OpenSelect(gacha.GachaId);
					};
				}
				else if (gacha.IsRetryGacha())
				{
					callback = () => {
						_popUpWindowGacha.UpdatePopUp(false);
						StartCoroutine(CoroutineRetry(gacha.GachaId));
					};
				}
				else
				{
					callback = () => {
						RequestGachaExecuteAPI(gacha.GachaId, rollCount);
					};
				}

				_popUpWindowGacha.OpenExecute(gacha, popupMessage, rollCount, callback);
			}
			else
			{
				_popUpWindowGacha.OpenNotExecute(gacha, popupMessage, isOkGacha);
			}
		}

		/// <summary>
		/// Purchase flow for the paid-daily variant. It charges only paid stars at the fixed single
		/// or multi price, and it also checks the per-day paid limit for the current day key.
		/// </summary>
		public void OnButtonGachaPayDaily(Gacha gacha, int rollCount)
		{
			string nowDaily = TimeUtil.GetDaily(TimeUtil.GetNowDateTime());

			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);

			// コスト計算
			var sstarData = GlobalData.Instance.SStar;
			var balance = 0;
			var consumeNum = gacha.ConsumeNum * rollCount;
			var popupMessage = gacha.Name;
			var notEnoughMessage = string.Empty;
			// Overwrites the per-roll cost computed above with the paid-daily price for one roll
			// or for a multi roll.
			if (rollCount == 1)
			{
				consumeNum = gacha.PayDailySingleConsumeNum;
			}
			else
			{
				consumeNum = gacha.PayDailyMultiConsumeNum;
			}

			if (gacha.IsConsumeTypeSStar())
			{
				var consumeTypeName = "有償Sスター";
				// Only the paid pool counts here; free stars are ignored for this purchase.
				balance = sstarData.PaySStar;
				popupMessage += string.Format("\n\n{0}：{1} → <color=#FF7559FF>{2}</color>", consumeTypeName, balance, balance - consumeNum);
				notEnoughMessage = string.Format("\n<color=yellow>{0}が足りません</color>", consumeTypeName);
			}

			var isOkGacha = true;
			var isSettingOverGacha = true;
			if (balance < consumeNum)
			{
				isOkGacha = false;
				popupMessage += notEnoughMessage;
			}
			else if (gacha.DailyLimitCount > 0 && gacha.IsDailyLimitOver(rollCount))
			{
				isSettingOverGacha = false;
				popupMessage += string.Format("\n<color=#FF7559FF>デイリー回数オーバーのため実行できません</color>");
			}
			else
			{
				// The per-day paid limit is checked only when a single or multi limit is set.
				// Passing it is required before the box-reset note is added.
				if (gacha.PayDailySingleLimit > 0 || gacha.PayDailyMultiLimit > 0)
				{ 
					if (gacha.IsPayDailyLimitOver(nowDaily, rollCount))
					{
						isSettingOverGacha = false;
						popupMessage += string.Format("\n<color=#FF7559FF>本日はもう実行できません</color>");
					}
				}
				if (isSettingOverGacha &&
					gacha.IsBoxGacha() &&
					gacha.BoxGachaContentResponses.Count > 0 &&
					gacha.GetTotalNum() < rollCount)
				{
					popupMessage += string.Format("\n<color=green>(リセットしてから実行します)</color>");
				}
			}

			if (isOkGacha && isSettingOverGacha)
			{
				UnityEngine.Events.UnityAction callback = null;
				if (gacha.IsSelectGacha())
				{
					callback = () => {
						_popUpWindowGacha.UpdatePopUp(false);
						OpenSelect(gacha.GachaId);
					};
				}
				else if (gacha.IsRetryGacha())
				{
					callback = () => {
						_popUpWindowGacha.UpdatePopUp(false);
						StartCoroutine(CoroutineRetry(gacha.GachaId));
					};
				}
				else
				{
					callback = () => {
						RequestGachaExecutePayAPI(gacha.GachaId, rollCount);
					};
				}

				_popUpWindowGacha.OpenExecute(gacha, popupMessage, rollCount, callback);
			}
			else
			{
				_popUpWindowGacha.OpenNotExecute(gacha, popupMessage, isOkGacha);
			}
		}

		/// <summary>
		/// Builds the reset popup. A resettable gacha gets a confirm and a cancel button that call
		/// RequestGachaResetAPI. Any other gacha gets a one-button notice.
		/// </summary>
		public void OnButtonReset(Gacha gacha)
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);

			if (gacha.isReset())
			{
				_popUpWindowReset.SetButtonOne(false);
				_popUpWindowReset.SetWindowText(gacha.Name + "の中身を\nリセットします", 20);
				_popUpWindowReset.SetTrueButtonText("リセット！", 20);
				_popUpWindowReset.SetTrueOnClickCallback(() => {
					RequestGachaResetAPI(gacha.GachaId);
				});
				_popUpWindowReset.SetFalseButtonText("やめる", 20);
				_popUpWindowReset.SetFalseOnClickCallback(() => {
					_popUpWindowReset.UpdatePopUp(false);
				});
			}
			else
			{
				_popUpWindowReset.SetButtonOne(true);
				_popUpWindowReset.SetWindowText("リセットできません", 20);
				_popUpWindowReset.SetCloseButtonText("閉じる", 20);
				_popUpWindowReset.SetCloseOnClickCallback(() => {
					_popUpWindowReset.UpdatePopUp(false);
				});
			}

			_popUpWindowReset.UpdatePopUp(true);
		}

		public void OnButtonContents(Gacha gacha)
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);
			OpenScene(Scene.Contents);
			_gachaContentsView.ShowGachaContents(gacha.GachaId);
		}

		public GachaList GetGachas()
		{
			return _gachas;
		}

		public Gacha GetGacha(int gachaId)
		{
			return _gachas.GetGachaByGachaId(gachaId);
		}

		/// <summary>
		/// Looks up each sub-screen by path the first time and caches it, then activates it.
		/// Calling it again for the same value only reactivates the object.
		/// </summary>
		private void InitScene(Scene scene)
		{
			switch (scene)
			{
				case Scene.Top:
					if (!_objScene.ContainsKey(scene))
					{
						_objScene[scene] = ObjectUtility.GetFindGameObjFormPath(gameObject, "Canvas/Top");
					}
					_objScene[scene].SetActive(true);
					break;
				case Scene.Contents:
					if (!_objScene.ContainsKey(scene))
					{
						_objScene[scene] = ObjectUtility.GetFindGameObjFormPath(gameObject, "Canvas/Contents");
					}
					_objScene[scene].SetActive(true);
					break;
				case Scene.Promote:
					if (!_objScene.ContainsKey(scene))
					{
						_objScene[scene] = ObjectUtility.GetFindGameObjFormPath(gameObject, "Canvas/Promote");
						// Wired inside the first-time branch, so the close listener is added only
						// once even if InitScene runs again.
						var closeButton = ObjectUtility.GetFindGameObjFormPath(_objScene[scene], "ButtonClose").GetComponent<UnityEngine.UI.Button>();
						closeButton.onClick.AddListener(() =>
						{
							OpenSceneResult();
						});
					}
					_objScene[scene].SetActive(true);
					break;
				case Scene.Result:
					if (!_objScene.ContainsKey(scene))
					{
						_objScene[scene] = ObjectUtility.GetFindGameObjFormPath(gameObject, "Canvas/Result");
					}
					_objScene[scene].SetActive(true);
					break;
			}
		}

		/// <summary>
		/// Activates the requested sub-screen and deactivates every other registered one.
		/// </summary>
		public void ChangeScene(Scene scene)
		{
			foreach (var key in _objScene.Keys)
			{
				if (key == scene)
				{
					OpenScene(key);
				}
				else
				{
					CloseScene(key);
				}
			}
		}

		public void OpenScene(Scene scene)
		{
			if (_objScene.ContainsKey(scene))
			{
				_objScene[scene].SetActive(true);
			}
		}

		public void CloseScene(Scene scene)
		{
			if (_objScene.ContainsKey(scene))
			{
				_objScene[scene].SetActive(false);
			}
		}

		/// <summary>
		/// The first call per draw starts the coroutine. Later calls do nothing until
		/// CoroutineShowResult or OnClickResultRetry clear _promoteSkip.
		/// </summary>
		private void OpenSceneResult()
		{
			if (!_promoteSkip)
			{
				_promoteSkip = true;
				StartCoroutine(OpenSceneResultCoroutine());
			}
		}

		private IEnumerator OpenSceneResultCoroutine()
		{
			// Waits until the result contents are loaded, but stops waiting once the animation has
			// ended. So the close button pressed mid-animation waits for loading, while the
			// animation's own end proceeds at once.
			while (!_gachaResultView.IsLoadedNowGachaContents())
			{
				if (!_playAnimation)
				{
					break;
				}
				yield return 0;
			}

			CloseScene(Scene.Promote);
			Singleton<AudioManager>.Instance.StopAllSE();
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_GACHA_RESULT);
			_gachaResultView.ParticleObj.SetActive(true);

			OpenScene(Scene.Result);
		}

		/// <summary>
		/// Finishes a result. If any contents were queued in the popup, it shows a heading built
		/// from the types present and waits until the popup is closed. It then shows the map popup
		/// when one was prepared, and finally clears the promote guard and closes the Result
		/// sub-screen.
		/// </summary>
		private IEnumerator CoroutineShowResult()
		{
			if (_resultGetObjectPopUpWindow.IsAddedObject)
			{
				_gachaResultView.ParticleObj.SetActive(false);
				var addMsg = string.Empty;
				// Labels are joined with "と" in a fixed order; for example, types 3 and 8 present
				// give "衣装と部屋アイテムの獲得結果".
				if (_resultGetObjectPopUpWindow.GetNum(3) > 0)
				{
					addMsg += (addMsg == string.Empty ? string.Empty : "と") + "衣装";
				}
				if (_resultGetObjectPopUpWindow.GetNum(7) > 0)
				{
					addMsg += (addMsg == string.Empty ? string.Empty : "と") + "スキル";
				}
				if (_resultGetObjectPopUpWindow.GetNum(8) > 0)
				{
					addMsg += (addMsg == string.Empty ? string.Empty : "と") + "部屋アイテム";
				}
				addMsg += "の獲得結果";

				_resultGetObjectPopUpWindow.SetData(this, addMsg);
				_resultGetObjectPopUpWindow.UpdatePopUp(true);

				while (_resultGetObjectPopUpWindow.gameObject.activeSelf)
				{
					yield return 0;
				}
			}

			// きずなマップ開放ポップアップ
			if (_isAllavoMapAutoOpen)
			{
				// Waits frame by frame until the map popup reports it is no longer shown.
				_allavoMapAutoOpenPopUpWindow.Show();
				while (_allavoMapAutoOpenPopUpWindow.IsShow)
				{
					yield return null;
				}
			}

			_promoteSkip = false;
			CloseScene(Scene.Result);
		}

		public void UpdateInfoBarMessage(int gachaId)
		{
			var gacha = _gachas.GetGachaByGachaId(gachaId);
			_footerInfoBar.SetInfoText(gacha.Description);
		}

		// スペシャルガチャ表示
		public void OpenSelect(int gahcaId)
		{
			// The list view is initialised again on every open and then filled for the chosen
			// gacha.
			_gachaSelectListView.Initialize(this);
			_gachaSelectListView.SetGachaData(gahcaId);
			_gachaSelectListView.gameObject.SetActive(true);
		}

		// スペシャルガチャを閉じる
		public void CloseSelect()
		{
			_gachaSelectListView.gameObject.SetActive(false);
		}

		// リトライガチャ抽選
		private IEnumerator CoroutineRetry(int gachaId, int rollCount = 1)
		{
			var gacha = GetGacha(gachaId);
			var lotContentIndex = gacha.lotRetryGacha(_retryIndexLogs);
			_retryIndexLogs.Add(lotContentIndex);
			// The index log is trimmed after each add. With 5 contents the threshold is min(5, 4)
			// = 4, so the log keeps 3. With 2 contents the threshold is 2, so it keeps 1.
			if (_retryIndexLogs.Count >= Mathf.Min(gacha.MasterGachaRetryGachaContentResponses.Length, RETRY_LOG_MAX_NUM + 1))
			{
				_retryIndexLogs.RemoveAt(0);
			}
			var lotResponse = gacha.getRetryGacha(lotContentIndex);

			// リトライをカウント・ガチャの実行用に情報保存
			_retryCount++;
			_retryGachaId = gachaId;
			_retryRollCount = rollCount;
			_retryGetIndices = new int[] { lotContentIndex };

			// 抽選結果画面で表示するアイテム情報を取得
			_gachaContentResponses.Clear();
			_gachaContentResponses.Add(lotResponse);
			_omakeGachaContentResponses.Clear();

			//ガチャではいらない物だが入れとかないと計算でエラーはくので入れとく
			_resultGetObjectPopUpWindow.ClearnUp();
			_resultGetObjectPopUpWindow.Add(lotResponse.objectType, lotResponse.objectId, lotResponse.objectNum);
			
			// Fills the result view with the local pick before the Promote sub-screen opens, so
			// OpenSceneResultCoroutine can wait for it to load.
			_gachaResultView.SetRetryObject();
			_gachaResultView.SetGachaContents(_gachaContentResponses, _omakeGachaContentResponses);
			OpenScene(Scene.Promote);
			_playAnimation = true;
			_promoteAnimator.gameObject.SetActive(rollCount == 1);
			_promote10Animator.gameObject.SetActive(rollCount != 1);
			if (rollCount == 1)
			{
				_playAnimationSound.SetPlaySoundOn();
				yield return new WaitForAnimation(_promoteAnimator, 0);
				_playAnimationSound.SetPlaySoundOff();
			}
			else
			{
				_playAnimation10Sound.SetPlaySoundOn();
				yield return new WaitForAnimation(_promote10Animator, 0);
				_playAnimation10Sound.SetPlaySoundOff();
			}
			_playAnimation = false;
			OpenSceneResult();
		}

		public void OnClickResultRetry()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);

			// 次の抽選を行う
			var gacha = GetGacha(_retryGachaId);
			// Clears the guard and closes the result before rolling again, so the next animation
			// can reopen the result.
			_promoteSkip = false;
			CloseScene(Scene.Result);
			StartCoroutine(CoroutineRetry(gacha.GachaId));
		}

		public void OnClickResultDecide()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);

			// リトライ用の初期化
			_retryCount = 0;
			_retryIndexLogs.Clear();

			// リトライで引当たったガチャを購入処理へ
			RequestGachaExecuteAPI(_retryGachaId, _retryRollCount, _retryGetIndices[0]);
		}

		public void OnClickResultEnd()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.SE_SYS_DECIDE);
			StartCoroutine(CoroutineShowResult());
		}

		public void OpenWebView(string path)
		{
			// Sets the jump URL on the lazily created view before opening it.
			var webView = WebView;
			webView.SetJumpUrl(path);
			WebView.OpenWebView();
		}

		// きずなマップキャラ開放情報ポップアップ
		private void SetAllavoMapNotice(Allavo.Infrastructure.WebAPI.AllavoMap.AllavoMapCharaResponse[] charaResponses, Allavo.Infrastructure.WebAPI.AllavoMap.AllavoMapCostumeResponse[] costumeResponses)
		{
			// Cleared on every call, so the map popup only follows the draw whose response carried
			// map characters or costumes.
			_isAllavoMapAutoOpen = false;
			if (charaResponses.Length > 0 || costumeResponses.Length > 0)
			{
				_isAllavoMapAutoOpen = true;
				if (_allavoMapAutoOpenPopUpWindow == null)
				{
					// The popup is created once under the canvas. Later draws clear and refill the
					// same instance.
					_allavoMapAutoOpenPopUpWindow = global::Amazing.UIUtil.Instantiate<AllavoMapAutoOpenPopUpWindow>(_allavoMapAutoOpenPopUpWindowPrefab, _canvas.transform, false);
					_allavoMapAutoOpenPopUpWindow.Init();
				}
				else
				{
					_allavoMapAutoOpenPopUpWindow.CleanUp();
				}
				_allavoMapAutoOpenPopUpWindow.CreateAllavoMapChara(charaResponses);
				_allavoMapAutoOpenPopUpWindow.CreateAllavoMapCostume(costumeResponses);
			}
		}

		/// <summary>
		/// Called every frame from Update after initialisation. It does nothing unless tutorial
		/// progress is 61, and it starts the tutorial coroutine only once.
		/// </summary>
		public void UpdateTutorial()
		{
			var userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial.Progress != 61)
			{
				return;
			}
			if (!_tutorialInitialized)
			{
				_tutorialCharaView = TutorialCharaView.Show(string.Empty);
				_tutorialCharaView.ChangeCanvasSetting(_mainCamera);
				// Touches reach EndWaitTouch, which sets the flag WaitTouchCoroutine polls.
				_tutorialCharaView.SetTouchCallback(EndWaitTouch);
				StartCoroutine(UpdateTutorialCoroutine());
				_tutorialInitialized = true;
			}
		}

		/// <summary>
		/// Scripts the tutorial. The back button's parent and the list's shortcut buttons are
		/// disabled, then it waits on the player's actions by polling popups, sub-screens and the
		/// retry counter. At the end it reports progress 61 to the server and loads the scene that
		/// master data gives for the returned progress.
		/// </summary>
		public IEnumerator UpdateTutorialCoroutine()
		{
			_backButton.transform.parent.gameObject.SetActive(false);
			_gachaListView.SetShortCutGachaButtonEnable(false);
			string message = string.Empty;
			// The guided draw only runs when gacha 999 is in the loaded list; otherwise the
			// message index is simply advanced.
			if (GetGacha(999) != null)
			{
				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				_isTouch = false;
				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitSelectGacha());

				_popUpWindowGacha.SetFalseButtonActive(false);

				// Repeats while the player keeps retrying. The pair of explanation messages is
				// shown only while _retryCount is below 2, and the loop ends once WaitRetryGacha
				// reports a decide.
				while (true)
				{
					yield return StartCoroutine(WaitExecuteGacha());
					if (_retryCount < 2)
					{
						message = GetNextMessage();
						_tutorialCharaView.Enable();
						_tutorialCharaView.UpdateMessageLowerPos(message, true);
						yield return StartCoroutine(WaitTouchCoroutine());

						message = GetNextMessage();
						_tutorialCharaView.UpdateMessageLowerPos(message, true);
						yield return StartCoroutine(WaitTouchCoroutine());
					}
					yield return StartCoroutine(WaitRetryGacha());
					if (_isDecide)
					{
						break;
					}
				}
				// The shortcut buttons are enabled again once the player has decided.
				_gachaListView.SetShortCutGachaButtonEnable(true);

				yield return StartCoroutine(WaitResultClose());

				//衣装着替えポップアップ
				_costumeTips.UpdatePopUp(true);
				while (_costumeTips.gameObject.activeSelf)
				{
					yield return null;
				}

				message = GetNextMessage();
				_tutorialCharaView.Enable();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage();
				_tutorialCharaView.UpdateMessageLowerPos(message, true);
				yield return StartCoroutine(WaitTouchCoroutine());
			}
			else
			{
				// Advances the message index by six without showing anything. That matches the
				// messages the branch above shows when its loop displays its pair once, so both
				// paths reach the same final message.
				for(int i = 0; i < 6; i++)
				{
					GetNextMessage();
				}
			}
			message = GetNextMessage();
			_tutorialCharaView.UpdateMessageLowerPos(message, true);
			yield return StartCoroutine(WaitTouchCoroutine());
			var requestParam = new TutorialUpdateAPIRequest();
			requestParam.progress = 61;
			var api = new TutorialUpdateAPI();
			api.Request(requestParam, res => {
				var user = GlobalData.Instance;
				user.UpdateUserTutorial(res.tutorial);

				// パーティートラック
				Advertise.PartytrackSendEvent(Advertise.PartyTrackEventType.TUTORIAL);

				// チュートリアル終了を計測
				AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_end", 1);

				// Uses the progress value returned by the server, not 61, to choose the next
				// scene.
				var masterData = Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(user.UserTutorial.Progress);
				SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(masterData.scene_name);
			});
		}

		/// <summary>
		/// Hides the character, waits until it reports disabled, then points the support icon until
		/// the gacha confirm popup opens.
		/// </summary>
		private IEnumerator WaitSelectGacha()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			var pos = new Vector3(150f, 20f, 0f);
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -50f));
			_tutorialCharaView.ShowSupportIcon(pos, 1f);

			while (true)
			{
				if (_popUpWindowGacha.gameObject.activeSelf)
				{
					break;
				}
				yield return null;
			}
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Waits until the confirm popup has closed and the Result sub-screen is active. The
		/// support icon is hidden on every frame the popup is closed, including the frames before
		/// the result appears.
		/// </summary>
		private IEnumerator WaitExecuteGacha()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			var pos = new Vector3(90f, -50f, 0f);
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -90f));
			_tutorialCharaView.ShowSupportIcon(pos, 1f);

			while (true)
			{
				if (!_popUpWindowGacha.gameObject.activeSelf)
				{
					_tutorialCharaView.HideSupportIcon();
					if (_objScene[Scene.Result].activeSelf)
					{
						break;
					}
				}
				yield return null;
			}

		}
		
		// そのまま始めるか選んだ場合はすぐここから抜ける。
		// リトライで何かしら引いた場合は別のサブルーチンを通ってガチャの演出に入る。
		private IEnumerator WaitRetryGacha()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}
			// Snapshot of the counter. A later rise means the player retried, and a drop to zero
			// means they decided.
			var backRetryCount = _retryCount;
			while (true)
			{
				if (backRetryCount < _retryCount)
				{
					_isDecide = false;
					break;
				}
				if (_retryCount == 0)
				{
					_isDecide = true;
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Waits for the character to be disabled, then for the Result sub-screen to close;
		/// CoroutineShowResult closes it.
		/// </summary>
		private IEnumerator WaitResultClose()
		{
			_tutorialCharaView.Disable();
			while (_tutorialCharaView.IsEnable)
			{
				yield return null;
			}

			while (true)
			{
				if (!_objScene[Scene.Result].activeSelf)
				{
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Consumes one touch. The flag is cleared so the next wait needs a fresh touch, and one
		/// extra frame passes before returning.
		/// </summary>
		private IEnumerator WaitTouchCoroutine()
		{
			while (!_isTouch)
			{
				yield return null;
			}
			_isTouch = false;
			yield return null;
		}

		/// <summary>
		/// Touches count only while the character view is enabled, so taps during the disabled
		/// phases are ignored.
		/// </summary>
		private void EndWaitTouch()
		{
			if (_tutorialCharaView.IsEnable)
			{
				_isTouch = true;
			}
		}

		/// <summary>
		/// Returns the message for step 61 at the current index and advances the index by one per
		/// call, whether or not the text is shown.
		/// </summary>
		private string GetNextMessage()
		{
			var list = Singleton<MasterDataManager>.Instance.MasterTutorialMessage.FindMessage(61, _tutorialProgressMessageIndex++);
			return list;
		}
	}
}
