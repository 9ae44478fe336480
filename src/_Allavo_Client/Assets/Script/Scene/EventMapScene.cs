/*
 * Runs one event's map scene. Start reads the event id from a scene argument and falls back to
 * Title if it is missing or unknown. It may hand off to the Adv scene for an unread opening
 * scenario; otherwise it loads the background, calls the load API to fill the two characters' ids,
 * costumes and button titles, and picks the first screen from further scene arguments.
 * ChangeEventMapState drives a three-state screen switch (Top, SelectEventMap, EventSoccer) that
 * toggles views, and Update adds pinch zoom only on a character's map. Values that must survive a
 * trip to Adv or Exchange go out as scene arguments and are read back, and deleted, by Start on
 * return.
 */
using UnityEngine;
using System.Collections;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.View.Common;
using Allavo.View.AllavoMap;
using Allavo.View.EventMap;
using Allavo.View.Exchange;
using Allavo.Domain.Story;
using Allavo.Domain.Event;
using Allavo.Infrastructure.WebAPI.EventMap;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Domain.Scenario;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using UnityEngine.UI;
using Allavo.View.Gadget;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Domain.Emblem;
using AssetBundles;

namespace Allavo.Scene
{
	/// <summary>
	/// イベントマップシーン
	/// </summary>
	public class EventMapScene : SceneBase
	{
		/// <summary>
		/// Parent for the rule web view, the login-bonus result popup and the emblem notice popup
		/// base.
		/// </summary>
		[SerializeField] private Canvas _canvas;
		[SerializeField] private Image _bgImage;

		/// <summary>
		/// Shown only in SelectEventMap, where it gets the selected character's id and matching
		/// costume.
		/// </summary>
		[SerializeField] private AllavoMapBgCharaView _AllavoMapBgCharaLeft;

		[SerializeField] private EventMapTopView _eventMapTopView;
		[SerializeField] private EventMapView _eventMapView;
		[SerializeField] private EventMapSoccerView _eventMapSoccerView;
		[SerializeField] private EventMapPointView _eventMapPointView;
		[SerializeField] private FooterInfoBar _footerInfoBar;
		[SerializeField] private PopUpWindow _popUpWindow;
		[SerializeField] private GameObject _webViewPrefab;

		[SerializeField] private ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindowPrefab;
		/// <summary>
		/// Created inside the load API callback, only when a login bonus of a type other than NONE
		/// arrives; a non-null value after that API finishes is what makes the bonus popup open.
		/// </summary>
		private ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindow = null;

		[SerializeField] private Transform _globalMenuParent;
		private GlobalMenuView _globalMenuView = null;

		// SoccerButtonかSoccerEndButtonのどちらかを表示するように
		// 試合終了時は、SoccerEndButtonを表示。SoccerButtonは非表示に
		[SerializeField] private GameObject _eventMapSoccerButton;
		[SerializeField] private GameObject _eventMapSoccerEndButton;
		[SerializeField] private ExchangePointView _exchangePointView;
		private EmblemNotice _emblemNotice = null;

		/// <summary>
		/// Built on the first rule-button press and reused, so its URL keeps the _eventId of that
		/// first press.
		/// </summary>
		private WebView _webView;

		/// <summary>
		/// Assigned only in ChangeEventMapState; the back button and Update branch on it.
		/// </summary>
		private EventMapState _eventMapState = EventMapState.Top;
		/// <summary>
		/// Set at the very end of Start, so Update ignores touches while views and data are still
		/// loading.
		/// </summary>
		private bool _initialized = false;

		/// <summary>
		/// True during the event's result period; it swaps the match buttons and stops a chapter
		/// argument from reopening the match screen.
		/// </summary>
		private bool _isResult = false;

		private enum EventMapState
		{
			Top,
			SelectEventMap,
			EventSoccer
		}

		/// <summary>
		/// Both character slots stay -1 until RequestEventMapLoadAPI's response fills them; Start
		/// reads their names right after that request completes.
		/// </summary>
		private int _charaId1 = -1;
		private int _charaId2 = -1;
		private string _buttonTitle1 = "";
		private string _buttonTitle2 = "";
		private int _costumeId1 = -1;
		private int _costumeId2 = -1;
		/// <summary>
		/// Chapter handed to the match view; stays 1 unless a ChapterId scene argument of 1 or more
		/// arrives.
		/// </summary>
		private int _selectChapterId = 1;

		/// <summary>
		/// Character whose map SelectEventMap builds; any value other than _charaId1 is paired with
		/// the second costume.
		/// </summary>
		private int _selectCharaId = -1;
		/// <summary>
		/// -1 means no event was passed, and Start then loads Title.
		/// </summary>
		private int _eventId = -1;

		//  拡大縮小
		private float _zoomDist = 1.0f;
		/// <summary>
		/// Finger distance from the previous pinch frame, used as the baseline for the next zoom
		/// step.
		/// </summary>
		private float _backDist;
		private const float ZoomMin = 0.2f;
		private const float ZoomMax = 1.0f;

		/// <summary>
		/// Filled from the load API's nowRewardObject when the response carries one.
		/// </summary>
		private RewardObject _nowEventLoginBonus = null;
		private RewardObject _nextEventLoginBonus = null;

		/// <summary>
		/// 初期化します
		/// </summary>
		private IEnumerator Start()
		{

			Allavo.View.Common.Loading.Instance.Show(0f);

			yield return Initialize();

			// The argument is deleted on read, so any scene coming back here must set it again.
			if (AllavoSceneManager.Instance.IsSceneArg(SceneArg.EventMap_EventId))
			{
				_eventId = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.EventMap_EventId);
			}

			if (_eventId == -1)
			{
				AllavoSceneManager.Instance.LoadScene("Title", false);
				yield break;
			}

			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(_eventId);

			if (masterEvent == null)
			{
				AllavoSceneManager.Instance.LoadScene("Title", false);
				yield break;
			}

			// In the result period the match button is replaced by the finished-match button;
			// outside it the reverse holds.
			if (masterEvent.isNowTimeResult())
			{
				_isResult = true;
				// サッカー試合ボタン非表示 / 終了済みボタン表示
				if (_eventMapSoccerButton.activeSelf)
				{
					_eventMapSoccerButton.SetActive(false);
				}
				if (!(_eventMapSoccerEndButton.activeSelf))
				{
					_eventMapSoccerEndButton.SetActive(true);
				}
			}
			else
			{
				// サッカー試合ボタン表示 - /終了済みボタン非表示
				if (!(_eventMapSoccerButton.activeSelf))
				{
					_eventMapSoccerButton.SetActive(true);
				}
				if (_eventMapSoccerEndButton.activeSelf)
				{
					_eventMapSoccerEndButton.SetActive(false);
				}
			}

			// イベントオープニングシナリオの冒頭を再生
			if (CheckEventOpeningScenario(_eventId))
				yield break;

			// The top BGM load starts only when that track isn't already playing, so a track
			// carried over from a previous screen continues without a restart.
			bool changeBGM = false;
			if (!AudioManager.Instance.IsPlayingBGM(BGM.ALLAVO_MAP_TOP))
			{
				changeBGM = true;
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(BGM.ALLAVO_MAP_TOP));
			}

			// GlobalMenu

			if (_globalMenuView == null)
			{
				// The global menu is instantiated from Resources once; the null check keeps a
				// single instance.
				GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = Amazing.UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, _globalMenuParent, false);
				_globalMenuView.Initialize();
			}

			_footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

			SetActiveAllavoMapGameObject(false);
			_popUpWindow.Initialize();
          
			_eventMapTopView.Initialize(this);
			_eventMapView.Initialize(this);

			// emblemNotice
			_emblemNotice = new EmblemNotice();
			_emblemNotice.CreatePopUpBase(_canvas.transform);

			// Background and top-view assets are loaded before the sprite manager is created and
			// before the load API is called.
			yield return StartCoroutine(LoadAssetAllavoMapTop());

			AllavoMapSpriteManager.CreateInstance();

			// This coroutine does not return until the API completes, which guarantees _charaId1
			// and _charaId2 hold server values when the names are looked up below.
			yield return StartCoroutine(RequestEventMapLoadAPI());
			_eventMapPointView.UpdateEMP(GlobalData.Instance.EventMapPoint.EMP);

			// With no exchange point data, the view shows 0.
			if (GlobalData.Instance.ExchangePoint == null)
			{
				_exchangePointView.UpdateExchangePoint(0);
			}
			else
			{
				_exchangePointView.UpdateExchangePoint(GlobalData.Instance.ExchangePoint.Point);
			}


			MasterCharaRecord masterChara1 = MasterDataManager.Instance.MasterChara.Find(_charaId1);
			MasterCharaRecord masterChara2 = MasterDataManager.Instance.MasterChara.Find(_charaId2);

			_eventMapTopView.SetButttonChara1Text(string.Format("{0}のイベントマップ", masterChara1.Name));
			_eventMapTopView.SetButttonChara2Text(string.Format("{0}のイベントマップ", masterChara2.Name));
			_eventMapTopView.SetButttonTitle1Text(_buttonTitle1);
			_eventMapTopView.SetButttonTitle2Text(_buttonTitle2);

			// A non-zero CharaId argument, which PlayScenario sets before going to Adv, opens that
			// character's map directly; 0 shows Top with character 1 preselected.
			int charaId = 0;
			if (AllavoSceneManager.Instance.IsSceneArg(SceneArg.EventMap_CharaId))
			{
				charaId = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.EventMap_CharaId);
			}
			InitializeEventMap( charaId );

			// Runs after InitializeEventMap, so a ChapterId argument (stored by the match view's
			// callback) switches to the match screen even when a CharaId argument was also
			// present.
			int chapterId = 0;
			if (AllavoSceneManager.Instance.IsSceneArg(SceneArg.EventMap_ChapterId))
			{
				chapterId = AllavoSceneManager.Instance.GetSceneArgAndDelete<int>(SceneArg.EventMap_ChapterId);
			}
			InitializeEventSoccer( chapterId );

			if (changeBGM)
			{
				// The BGM switch waits here for the asset load started earlier, then stops all BGM
				// before playing the top track.
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
				{
					yield return null;
				}
				AudioManager.Instance.StopAllBGM();
				AudioManager.Instance.PlayBGM(BGM.ALLAVO_MAP_TOP);
			}

			Allavo.View.Common.Loading.Instance.Hide(0.5f);
			// Multi-touch is needed for pinch zoom; OnSceneEnd turns it back off.
			Input.multiTouchEnabled = true;
			_initialized = true;
		}

		void Update()
		{
			if (!_initialized)
			{
				return;
			}

			if (IsEventMapDisp())
			{
				// Scrolling is disabled while two or more fingers are down so a pinch does not
				// also drag the map; only touches 0 and 1 are measured.
				if (Input.touchCount >= 2)	// ２本指以上で
				{
					// マップを拡大縮小
					_eventMapView.SetScrollEnable(false);

					Touch touch0 = Input.GetTouch(0);
					Touch touch1 = Input.GetTouch(1);
					// When the second finger lands, its distance to the first becomes the
					// baseline; frames where both fingers move then add the change divided by
					// 1000. Example: spreading from 400 to 600 px raises 0.5 to 0.7, and any
					// result above 1.0 or below 0.2 is clamped.
					if (touch1.phase == TouchPhase.Began)
					{
						_backDist = Vector2.Distance(touch0.position, touch1.position);
					}
					else if (touch0.phase == TouchPhase.Moved && touch1.phase == TouchPhase.Moved)
					{
						float currentDist = Vector2.Distance(touch0.position, touch1.position);
						_zoomDist += (currentDist - _backDist) / 1000;
						_backDist = currentDist;

						if (_zoomDist > ZoomMax)
						{
							_zoomDist = ZoomMax;
						}
						else if (_zoomDist < ZoomMin)
						{
							_zoomDist = ZoomMin;
						}

						// The same factor on all three axes keeps the map's proportions.
						Vector3 zoomScale = new Vector3(_zoomDist, _zoomDist, _zoomDist);
						_eventMapView.SetScrollViewContentLocalScale(zoomScale);
					}
				}
				else
				{
					// １本指以下はスクロールビューの移動のみ
					_eventMapView.SetScrollEnable(true);
				}
			}
		}

		// EventMap画面（特定のキャラクターように開いたイベントマップ）が表示されているか
		private bool IsEventMapDisp()
		{
			// Pinch zoom applies only on a character's map, not on the top or match screens.
			if (_eventMapState == EventMapState.SelectEventMap)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 参加中イベントのルールを表示するのボタンが押された時
		/// </summary>
		public void OnClickEventRuleButton()
		{
			AudioManager.Instance.PlaySE(SE.SE_001);

			if (_webView == null)
			{
				// The id is zero-padded to three digits, so event 7 gives "event/ev007/rule_top".
				string rulePath = string.Format("event/ev{0:D3}/rule_top", _eventId);

				_webView = Amazing.UIUtil.Instantiate<WebView>(_webViewPrefab, _canvas.transform, false);
				_webView.Initialize();

				_webView.SetJumpUrl(rulePath);
			}

			_webView.OpenWebView();

		}

		/// <summary>
		/// 戻るボタンが押された時
		/// </summary>
		public void OnClickBackButton()
		{
			AudioManager.Instance.PlaySE(SE.SE_002);

			// From Top the back button leaves for Clubroom; from either sub-screen it returns to
			// Top inside this scene.
			switch (_eventMapState)
			{
				case EventMapState.Top:
					{
						AllavoSceneManager.Instance.LoadScene("Clubroom", false);
					}
					break;
				case EventMapState.SelectEventMap:
				case EventMapState.EventSoccer:
					{
						ChangeEventMapState(EventMapState.Top);
					}
					break;
			}
		}

		/// <summary>
		/// イベント試合ボタンが押された時
		/// </summary>
		public void OnClickEventSoccerButton()
		{
			AudioManager.Instance.PlaySE(SE.SE_001);
			ChangeEventMapState(EventMapState.EventSoccer);
		}

		/// <summary>
		///  交換所ボタンが押された時
		/// </summary>
		public void OnClickExchangeSceneButton()
		{
			AudioManager.Instance.PlaySE(SE.SE_001);
			// The event id and the back-scene name let Exchange return to this scene for the same
			// event.
			AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.EventMap_EventId, _eventId);
			AllavoSceneManager.Instance.AddSceneArg<string>(SceneArg.Exchange_BackScene, "EventMap");
			AllavoSceneManager.Instance.LoadScene("Exchange", false);
		}

		private void InitializeEventMap(int charaId = 0)
		{
			// A non-zero id comes only from a scene argument and opens that map; otherwise Top is
			// shown with character 1 selected.
			if (charaId != 0)
			{
				// 通常EventMapシーン以外からの開く時有効
				_selectCharaId = charaId;
				ChangeEventMapState(EventMapState.SelectEventMap);
			}
			else
			{
				_selectCharaId = _charaId1;
				ChangeEventMapState(EventMapState.Top);
			}
		}

		// イベントサッカー開始画面
		private void InitializeEventSoccer(int chapterId = 0)
		{
			// Chapters below 1, including the default 0, leave the current state untouched; a
			// valid chapter is stored and the story user's display story id is set to -1.
			if (chapterId >= 1)
			{
				_selectChapterId = chapterId;
				GlobalData.Instance.StoryUser.SetDisplayStoryId(-1);

				// 試合結果を見る場合は画面は開かない
				if (!_isResult)
				{
					ChangeEventMapState(EventMapState.EventSoccer);
				}
			}
		}

		private IEnumerator LoadAssetAllavoMapTop()
		{
			string bgName = string.Empty;
			// Events from id 4 on use a different background name: id 12 gives
			// "ev012_event_bg_01", id 3 gives "ev003_bg".
			if (_eventId >= 4)
				bgName = string.Format("ev{0:D3}_event_bg_01", _eventId);
			else
				bgName = string.Format("ev{0:D3}_bg", _eventId);
			
			yield return LoadEventAssetAsync<Sprite>(bgName, sprite =>
			{
				_bgImage.sprite = sprite;
			});

			yield return _eventMapTopView.LoadAsset(_eventId);
		}

		// 非同期関数でイベントルームの素材を取得する
		private IEnumerator LoadEventAssetAsync<T>(string assetName, System.Action<T> callback) where T : UnityEngine.Object
		{

			// assetbundle名を作成する
			string assetBundleName = string.Format("{0}.unity3d", assetName);

			// BannerのAssetBundle読み込んでいるクラスを利用する
			var request = BannerAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));

			// A null request ends the coroutine without calling back, so the background keeps its
			// current sprite.
			if (request == null)
			{
				yield break;
			}

			yield return StartCoroutine(request);

			// エラー確認
			if (request.IsError())
			{
				// On error the alert gets a fresh coroutine of the same load as its retry; the
				// callback runs only after a successful load.
				var retryCallBack = LoadEventAssetAsync<T>(assetName, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			}
			else
			{
				callback(request.GetAsset<T>());
			}
		}

		/// <summary>
		/// 状態の切り替え
		/// </summary>
		private void ChangeEventMapState(EventMapState state)
		{
			// The state is stored before its handler runs, so Update and the back button already
			// see the new screen.
			_eventMapState = state;
			switch (state)
			{
				case EventMapState.Top:
					EventMapState_Top();
					break;
				case EventMapState.SelectEventMap:
					EventMapState_SelectEventMap();
					break;
				case EventMapState.EventSoccer:
					EventMapState_SelectSoccer();
					break;
			}
		}

		/// <summary>
		/// イベントマップ選択状態
		/// </summary>
		public void EventMapState_Top()
		{
			// Hides the character, map and match views, then refreshes the event name from master
			// data.
			_AllavoMapBgCharaLeft.gameObject.SetActive(false);
			_eventMapView.gameObject.SetActive(false);
			_eventMapSoccerView.gameObject.SetActive(false);

			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(_eventId);

			_eventMapTopView.SetEventNameText(masterEvent.EventName);

			_eventMapTopView.gameObject.SetActive(true);

			_footerInfoBar.SetInfoText("イベントマップを選択してください。");
		}

		/// <summary>
		/// キャラクター１のイベントマップ開放メニューへ
		/// </summary>
		public void OnSelectChara1()
		{
			_selectCharaId = _charaId1;
			ChangeEventMapState(EventMapState.SelectEventMap);
		}

		/// <summary>
		/// キャラクター２のイベントマップ開放メニューへ
		/// </summary>
		public void OnSelectChara2()
		{
			_selectCharaId = _charaId2;
			ChangeEventMapState(EventMapState.SelectEventMap);
		}

		/// <summary>
		/// EMP消費のイベントマップ開放メニュー
		/// </summary>
		private void EventMapState_SelectEventMap()
		{
			_eventMapTopView.gameObject.SetActive(false);
			_eventMapView.gameObject.SetActive(true);

			// The node layout is rebuilt for the selected character on every entry to this state.
			_eventMapView.CreateAllavoMapCharaNode( _selectCharaId );

			// A scroll position saved by PlayScenario is restored once and deleted, so later
			// entries keep the view's own position.
			if (AllavoSceneManager.Instance.IsSceneArg(SceneArg.EventMap_PrevContentLocalPosition))
			{
				Vector3 position = AllavoSceneManager.Instance.GetSceneArgAndDelete<Vector3>(SceneArg.EventMap_PrevContentLocalPosition);
				_eventMapView.SetScrollViewContentLocalPosition(position);
			}

			_AllavoMapBgCharaLeft.gameObject.SetActive(true);
			// The first character gets costume 1 and any other id gets costume 2; CostumeId splits
			// the stored number into the month and number passed on.
			CostumeId appearCostumeId = _selectCharaId == _charaId1 ? new CostumeId(_costumeId1) : new CostumeId(_costumeId2);
			_AllavoMapBgCharaLeft.SetCharaData(_selectCharaId, appearCostumeId.Month, appearCostumeId.No);
			StartCoroutine(_AllavoMapBgCharaLeft.LoadAsset());

			string message = "開放するマスを選択してください。条件を満たした状態でEMPを消費するとマスを開放できます。";
			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(_eventId);
			// The hint about earning EMP in matches is appended only outside the result period.
			if( masterEvent.isNowTimeResult()==false)
			{
				message += "EMPは試合で獲得できます。";
			}
			_footerInfoBar.SetInfoText(message);
		}

		/// <summary>
		/// イベントサッカー選択状態
		/// </summary>
		private void EventMapState_SelectSoccer()
		{
			_AllavoMapBgCharaLeft.gameObject.SetActive(false);
			_eventMapTopView.gameObject.SetActive(false);
			_eventMapView.gameObject.SetActive(false);

			// sceneArgValuesに値をセットして、Scene移動後に以下の処理を行う
			AllavoSceneManager sceneManager = AllavoSceneManager.Instance;

			_eventMapSoccerView.gameObject.SetActive(true);
			// The callback stores the event id, the chapter and "EventMap" as the return scene,
			// which lets Start reopen this match screen through its ChapterId handling.
			_eventMapSoccerView.Initialize(this, _eventId, _selectChapterId, () =>
			{
				sceneManager.AddSceneArg<int>(SceneArg.EventMap_EventId, _eventId);
				sceneManager.AddSceneArg<int>(SceneArg.EventMap_ChapterId, _selectChapterId);
				GlobalData.Instance.StoryUser.SetReturnSceneName("EventMap");
			});

			_footerInfoBar.SetInfoText("行う試合を選択してください。難易度が高いほどもらえるEMPが多くなります");
		}

		/// <summary>
		/// EMP情報を拾うAPIの要求
		/// </summary>
		public IEnumerator RequestEventMapLoadAPI()
		{
			EventMapLoadAPIRequest requestParam = new EventMapLoadAPIRequest();

			EventMapLoadAPI api = new EventMapLoadAPI();
			// The callback updates global EMP, map list, items, costumes and skills, and sets the
			// per-scene character, costume and title fields that Start reads afterwards.
			api.Request(requestParam, (response) =>
			{
				// ここにAPIからのレスポンスがかえってきた時の処理
				GlobalData.Instance.UpdateEventMapPoint(response.eventId, response.emp);
				GlobalData.Instance.UpdateEventMapList(response.eventMaps);

				_charaId1 = response.eventMapInfo.charaId1;
				_costumeId1 = response.eventMapInfo.costumeId1;
				_buttonTitle1 = response.eventMapInfo.buttonTitle1;
				_charaId2 = response.eventMapInfo.charaId2;
				_costumeId2 = response.eventMapInfo.costumeId2;
				_buttonTitle2 = response.eventMapInfo.buttonTitle2;

				if (response.nowRewardObject != null)
				{
					_nowEventLoginBonus = new RewardObject(response.nowRewardObject);

					if (_nowEventLoginBonus.objectType != RewardObjectType.NONE)
					{
						// The bonus popup is created and given its reward only once, on first
						// creation.
						if (_resultGetObjectPopUpWindow == null)
						{
							_resultGetObjectPopUpWindow = Amazing.UIUtil.Instantiate<ResultGetObjectPopUpWindowView>(_resultGetObjectPopUpWindowPrefab, _canvas.transform, false);
							_resultGetObjectPopUpWindow.transform.localScale = Vector3.one;
							_resultGetObjectPopUpWindow.transform.localPosition = Vector3.zero;
							_resultGetObjectPopUpWindow.Init();

							_resultGetObjectPopUpWindow.Add(_nowEventLoginBonus.objectType, _nowEventLoginBonus.objectId, _nowEventLoginBonus.objectNum);
						}
					}
				}
				if (response.nextRewardObject != null)
				{
					_nextEventLoginBonus = new RewardObject(response.nextRewardObject);
				}


				GlobalData.Instance.ItemList.UpdateItems(response.itemResponses);
				GlobalData.Instance.RecoveryItemList.UpdateItems(response.recoveryItemResponses);
				GlobalData.Instance.KeyItemList.UpdateItems(response.keyItemResponses);
				GlobalData.Instance.CostumeList.UpdateCostumes(response.costumeResponses);
				GlobalData.Instance.SkillList.UpdateSkills(response.skillResponses);


				// SStar data is applied only when the update flag is non-zero and the payload is
				// present.
				if (response.updateSStar != 0 && response.sstarResponse != null)
				{
					GlobalData.Instance.UpdateSStar(response.sstarResponse);
				}

				// A userMP of -1 leaves the stored MP unchanged.
				if (response.userMP != -1)
				{
					GlobalData.Instance.User.SetMP(response.userMP);
				}

			});

			// Polls once per frame, so the caller's yield resumes only after the response callback
			// has run.
			while (!api.IsCompleted)
			{
				yield return null;
			}

			// The popup is labelled and opened only after the API finishes, and only if the
			// callback created it.
			if (_resultGetObjectPopUpWindow != null)
			{
				_resultGetObjectPopUpWindow.SetData(this, "イベント参加ボーナスで獲得");
				_resultGetObjectPopUpWindow.UpdatePopUp(true);
			}
		}

		/// <summary>
		/// イベントマップ開放のAPIの要求
		/// </summary>
		public void RequestEventMapOpenAPI(int charaId, int depthIndex, int heightIndex)
		{
			EventMapOpenAPIRequest requestParam = new EventMapOpenAPIRequest();

			// The event id comes from the EMP state filled by the load API, not from _eventId.
			requestParam.eventId = GlobalData.Instance.EventMapPoint.EventId;
			requestParam.charaId = charaId;
			requestParam.depthIndex = depthIndex;
			requestParam.heightIndex = heightIndex;

			EventMapOpenAPI api = new EventMapOpenAPI();
			api.Request(requestParam, (response) =>
			{
				// ここにAPIからのレスポンスがかえってきた時の処理
				GlobalData data = GlobalData.Instance;

				// Global data is updated before the view refresh so the redrawn nodes and EMP
				// reflect the newly opened cell.
				data.UpdateEventMapPoint(response.eventId, response.emp);
				data.EventMapList.Apply(response.eventMap);
				data.ScenarioList.UpdateScenarios(response.scenarios);
				data.VoiceList.UpdateVoiceIds(response.voiceIds);
				data.AllavoMapCharaStatusList.UpdateAllavoMapCharaStatus(response.allavoMapCharaStatus);
				data.EmblemList.UpdateEmblems(response.emblems);
				data.EmblemList.UpdateNoticeEmblem(response.emblems);

				_eventMapPointView.UpdateEMP(response.emp);
				_eventMapView.RefreshNode();
				_eventMapView.CloseDetailView();

				// When the response carries scenarios, the popup offers to play the first one;
				// otherwise it shows a single OK button.
				if (response.scenarios.Length > 0)
				{
					_popUpWindow.SetButtonOne(false);
					_popUpWindow.SetWindowText("イベントマップを開放しました\n\nシナリオを再生しますか？", 20);
					_popUpWindow.SetTrueButtonText("はい", 20);
					_popUpWindow.SetFalseButtonText("いいえ", 20);

					_popUpWindow.SetTrueOnClickCallback(() =>
					{
						ScenarioResponse scenarioResponse = new ScenarioResponse();
						// The first scenario string is parsed, and a resulting id of 0 plays
						// nothing; the popup closes in either case.
						scenarioResponse.SetFromStrResponse(response.scenarios[0]);

						if (scenarioResponse.scenarioId != 0)
							PlayScenario(scenarioResponse.scenarioId);
						
						_popUpWindow.UpdatePopUp(false);
					});

					_popUpWindow.SetFalseOnClickCallback(() =>
					{
						_popUpWindow.UpdatePopUp(false);
					});
				}
				else
				{
					_popUpWindow.SetButtonOne(true);
					_popUpWindow.SetWindowText("イベントを開放しました", 20);
					_popUpWindow.SetCloseButtonText("OK", 20);

					_popUpWindow.SetCloseOnClickCallback(() =>
					{
						_popUpWindow.UpdatePopUp(false);
					});
				}

				// The popup opens after either branch has set its texts and callbacks.
				_popUpWindow.UpdatePopUp(true);

				// The emblem notice coroutine started next waits until this popup has closed.
				AudioManager.Instance.PlaySE(SE.SE_040);

				//マップ開放でもemblem獲得できるのでここにもNoticeEmblem表示処理追加しとく
				//※もっとお尻の方に書きたかったけど表示条件に絡んでるmaxマス数取りとかAPIレスポンスベースだから、ここで書いとく
				StartCoroutine(ShowEmblemNotice());
			});
		}


		//ダイアログクリック時は、emblemNotice表示可能まで待機
		public IEnumerator ShowEmblemNotice()
		{
			// Waits for the open-map popup to close so the emblem notice does not appear on top of
			// it.
			while (_popUpWindow.gameObject.activeSelf)
			{
				yield return null;
			}

			//エンブレム処理
			_emblemNotice.SetNoticeEmblem(EmblemConditionId.EVENT_MAP_ALL_OPEN);
			_emblemNotice.SetNoticeEmblemClubroom();
			// Show runs one frame after Prep.
			_emblemNotice.Prep();

			yield return null;

			_emblemNotice.Show();

			// The coroutine ends only once the notice is no longer showing.
			while (_emblemNotice.IsNotice)
			{
				yield return null;
			}
		}

		void SetActiveAllavoMapGameObject(bool value)
		{
			_eventMapView.gameObject.SetActive(value);
		}

		/// <summary>
		/// シーン終了時
		/// </summary>
		public override void OnSceneEnd()
		{
			// メモリ開放
			GameAssetManager.Instance.ClearLoadedAsset();

			// Pairs with Start enabling multi-touch, so other scenes do not inherit it.
			Input.multiTouchEnabled = false;
		}


		/// <summary>
		/// イベントオープバナー押下時の、イベントオープニングシナリオ典型のチェック
		/// </summary>
		private bool CheckEventOpeningScenario(int eventId)
		{
			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(eventId);
			// A scenario id of 0 or an already-read scenario returns false, and Start continues
			// normally.
			if (masterEvent.ScenarioId == 0)
				return false;

			if (GlobalData.Instance.ScenarioList.IsRead(masterEvent.ScenarioId))
				return false;

			// The Adv scene is set to play the opening and then return here with the same event
			// id; no CharaId is passed, so the return lands on Top.
			Adv adv = GlobalData.Instance.Adv;
			adv.Reset();
			adv.SetAdvId(masterEvent.ScenarioId);

			AllavoSceneManager.Instance.AddSceneArg<int>(SceneArg.EventMap_EventId, _eventId);

			adv.SetNextSceneName("EventMap");
			AllavoSceneManager.Instance.LoadScene("Adv", false);

			return true;
		}

		/// <summary>
		/// シナリオ再生
		/// </summary>
		public void PlayScenario(int scenarioId)
		{
			Adv adv = GlobalData.Instance.Adv;
			adv.Reset();
			adv.SetAdvId(scenarioId);

			adv.SetNextSceneName("EventMap");

			AllavoSceneManager sceneManager = AllavoSceneManager.Instance;
			// Event id, character and scroll position let Start and SelectEventMap reopen the same
			// character's map where the player left it after the scenario.
			sceneManager.AddSceneArg<int>(SceneArg.EventMap_EventId, _eventId);
			sceneManager.AddSceneArg<int>(SceneArg.EventMap_CharaId, _selectCharaId);
			sceneManager.AddSceneArg(SceneArg.EventMap_PrevContentLocalPosition, _eventMapView.GetScrollViewContentLocalPosition());

			AllavoSceneManager.Instance.LoadScene("Adv", false);
		}

		/// <summary>
		/// EMP不足警告ポップアップ表示
		/// </summary>
		public void ShowNotEnoughEMPPopUp()
		{
			MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(_eventId);
			// In the result period there are no matches to move to, so only a close button is
			// offered; otherwise the popup can switch to the match screen.
			if( masterEvent.isNowTimeResult() )
			{

				_popUpWindow.SetButtonOne(true);
				// The warning uses a rich-text color tag around the message.
				_popUpWindow.SetWindowText("<color=#" + "FF7559FF" + ">" + "EMPが不足しています。" + "</color>", 20);
				_popUpWindow.SetCloseButtonText("閉じる", 20);

				_popUpWindow.SetCloseOnClickCallback(() =>
				{
					_popUpWindow.UpdatePopUp(false);
				});
			}
			else
			{
				_popUpWindow.SetButtonOne(false);
				_popUpWindow.SetWindowText("<color=#" + "FF7559FF" + ">" + "EMPが不足しています。" + "</color>\n\n" + "イベント試合へ移動しますか？", 20);
				_popUpWindow.SetTrueButtonText("移動する", 20);

				_popUpWindow.SetTrueOnClickCallback(() =>
				{
					ChangeEventMapState(EventMapState.EventSoccer);
					_popUpWindow.UpdatePopUp(false);
				});

				_popUpWindow.SetFalseButtonText("閉じる", 20);

				_popUpWindow.SetFalseOnClickCallback(() =>
				{
					_popUpWindow.UpdatePopUp(false);
				});
			}
			// The popup opens after either branch has been configured.
			_popUpWindow.UpdatePopUp(true);
		}
	}
}
