/*
 * Runs the practice scene. Start builds the global menu, picks the characters to show from a list
 * kept in PlayerPrefs, and starts a chain of coroutines. That chain loads the SD animation bundle,
 * each character's texture, the backgrounds and the icons. WaitAllDataLoadEnd polls the shared
 * load counters, then creates the touch manager, hides the loading screen and shows the notices.
 * Each frame, Update and LateUpdate forward work to SdCharaController and send touches either to
 * item selection or to character dragging. The tutorial coroutines, chosen by the user's tutorial
 * progress (11–13 or 41–43), play scripted steps; they block input through _state and move on when
 * other views change that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Allavo.View;
using Allavo.View.Common;
using Allavo.View.Practice;
using Allavo.View.Practice.LittlePresent;
using Allavo.View.SdChara;
using Allavo.View.SdCharaRoom;
using Allavo.View.Tutorial;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Emblem;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Tutorial;
using UnityEngine.EventSystems;
using Allavo.Domain.Practice;
using Allavo.View.AllavoMap;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Scene
{
	public class PracticeScene : SceneBase
	{
		/// <summary>
		/// Used both as the asset name and inside the bundle file name, giving "sd-animation-" +
		/// this value + ".unity3d".
		/// </summary>
		private const string SD_CHARA_ASSETBUNDLE_NAME = "00001";
		public const int SD_MIN_DISPLAY_NUM = 1;
		/// <summary>
		/// Start never places more characters than this. With 20 owned characters, only the first
		/// 14 that pass the filters are shown.
		/// </summary>
		public const int SD_MAX_DISPLAY_NUM = 14;

		[SerializeField]
		private Camera _uiCamera;
		[SerializeField]
		private PracticeView _practiceView;
		[SerializeField]
		private PracticeBgView _practiceBgView;
		[SerializeField]
		private PracticeItemNumSelectPopupController _itemNumSelectPopupController;

		[SerializeField]
		private GameObject _view;//テクスチャをぶら下げるオブジェクト
		/// <summary>
		/// Index i of this list pairs with _charaIdArray[i] when textures are entered into the
		/// controller. Start and the member-change path append clones of _sdCharaViewBase when more
		/// characters are shown than the list holds.
		/// </summary>
		[SerializeField]
		private List<SdCharaView> _sdCharaViewList;//SD表示するキャラクター
		/// <summary>
		/// Holds the serialized pool size until the selection loop in Start has run. After that it
		/// holds the number of selected characters, which sizes SdCharaController.
		/// </summary>
		private int _viewListNum;
		[SerializeField]
		private UserCPView _userCPView;
		[SerializeField]
		private UserSStarView _userSStarView;
		[SerializeField]
		private FooterInfoBar _footerInfoBar;
		[SerializeField]
		private SdCharaPopUpView _sdCharaOnePersonPopUpView;
		[SerializeField]
		private SdCharaPopUpView _sdCharaTwoPersonPopUpView1;
		[SerializeField]
		private SdCharaPopUpView _sdCharaTwoPersonPopUpView2;
		[SerializeField]
		private GameObject _generalComentRewardBandInfoBarPrefab;
		[SerializeField]
		private Transform _generalComentRewardBandInfoBarParent;

		[SerializeField]
		private GameObject _practiceAreaObj;
		[SerializeField]
		private SdCharaView _sdCharaViewBase;
		[SerializeField]
		private Transform _globalMenuButtonParent;
		[SerializeField]
		private Transform _globalMenuParent;
		[SerializeField]
		private GameObject _allavoMapAutoOpenPopUpWindowPrefab;

		private GlobalMenuView _globalMenuView;
		private BandInfoBar _generalComentRewardBandInfoBar;
		/// <summary>
		/// Ids of the characters shown, in GetCharas order. Start fills it once, and
		/// LoadSdCharaTxtureAssetAsync loads one texture per entry.
		/// </summary>
		private int[] _charaIdArray;
		private SdCharaController _controller;
		private TouchManager _touchManager;
		private EmblemNotice _emblemNotice;
		private AllavoMapAutoOpenPopUpWindow _allavoMapAutoOpenPopUpWindow;
		/// <summary>
		/// Incremented each time a texture is entered into the controller. WaitAllDataLoadEnd only
		/// waits for it to reach 1.
		/// </summary>
		private int _loadCharaTextureCnt;
		/// <summary>
		/// Each background load raises _bgLoadNum before its coroutine starts. A callback therefore
		/// can never bring the two counters level while another load is still pending.
		/// </summary>
		private int _bgLoadNum;//背景画像のロード必要数
		private int _bgLoadEndNum;//背景画像のロード済数
		/// <summary>
		/// Compared against the full GetCharas count, not against _charaIdArray, because an icon is
		/// requested for every owned character.
		/// </summary>
		private int _charaIconLoadEndNum;//キャラクタアイコンのロード済数
		/// <summary>
		/// Becomes true only after the texture loop has handled every entry of _charaIdArray,
		/// including its 0.1 s pauses.
		/// </summary>
		private bool _isLoadEndAllSdTexture;

		/// <summary>
		/// ボタン周りのチュートリアル
		/// </summary>
		public enum TutorialPracticeState
		{
			None = 0,
			Block,
			TipsShow,
			OneInGroundArea,
			TwoInGroundArea,
			PracticeStartWait,
			PracticeSelectShootWait,
			PracticeSelectDefenseWait,
			PracticeResult,
			PracticeTop,
			LittlePresentButton,
			LittlePresentChara,
			LittlePresentChara2,
			LittlePresentNum,
			LittlePresentCharaList,
			LittlePresentTwoPersonChara,
			LittlePresentEnd,
		}

		#region Tutorial
		[SerializeField]
		private GameObject _tutoriaTipsPrefab;
		[SerializeField]
		private Transform _tutoriaTipsParent;
		[SerializeField]
		private RectTransform _tutorialTargetPracticeStartButton;
		[SerializeField]
		private RectTransform _tutorialTargetPracticeShootButton;
		[SerializeField]
		private RectTransform _tutorialTargetPracticeDefenseButton;
		[SerializeField]
		private RectTransform _tutorialTargetLittlePresentButton;
		[SerializeField]
		private RectTransform _tutorialTargetLittlePresentItem;
		[SerializeField]
		private RectTransform _tutorialTargetLittlePresentNumButton;
		[SerializeField]
		private RectTransform _tutorialTargetLittlePresentCharaListButton;
		[SerializeField]
		private RectTransform _tutorialTargetLittlePresentCharaIcon;

		/// <summary>
		/// A 1-based index passed to the master message lookup. GetNextMessage increments it on
		/// every call, and each new progress stage resets it to 1.
		/// </summary>
		private int _tutorialProgressMessageIndex = 1;
		/// <summary>
		/// _progress is the stage being played. _progressNext is written by the tutorial update API
		/// callback and polled until the server reports the expected next stage.
		/// </summary>
		private int _progress = 1;
		private int _progressNext = 1;
		private bool _tutorialInitialized;
		TutorialCharaView _tutorialCharaView;
		/// <summary>
		/// EndWaitTouch sets this when the tutorial character is tapped while enabled, and
		/// WaitTouchCoroutine consumes and clears it.
		/// </summary>
		private bool _isTouch;
		/// <summary>
		/// Written from outside through SetSelectItemFlg. WaitLiitlePresentChara reads it to decide
		/// whether the pointer icon sits on the item or on the character.
		/// </summary>
		private bool _isSelectItem;
		private TutorialPracticeState _state;
		public TutorialPracticeState TutorialState { get { return _state; } }
		#endregion

		public SdCharaController SdController
		{
			get { return _controller; }
		}

		public bool IsLoadEndAllSdTexture
		{
			get { return _isLoadEndAllSdTexture; }
		}

		public int SdMaxDisplayNum
		{
			get { return SD_MAX_DISPLAY_NUM; }
		}

		private void OnDestroy()
		{
			_charaIdArray = null;
			_loadCharaTextureCnt = 0;
			_controller = null;
		}

		/// <summary>
		/// Runs as a coroutine. After base initialization it selects the characters to show, starts
		/// the BGM loads and the notice setup, and then hands off to LoadAssetBundleScene one frame
		/// later.
		/// </summary>
		private IEnumerator Start()
		{
			Loading.Instance.Show(0.0f);

			if (_globalMenuView == null)
			{
				// The menu is created only while _globalMenuView is null, so the prefab is loaded
				// and instantiated at most once per scene object.
				GameObject globalMenuObj = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = UIUtil.Instantiate<GlobalMenuView>(globalMenuObj, _globalMenuParent, false);
				_globalMenuView.Initialize();

				// MenuButtonの親を変更(レイヤー、IsHit情報を維持してCanvas再下部に)
				_globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
			}

			// 初期化
			yield return Initialize();

			// Zeroed after Initialize so that WaitAllDataLoadEnd counts only textures entered by
			// this scene's own loading.
			_loadCharaTextureCnt = 0;

			// BGM
			CriAudioAssetManager criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
			// Both sheets load in parallel with the rest of startup. WaitAllDataLoadEnd polls the
			// audio manager's IsLoaded before it finishes.
			StartCoroutine(criAssetManager.LoadBGM((int)CriAudioAssetManager.CriSheetId.Practice, true));
			StartCoroutine(criAssetManager.LoadBGM((int)CriAudioAssetManager.CriSheetId.TrainingSuccess, false));

			// 表示キャラ数取得
			_viewListNum = _sdCharaViewList.Count;

			// 練習所のキャラをリセット
			bool isCreatecharaList = CreatePlayerPrefsPracticeCharaList();
			int charaListActiveNum = GetPlayerPrefsPracticeCharaListActiveNum();

			// 全キャラ取得
			List<Chara> charas = GlobalData.Instance.CharaList.GetCharas();
			int charaNum = charas.Count;
			if (charaNum > SD_MAX_DISPLAY_NUM)
			{
				charaNum = SD_MAX_DISPLAY_NUM;
			}

			// 練習所に表示するキャラをリストに追加
			List<int> charaIdList = new List<int>();
			int cnt = 0;
			// Walks every owned character in GetCharas order. cnt counts only the characters
			// actually added. With a pool of 10 views and 12 characters added, views 11 and 12 are
			// cloned from _sdCharaViewBase under its parent.
			for (int i = 0; i < charas.Count; ++i)
			{
				int charaId = charas[i].CharaId;
				// チュートリアル中は主人公と幼馴染以外は表示しない.
				if (IsTutorial() && 
					charaId != 1 && 
					charaId != 4)
				{
					continue;
				}

				// 練習所キャラリスト.
				if (IsPlayerPrefsPracticeCharaList(charaId))
				{// リストに追加
					charaIdList.Add(charaId);

					// Compared with the original pool size, so a clone is appended only once the
					// serialized views run out. List index cnt then lines up with charaIdList's
					// index.
					if (cnt >= _viewListNum)
					{
						SdCharaView sdCharaView = UnityEngine.Object.Instantiate(_sdCharaViewBase, _sdCharaViewBase.transform.parent);
						_sdCharaViewList.Add(sdCharaView);
					}
					// プレイヤプリファレンスを更新.
					UpdatePlayerPrefsPracticeCharaList(charaId, true);
					cnt++;

					// Stops once the cap is reached. Characters skipped by the tutorial or the
					// stored list do not count toward it.
					if (cnt >= charaNum)
					{
						break;
					}
				}
			}	

			_charaIdArray = charaIdList.ToArray();
			// From here on this is the number of shown characters; LoadAssetBundleScene passes it
			// to the SdCharaController constructor.
			_viewListNum = _charaIdArray.Length;

			InitEmblemNotice();
			InitAllavoMapNotice();
			_practiceView.Init();

			yield return null;

			StartCoroutine(LoadAssetBundleScene());
		}

		/// <summary>
		/// Loads the SD animation prefab, builds the controller, starts the texture loading, clones
		/// the prefab into three popup views, and then starts the background, icon and item-popup
		/// setup. If no asset arrives, the method ends early: _controller stays null, Update and
		/// LateUpdate do nothing, and WaitAllDataLoadEnd is never started.
		/// </summary>
		private IEnumerator LoadAssetBundleScene()
		{
			GameObject sdAsset = null;
			string assetBundleFileName = "sd-animation-" + SD_CHARA_ASSETBUNDLE_NAME + ".unity3d";
			// The bundle file name doubles as the path argument and comes back as the callback's
			// second value. Only the prefab is kept.
			yield return this.LoadSdAssetAsync<GameObject, string>(assetBundleFileName, SD_CHARA_ASSETBUNDLE_NAME, assetBundleFileName, (GameObject asset, string assetName) =>
			{
				sdAsset = asset;
			});

			if (sdAsset != null)
			{
				// SDキャラの生成
				_controller = new SdCharaController(_viewListNum);

				// 並列でSDキャラのテクスチャを読み込む
				StartCoroutine(LoadSdCharaTxtureAssetAsync(sdAsset));
			}
			else
			{
				yield break;
			}

			#region 2人タッチ用のSDを配置
			// The same prefab is instantiated three times: once for the one-person popup and once
			// for each two-person popup. Each copy gets zero local position and unit scale so it
			// sits at its popup's origin.
			Script_SpriteStudio_Root script = sdAsset.GetComponent<Script_SpriteStudio_Root>();
			Script_SpriteStudio_Root sdCharaOnePersonRoot = GameObject.Instantiate(script);
			sdCharaOnePersonRoot.TableMaterialCopySet();
			sdCharaOnePersonRoot.transform.SetParent(_sdCharaOnePersonPopUpView.transform);
			sdCharaOnePersonRoot.transform.localPosition = Vector3.zero;
			sdCharaOnePersonRoot.transform.localScale = Vector3.one;
			_sdCharaOnePersonPopUpView.sdCharaRoot = sdCharaOnePersonRoot;

			Script_SpriteStudio_Root sdCharaTwoPersonRoot1 = GameObject.Instantiate(script);
			sdCharaTwoPersonRoot1.TableMaterialCopySet();
			sdCharaTwoPersonRoot1.transform.SetParent(_sdCharaTwoPersonPopUpView1.transform);
			sdCharaTwoPersonRoot1.transform.localPosition = Vector3.zero;
			sdCharaTwoPersonRoot1.transform.localScale = Vector3.one;
			_sdCharaTwoPersonPopUpView1.sdCharaRoot = sdCharaTwoPersonRoot1;

			Script_SpriteStudio_Root sdCharaTwoPersonRoot2 = GameObject.Instantiate(script);
			sdCharaTwoPersonRoot2.TableMaterialCopySet();
			sdCharaTwoPersonRoot2.transform.SetParent(_sdCharaTwoPersonPopUpView2.transform);
			sdCharaTwoPersonRoot2.transform.localPosition = Vector3.zero;
			sdCharaTwoPersonRoot2.transform.localScale = Vector3.one;
			_sdCharaTwoPersonPopUpView2.sdCharaRoot = sdCharaTwoPersonRoot2;
			#endregion

			// Counted before LoadAsset starts, so WaitAllDataLoadEnd cannot see equal counts while
			// this load is still pending.
			_bgLoadNum++;
			BgAssetManager bgAssetManager = SingletonMonoBehaviour<BgAssetManager>.Instance;
			var roomBgId = bgAssetManager.GetBgId(BgBaseId.PracticeRoom, BgTimeZoneId.Noon);
			StartCoroutine(bgAssetManager.LoadAsset(roomBgId, (Sprite sprite) =>
			{
				_practiceBgView.SetClubroomBgImage(sprite);
				_bgLoadEndNum++;
			}));

			yield return null;

			_bgLoadNum++;
			var groundBgId = bgAssetManager.GetBgId(BgBaseId.PracticeGround, BgTimeZoneId.Noon);
			StartCoroutine(bgAssetManager.LoadAsset(groundBgId, (Sprite sprite) =>
			{
				_practiceBgView.SetGroundBgImage(sprite);
				_bgLoadEndNum++;
			}));

			yield return null;
			
			// キャラクターアイコン読み込み
			List<Chara> charas = GlobalData.Instance.CharaList.GetCharas();
			GameAssetManager gameAssetManager = SingletonMonoBehaviour<GameAssetManager>.Instance;
			for (int i = 0; i < charas.Count; ++i)
			{
				gameAssetManager.LoadCharaIconImage(charas[i].CharaId, (Sprite sprite) =>
				{
					_charaIconLoadEndNum++;
				});
			}

			// 1人 & 2人練習アイテム選択
			_itemNumSelectPopupController.Setup();

			// 全ての練習データのロードが終わるまで待つ
			StartCoroutine(WaitAllDataLoadEnd());
		}

		/// <summary>
		/// Waits in a fixed order: at least one SD texture, then both backgrounds, then all icons.
		/// It then creates the TouchManager, resets Adv data, waits for audio, sets up the footer
		/// and tutorial, hides the loading screen and runs the notices one after another.
		/// </summary>
		private IEnumerator WaitAllDataLoadEnd()
		{
			// キャラクターのテクスチャ読み込み完了待ち
			while (_loadCharaTextureCnt < 1)
			{
				yield return null;
			}

			// 背景とアイコンのロード待ち
			while (_bgLoadNum > _bgLoadEndNum)
			{
				yield return null;
			}
			List<Chara> charas = GlobalData.Instance.CharaList.GetCharas();
			while (charas.Count > _charaIconLoadEndNum)
			{
				yield return null;
			}

			// The TouchManager is created only here. Until then LateUpdate skips input handling,
			// because _touchManager is still null.
			_touchManager = SingletonMonoBehaviour<TouchManager>.CreateInstance();

			// 練習仕組みデータのリセット
			GlobalData.Instance.Adv.Reset();

			// サウンド読み込み待ち
			var criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
			while (!criAssetManager.IsLoaded())
			{
				yield return null;
			}

			_footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

			// Runs only after the controller and footer are ready, because InitializetTutorial
			// calls _controller.DisplayFillter and the tutorial coroutines write to the footer.
			InitializetTutorial();

			// Comes after InitializetTutorial so that a tutorial character view created there gets
			// the UI camera. When no tutorial view exists, it does nothing.
			ChangeSettingCamera(_uiCamera);

			_userCPView.Refresh();
			_userSStarView.Refresh();

			// ローティング表示OFF
			Loading.Instance.Hide(0.5f);

			IsLoaded = true;

			// エンブレム表示
			yield return StartCoroutine(ShowEmblemNotice());

			// 監督総評表示
			if (SingletonMonoBehaviour<AllavoSceneManager>.Instance.IsSceneArg(SceneArg.Practice_GeneralComentReward))
			{ 
				// The band is shown only when the value read equals 1. The fallback passed in is
				// the BandFunction.Nil member cast to int.
				int bandInfoEach = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneArgAndDelete<int>(SceneArg.Practice_GeneralComentReward, (int)BandInfoParam.BandFunction.Nil);
				if (bandInfoEach == 1)
				{
					// Started without waiting, so the map notice below can begin while the band is
					// still animating in.
					StartCoroutine(ShowGeneralComentRewardBand());
				}
			}

			// きずなマップ表示
			if (!Singleton<GlobalPracticeExecute>.IsInstanceNull() && Singleton<GlobalPracticeExecute>.Instance.PracticeResultData != null)
			{
				yield return StartCoroutine(ShowAllavoMapNotice(
						Singleton<GlobalPracticeExecute>.Instance.PracticeResultData.AllavoMapCharas, 
						Singleton<GlobalPracticeExecute>.Instance.PracticeResultData.AllavoMapCostumes
				   ));
				Singleton<GlobalPracticeExecute>.Instance.DestroyInstance();
			}
		}

		/// <summary>
		/// Creates the band bar the first time it is needed, sizes it 1024×1024 and waits one
		/// frame. It then sets the text, waits 0.75 s and shows the bar. Later calls reuse the same
		/// instance.
		/// </summary>
		private IEnumerator ShowGeneralComentRewardBand()
		{
			if (_generalComentRewardBandInfoBar == null)
			{
				var prefab = UnityEngine.Object.Instantiate(_generalComentRewardBandInfoBarPrefab);
				prefab.transform.SetParent(_generalComentRewardBandInfoBarParent);

				var rectTransform = prefab.GetComponent<RectTransform>();
				rectTransform.localScale = Vector3.one;
				rectTransform.sizeDelta = new Vector2(1024, 1024);

				_generalComentRewardBandInfoBar = prefab.GetComponent<BandInfoBar>();

				yield return null;
			}
			_generalComentRewardBandInfoBar.SetInfoText("監督総評の報酬がポストに届きました");
			yield return new WaitForSeconds(0.75f);
			_generalComentRewardBandInfoBar.ShowBandInfoBar();
		}

		/// <summary>
		/// 更新。
		/// </summary>
		private void Update()
		{
			if (_controller != null)
			{
				// アクション更新
				_controller.ActionUpdate();
			}
		}
		
		/// <summary>
		/// レイトアップデイト。
		/// </summary>
		private void LateUpdate()
		{

			if (_controller == null)
			{
				return;
			}
			// アニメーションの最後のフレーム更新
			_controller.AnimationLateUpdate();

			// An open overlay cancels the drag through EndTouchSdChara. This keeps a character
			// from staying attached to a finger while the practice view, emblem notice, CP popup
			// or global menu is active.
			if (_practiceView.IsCanNotTouch || _emblemNotice.IsNotice || _userCPView.IsOpenPopUp)
			{
				_controller.EndTouchSdChara();
				return;
			}

			if (_globalMenuView != null && _globalMenuView.IsOpenGlobalMenu())
			{
				_controller.EndTouchSdChara();
				return;
			}

			if (_touchManager != null)
			{
				// A true result means the current tutorial step does not accept drags or item
				// touches, so this frame's touch is ignored.
				if (IsLateUpdateTutorial())
				{
					return;
				}

				var info = _touchManager.GetTouchInfo();
				// 少額贈与モード
				if (_practiceView.IsLittlePresentMode)
				{
					// While the quantity popup is open, touches belong to the popup and are not
					// used for item selection.
					if (_itemNumSelectPopupController.IsDisplay())
					{
						return;
					}

					switch (info)
					{
						case TouchInfo.Nil:
							// 処理しない
							break;
						// Only a stationary touch checks for an item under the finger. Moving or
						// releasing cancels the selection. Positions are converted with
						// Camera.main, not _uiCamera.
						case TouchInfo.Stationary:
							var touchStationaryPosition = _touchManager.GetTouchPosition();
							touchStationaryPosition = Camera.main.ScreenToWorldPoint(touchStationaryPosition);

							// アイテム選択処理.
							_practiceView.CheckItemSelect(touchStationaryPosition);
							break;
						case TouchInfo.Moved:
							// アイテム選択中止処理.
							_practiceView.MoveCancelItemSelect();
							break;
						case TouchInfo.Ended:
							// アイテム選択中止処理.
							_practiceView.CancelItemSelect();
							break;
						default:
							break;
					}
				}
				// 練習モード
				else
				{
					switch (info)
					{
						case TouchInfo.Nil:
							// 処理しない
							break;
						// ReserveTouchSdChara returns the touched character's index, or -1 when no
						// character is under the touch point.
						case TouchInfo.Start:
							var touchStartPosition = _touchManager.GetTouchPosition();
							touchStartPosition = Camera.main.ScreenToWorldPoint(touchStartPosition);

							// SDキャラのタッチ予約処理
							int charaIndex = _controller.ReserveTouchSdChara(touchStartPosition);

							// タッチ判定の結果、SDキャラにタッチしていたか
							if (charaIndex != -1)
							{
								// ステータスの表示
								ShowCharaStatus(charaIndex);

								// SDキャラを移動させる処理
								_controller.MoveTouchSdChara(touchStartPosition);

								// The practice area object is shown for as long as a character is
								// held, and the Ended case hides it again.
								_practiceAreaObj.SetActive(true);
							}
							else
							{
								HideCharaStatus();
							}

							break;
						// Moved and Stationary are handled alike, so a held character keeps
						// following the finger even when the finger pauses.
						case TouchInfo.Moved:
						case TouchInfo.Stationary:
							var touchPosition = _touchManager.GetTouchPosition();
							touchPosition = Camera.main.ScreenToWorldPoint(touchPosition);

							// SDキャラを移動させる処理
							_controller.MoveTouchSdChara(touchPosition);
							break;
						case TouchInfo.Ended:
							// SDキャラのタッチ終了処理
							_controller.EndTouchSdChara();

							_practiceAreaObj.SetActive(false);
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// グラウンド内のキャラの数を取得する.
		/// </summary>
		public int GetCharaNumInGroundArea()
		{
			if (_controller == null)
			{
				return 0;
			}
			return _controller.GetCharaNumInGroundArea();
		}

		/// <summary>
		/// グラウンド内にいるキャラのSdCharaView配列を取得する.
		/// </summary>
		public SdCharaView[] GetCharaIdArrayInGroundArea()
		{
			if (_controller == null)
			{
				return null;
			}
			return _controller.GetCharaViewArrayInGroundArea(true);
		}

		/// <summary>
		/// スワイプ練習（受け攻め）もタップの移動距離の制限を受けるようにする.
		/// </summary>
		public void SetReserveInvalid(bool flg)
		{
			_controller.SetReserveInvalid(flg);
		}


		#region UI
		/// <summary>
		/// ステータス表示
		/// </summary>
		public void ShowCharaStatus(int charaIndex)
		{
			_practiceView.ShowCharaStatus(_controller.GetCharaId(charaIndex));
		}

		/// <summary>
		/// キャラID取得.
		/// </summary>
		/// <param name="charaIndex">キャラインデックス</param>
		/// <returns>INVALID_CHARA_ID = 0 が返ってきたらエラー</returns>
		public int GetCharaId(int charaIndex)
		{
			return _controller.GetCharaId(charaIndex);
		}

		/// <summary>
		/// ステータス非表示
		/// </summary>
		public void HideCharaStatus()
		{
			_practiceView.HideCharaStatus();
		}

		/// <summary>ステータスを表示しているか</summary>
		public bool IsShowCharaStatus()
		{
			return _practiceView.IsShowCharaStatus();
		}
		#endregion

		#region メンバー変更
		/// <summary>
		/// Adding a member is asynchronous: the texture is loaded first and then entered by
		/// character id. Removing a member is immediate and works by index.
		/// </summary>
		public void ChangeMember(int charaId, int index, bool isActive)
		{
			if (isActive)
			{
				StartCoroutine(LoadSdCharaTxtureAssetAsyncForChangeMember(charaId));
			}
			else
			{
				_controller.ChangeMemberDelete(index);
			}
		}
		#endregion


		#region CP
		/// <summary>
		/// CPとSSTARの表示オンオフ.
		/// </summary>
		public void HideUserCpAndSStar(bool active)
		{
			_userCPView.gameObject.SetActive(active);
			_userSStarView.gameObject.SetActive(active);
			_globalMenuButtonParent.gameObject.SetActive(active);
			_globalMenuParent.gameObject.SetActive(active);
			if (active)
			{
				_userCPView.Refresh();
				_userSStarView.Refresh();
			}
		}
		#endregion

		// エンブレム通知
		private void InitEmblemNotice()
		{
			_emblemNotice = new EmblemNotice();
			_emblemNotice.CreatePopUpBase(_generalComentRewardBandInfoBarParent);

			EventTrigger.Entry eventEntryOnDown = new EventTrigger.Entry();
			eventEntryOnDown.eventID = EventTriggerType.PointerDown;
			eventEntryOnDown.callback.AddListener(x => { _practiceView.OnPointerDown(); });
			EventTrigger eventTriggerOnDown = _emblemNotice.NoticePopUpWindow.gameObject.AddComponent<EventTrigger>();
			eventTriggerOnDown.triggers.Add(eventEntryOnDown);

			EventTrigger.Entry eventEntryOnUp = new EventTrigger.Entry();
			eventEntryOnUp.eventID = EventTriggerType.PointerUp;
			eventEntryOnUp.callback.AddListener(x => { _practiceView.OnPointerUp(); });
			EventTrigger eventTriggerOnUp = _emblemNotice.NoticePopUpWindow.gameObject.AddComponent<EventTrigger>();
			eventTriggerOnUp.triggers.Add(eventEntryOnUp);
		}
		/// <summary>
		/// Registers two emblem conditions, prepares the notice and waits one frame before showing
		/// it. It then waits until IsNotice turns false. LateUpdate also blocks touches while
		/// IsNotice is true.
		/// </summary>
		public IEnumerator ShowEmblemNotice()
		{
			// 表示
			_emblemNotice.SetNoticeEmblem(EmblemConditionId.CHARA_ALLAVO_NUM);
			_emblemNotice.SetNoticeEmblem(EmblemConditionId.COSTUME_ALLAVO_NUM);
			_emblemNotice.Prep();

			yield return null;

			_emblemNotice.Show();

			// 非表示
			while (_emblemNotice.IsNotice)
			{
				yield return null;
			}
		}
		/// <summary>
		/// Uses the same pattern as InitEmblemNotice: the map popup is instantiated under the band
		/// parent, and its pointer down and up events are forwarded to the practice view.
		/// </summary>
		private void InitAllavoMapNotice()
		{
			_allavoMapAutoOpenPopUpWindow = UIUtil.Instantiate<AllavoMapAutoOpenPopUpWindow>(_allavoMapAutoOpenPopUpWindowPrefab, _generalComentRewardBandInfoBarParent, false);
			_allavoMapAutoOpenPopUpWindow.Init();

			EventTrigger.Entry eventEntryOnDown = new EventTrigger.Entry();
			eventEntryOnDown.eventID = EventTriggerType.PointerDown;
			eventEntryOnDown.callback.AddListener(x => { _practiceView.OnPointerDown(); });
			EventTrigger eventTriggerOnDown = _allavoMapAutoOpenPopUpWindow.gameObject.AddComponent<EventTrigger>();
			eventTriggerOnDown.triggers.Add(eventEntryOnDown);

			EventTrigger.Entry eventEntryOnUp = new EventTrigger.Entry();
			eventEntryOnUp.eventID = EventTriggerType.PointerUp;
			eventEntryOnUp.callback.AddListener(x => { _practiceView.OnPointerUp(); });
			EventTrigger eventTriggerOnUp = _allavoMapAutoOpenPopUpWindow.gameObject.AddComponent<EventTrigger>();
			eventTriggerOnUp.triggers.Add(eventEntryOnUp);
		}
		/// <summary>
		/// Waits one frame, and shows nothing when both lists are empty. Otherwise it fills the
		/// popup with characters and costumes, shows it and waits until IsShow is false. Pressing
		/// the popup's map button destroys both practice singletons.
		/// </summary>
		public IEnumerator ShowAllavoMapNotice(AllavoMapCharaResponse[] charaResponses, AllavoMapCostumeResponse[] costumeResponses)
		{
			yield return null;

			if (charaResponses.Length > 0 || costumeResponses.Length > 0)
			{
				_allavoMapAutoOpenPopUpWindow.SetOnClickAllavoMapButtonCallback (delegate
				{
					if (!Singleton<GlobalPracticeExecute>.IsInstanceNull())
					{
						Singleton<GlobalPracticeExecute>.Instance.DestroyInstance();
					}
					if (!Singleton<GlobalPracticeLittlePresent>.IsInstanceNull())
					{
						Singleton<GlobalPracticeLittlePresent>.Instance.DestroyInstance();
					}
				});

				// きずなマップキャラ情報をPopupWindowにセット
				_allavoMapAutoOpenPopUpWindow.CreateAllavoMapChara(charaResponses);
				// きずなマップコスチューム情報をPopupWindowにセット
				_allavoMapAutoOpenPopUpWindow.CreateAllavoMapCostume(costumeResponses);

				// 表示
				_allavoMapAutoOpenPopUpWindow.Show();

				// 非表示
				while (_allavoMapAutoOpenPopUpWindow.IsShow)
				{
					yield return null;
				}
			}
		}

		// 少額贈与アイテム反映.
		public void RequestPracticeLittlePresentAPI(PracticeItemListLayoutView.ItemData itemData, int itemUseNum)
		{
			_practiceView.RequestPracticeLittlePresentAPI(itemData, itemUseNum);
		}

		// 少額贈与アイテム反映.
		public void RequestPracticeLittlePresent2API(PracticeItemListLayoutView.ItemData itemData, int itemUseNum)
		{
			_practiceView.RequestPracticeLittlePresent2API(itemData, itemUseNum);
		}

		/// <summary>
		/// The stored value has the form "|id,flag|id,flag|", where flag is 1 for shown and 0 for
		/// hidden. Returns true only when the key did not exist and was just created empty.
		/// </summary>
		public bool CreatePlayerPrefsPracticeCharaList()
		{
			bool ret = false;

			if (!PlayerPrefs.HasKey("PRACTICE_CHARA_LIST"))
			{// なかったら作成
				PlayerPrefs.SetString("PRACTICE_CHARA_LIST", string.Empty);
				ret = true;
			}
			return ret;
		}

		/// <summary>
		/// Rebuilds the whole string with this id's flag replaced, or with a new entry appended if
		/// the id is missing. "|1,1|4,0|" with (4, true) becomes "|1,1|4,1|", and with (7, false)
		/// it becomes "|1,1|4,0|7,0|". An empty string with (1, true) becomes "|1,1|". When the key
		/// is absent, nothing is written.
		/// </summary>
		public void UpdatePlayerPrefsPracticeCharaList(int charaId, bool isActive)
		{
			if (PlayerPrefs.HasKey("PRACTICE_CHARA_LIST"))
			{
				int flg = isActive ? 1 : 0;
				string practiceCharaList = PlayerPrefs.GetString("PRACTICE_CHARA_LIST");
				// RemoveEmptyEntries drops the empty pieces left by the leading and trailing bars.
				string[] stArray = practiceCharaList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				int cnt = stArray.Length;
				bool isFind = false;
				string newPracticeCharaList = string.Empty;

				for (int i = 0; i < cnt; i++)
				{
					string[] stdata = stArray[i].Split(new char[] { ',' });

					// int.Parse throws if an entry is not two comma-separated integers, and that
					// applies to every reader of this key.
					int listCharaId = int.Parse(stdata[0]);
					int listIsActive = int.Parse(stdata[1]);

					newPracticeCharaList += "|";

					if (listCharaId == charaId)
					{
						isFind = true;
						listIsActive = flg;
					}

					newPracticeCharaList += listCharaId + "," + listIsActive;
				}
				newPracticeCharaList += "|";

				if (!isFind)
				{
					newPracticeCharaList += charaId + "," + flg;
					newPracticeCharaList += "|";
				}

				PlayerPrefs.SetString("PRACTICE_CHARA_LIST", newPracticeCharaList);
			}
		}

		/// <summary>
		/// Counts entries whose flag is 1. Returns 0 when the key is missing or the string is
		/// empty.
		/// </summary>
		public int GetPlayerPrefsPracticeCharaListActiveNum()
		{
			int ret = 0;

			if (PlayerPrefs.HasKey("PRACTICE_CHARA_LIST"))
			{
				string practiceCharaList = PlayerPrefs.GetString("PRACTICE_CHARA_LIST");
				string[] stArray = practiceCharaList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				int cnt = stArray.Length;
				for (int i = 0; i < cnt; i++)
				{
					string[] stdata = stArray[i].Split(new char[] { ',' });

					int listIsActive = int.Parse(stdata[1]);

					if (listIsActive == 1)
					{
						ret++;
					}

				}
			}


			return ret;
		}

		/// <summary>
		/// Defaults to true, so ids missing from the list, or a missing key, count as shown. The
		/// first matching entry decides the result.
		/// </summary>
		public bool IsPlayerPrefsPracticeCharaList(int charaId)
		{
			bool ret = true;

			if (PlayerPrefs.HasKey("PRACTICE_CHARA_LIST"))
			{
				string practiceCharaList = PlayerPrefs.GetString("PRACTICE_CHARA_LIST");
				string[] stArray = practiceCharaList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				int cnt = stArray.Length;
				for (int i = 0; i < cnt; i++)
				{
					string[] stdata = stArray[i].Split(new char[] { ',' });

					int listCharaId = int.Parse(stdata[0]);
					int listIsActive = int.Parse(stdata[1]);

					if (listCharaId == charaId)
					{
						ret = (listIsActive == 1);
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// A null request and an error result both show an error alert. The alert is handed a fresh
		/// coroutine that retries the whole load. The callback runs only on the success path, where
		/// the path is cast through object to T2; both callers use string for T2.
		/// </summary>
		private IEnumerator LoadSdAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, Action<T1, T2> callback) where T1 : UnityEngine.Object
		{
			AssetBundles.SdAssetBundleLoadAssetOperation request = AssetBundles.SdAssetBundleManager.LoadAssetAsync(
				assetBundleName,
				assetName,
				typeof(T1));
			if (request == null)
			{
				IEnumerator retryCallBack = LoadSdAssetAsync(assetBundleName, assetName, path, callback);
				yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack));
				yield break;
			}

			yield return request;

			if (request.IsError() == true)
			{
				IEnumerator retryCallBack = LoadSdAssetAsync(assetBundleName, assetName, path, callback);
				yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
			}
			else
			{
				callback.Invoke(request.GetAsset<T1>(), (T2)(object)path);
			}
		}

		/// <summary>
		/// Loads the textures one by one. Each is entered into the controller with the view at the
		/// same index, followed by a 0.1 s pause, so n characters take at least n × 0.1 s.
		/// Afterwards the completion flag is set and the change-member button is updated.
		/// </summary>
		private IEnumerator LoadSdCharaTxtureAssetAsync(GameObject sdAasset)
		{
			Script_SpriteStudio_Root script = sdAasset.GetComponent<Script_SpriteStudio_Root>();

			int characterNum = _charaIdArray.Length;
			for (int i = 0; i < characterNum; ++i)
			{
				// Ids are zero-padded to five digits, which gives both the asset name and the
				// "sd-" bundle file name.
				string fileName = StringUtility.fillZero(_charaIdArray[i], 5);
				string assetBundleFileName = "sd-" + fileName + ".unity3d";
				yield return this.LoadSdAssetAsync<Texture2D, string>(assetBundleFileName, fileName, string.Empty, (Texture2D asset, string assetPath) =>
				{
					// テクスチャを貼り付ける.
					Texture2D texture = asset;
					// On the success path the callback runs inside the awaited load, before the
					// loop advances, so i still refers to the current character.
					_controller.Entry(_sdCharaViewList[i], script, texture, _view.transform, _charaIdArray[i], this);

					_loadCharaTextureCnt++;
				});

				// 遅延してSD作成する.
				yield return new WaitForSeconds(0.1f);
			}

			_isLoadEndAllSdTexture = true;
			_practiceView.SetActiveChangeMemberButton();
		}

		/// <summary>
		/// Tries to reuse a slot with ChangeMemberEntry. When that reports false, it clones a new
		/// view from _sdCharaViewBase, appends it to the pool and creates an entry for it.
		/// </summary>
		private IEnumerator LoadSdCharaTxtureAssetAsyncForChangeMember(int charaId)
		{
			string fileName = StringUtility.fillZero(charaId, 5);
			string assetBundleFileName = "sd-" + fileName + ".unity3d";
			yield return this.LoadSdAssetAsync<Texture2D, string>(assetBundleFileName, fileName, string.Empty, (Texture2D asset, string assetPath) =>
			{
				Texture2D texture = asset;
				bool success = _controller.ChangeMemberEntry(charaId, texture);
				if (!success)
				{
					SdCharaView sdCharaView = UnityEngine.Object.Instantiate(_sdCharaViewBase, _sdCharaViewBase.transform.parent);
					_sdCharaViewList.Add(sdCharaView);
					_controller.ChangeMemberCreateEntry(sdCharaView, texture, charaId, this);
				}
			});
		}


		#region Tutorial
		/// <summary>
		/// Acts only at progress 11–13 or 41–43. The first call creates the tutorial character
		/// view, routes its taps to EndWaitTouch, starts the practice or present coroutine and
		/// applies DisplayFillter(1). The _tutorialInitialized guard makes later calls only refresh
		/// _progress.
		/// </summary>
		public void InitializetTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial == null)
			{
				return;
			}
			if (userTutorial.Progress != 11 &&
				userTutorial.Progress != 12 &&
				userTutorial.Progress != 13 &&
				userTutorial.Progress != 41 &&
				userTutorial.Progress != 42 &&
				userTutorial.Progress != 43)
			{
				return;
			}
			_progress = userTutorial.Progress;

			if (!_tutorialInitialized)
			{
				_tutorialCharaView = TutorialCharaView.Show(string.Empty);
				_tutorialCharaView.SetTouchCallback(EndWaitTouch);
				if (_progress == 11 ||
					_progress == 12 ||
					_progress == 13)
				{
					StartCoroutine(UpdatePracticeTutorialCoroutine());
				}
				else if (_progress == 41 ||
						 _progress == 42 ||
						 _progress == 43)
				{
					StartCoroutine(UpdatePresentTutorialCoroutine());
				}
				_tutorialInitialized = true;

				_controller.DisplayFillter(1);
			}
		}

		public void ChangeSettingCamera(Camera camera)
		{
			if (_tutorialCharaView != null)
			{
				_tutorialCharaView.ChangeCanvasSetting(camera);
			}
		}


		/// <summary>
		/// Ignored until the tutorial has been initialized, so outside callers cannot change _state
		/// when no tutorial coroutine is running.
		/// </summary>
		public void ChangeTutorialState(TutorialPracticeState state)
		{
			if (_tutorialInitialized)
			{
				_state = state;
			}
		}

		/// <summary>
		/// チュートリアル判定.
		/// </summary>
		public bool IsTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial == null)
			{
				return false;
			}
			return !userTutorial.IsTutorialEnd();
		}

		/// <summary>
		/// A true result makes LateUpdate skip input. Block blocks even outside the tutorial's
		/// progress values. Within those values, only the two drag states and the two item-giving
		/// states let touches through.
		/// </summary>
		public bool IsLateUpdateTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if (userTutorial == null)
			{
				return false;
			}

			if (_state == TutorialPracticeState.Block)
			{
				return true;
			}

			if (userTutorial.Progress != 11 &&
				userTutorial.Progress != 12 &&
				userTutorial.Progress != 13 &&
				userTutorial.Progress != 41 &&
				userTutorial.Progress != 42 &&
				userTutorial.Progress != 43)
			{
				return false;
			}

			if (_state == TutorialPracticeState.OneInGroundArea ||
				_state == TutorialPracticeState.TwoInGroundArea ||
				_state == TutorialPracticeState.LittlePresentChara ||
				_state == TutorialPracticeState.LittlePresentChara2)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Stages 11, 12 and 13 are consecutive if blocks, so finishing one stage moves straight
		/// into the next within the same coroutine. Each message step fetches the next message,
		/// shows it and waits for a tap. Each stage reports its progress to the server. Stages 11
		/// and 12 then poll _progressNext for the next stage number, while stage 13 loads the scene
		/// named for the new progress.
		/// </summary>
		public IEnumerator UpdatePracticeTutorialCoroutine()
		{
			_footerInfoBar.SetInfoText("練習のチュートリアルです。");

			if (_progress == 11)
			{
				// タッチ防止
				_state = TutorialPracticeState.Block;

				string message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitTipsClose());

				yield return StartCoroutine(WaitOneInGroundArea());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageUpperPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitPracticeStartWait());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitPracticeSelectShootWait());

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_practice_one", 1);
					_progressNext = globalData.UserTutorial.Progress;
				});
				// The API callback sets _progressNext, and the practice animation wait starts only
				// after the server reports 12.
				while (_progressNext != 12)
				{
					yield return null;
				}

				yield return StartCoroutine(WaitPracticeAnimationEnd());

				yield return StartCoroutine(WaitPracticeResult());

				HideSupportIcon();

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());
				
				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());
				
				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());
				
				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				ShowSupportIconOnButton();

				yield return StartCoroutine(WaitPracticeTop());

				// Takes the server's progress, so the stage 12 block below runs next.
				_progress = _progressNext;
			}
			if (_progress == 12)
			{
				// タッチ防止
				_state = TutorialPracticeState.Block;
				// Messages are looked up per stage, so the index restarts at 1 whenever the stage
				// changes.
				_tutorialProgressMessageIndex = 1;

				string message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitTwoInGroundArea());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageUpperPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitPracticeStartWait());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageUpperPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitPracticeSelectDefenseWait());

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_practice_two", 1);
					_progressNext = globalData.UserTutorial.Progress;
				});
				// Disabled while the request is pending. EndWaitTouch checks IsEnable, so taps
				// during this time are not counted.
				_tutorialCharaView.Disable();
				while (_progressNext != 13)
				{
					yield return null;
				}

				yield return StartCoroutine(WaitPracticeAnimationEnd());

				yield return StartCoroutine(WaitPracticeTop(false));

				_progress = _progressNext;
			}
			if (_progress == 13)
			{
				// タッチ防止
				_state = TutorialPracticeState.Block;
				_tutorialProgressMessageIndex = 1;
				
				string message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());
				
				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());
				
				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				// The last stage does not wait on _progressNext. The callback looks up the scene
				// for the new progress in master data and loads it.
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_practice_end", 1);
					MasterTutorialProgressRecord record = MasterDataManager.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(record.scene_name);
				});
			}
		}

		/// <summary>
		/// Mirrors the practice tutorial for stages 41, 42 and 43, using the present wait steps.
		/// Unlike the practice stages, it does not set Block at the start of each stage.
		/// </summary>
		public IEnumerator UpdatePresentTutorialCoroutine()
		{
			_footerInfoBar.SetInfoText("差し入れのチュートリアルです。");

			if (_progress == 41)
			{
				string message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageCenterPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentButton());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageUpperPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentChara());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message, false);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message, false);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentEnd());

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_present_two", 1);
					_progressNext = globalData.UserTutorial.Progress;
				});
				// The two extra messages are read from stage 41's sequence before the wait for 42.
				// In stage 42 the new-map case skips the first message step, so it shows one
				// message fewer before the present button step.
				if (GlobalData.Instance.IsNewAllavoMap())
				{
					_tutorialCharaView.Enable();
					message = GetNextMessage(_progress);
					_tutorialCharaView.UpdateMessage(message, false);
					yield return StartCoroutine(WaitTouchCoroutine());

					message = GetNextMessage(_progress);
					_tutorialCharaView.UpdateMessage(message, false);
					yield return StartCoroutine(WaitTouchCoroutine());
				}

				while (_progressNext != 42)
				{
					yield return null;
				}

				_progress = _progressNext;
				_tutorialCharaView.Enable();
			}
			if (_progress == 42)
			{
				_tutorialProgressMessageIndex = 1;

				string message = string.Empty;
				if (GlobalData.Instance.IsNewAllavoMap())
				{

				}
				else
				{
					message = GetNextMessage(_progress);
					_tutorialCharaView.UpdateMessageCenterPos(message);
					yield return StartCoroutine(WaitTouchCoroutine());
				}

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentButton());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageUpperPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentChara(true));

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageLowerPos(message, false);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentCharaList());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				yield return StartCoroutine(WaitLiitlePresentTwoPersonChara());

				yield return StartCoroutine(WaitLiitlePresentEnd(true));

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_present_end", 1);
					_progressNext = globalData.UserTutorial.Progress;
				});

				while (_progressNext != 43)
				{
					yield return null;
				}

				_progress = _progressNext;
				_tutorialCharaView.Enable();
			}
			if (_progress == 43)
			{
				_tutorialProgressMessageIndex = 1;

				string message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessageCenterPos(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				message = GetNextMessage(_progress);
				_tutorialCharaView.UpdateMessage(message);
				yield return StartCoroutine(WaitTouchCoroutine());

				var requestParam = new TutorialUpdateAPIRequest();
				requestParam.progress = _progress;
				var api = new TutorialUpdateAPI();
				api.Request(requestParam, response =>
				{
					var globalData = GlobalData.Instance;
					globalData.UpdateUserTutorial(response.tutorial);
					AdvertiseTapjoy.GetInstance().TrackEvent(AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_present_end", 1);
					MasterTutorialProgressRecord record = MasterDataManager.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);
					SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(record.scene_name);
				});
			}
		}

		/// <summary>
		/// The flag is cleared after use. A tap recorded earlier while the view was enabled still
		/// satisfies the next wait at once.
		/// </summary>
		private IEnumerator WaitTouchCoroutine()
		{
			while (_isTouch == false)
			{
				yield return null;
			}
			_isTouch = false;
		}

		private void EndWaitTouch()
		{
			if (_tutorialCharaView.IsEnable)
			{
				_isTouch = true;
			}
		}

		/// <summary>
		/// Shows the tips view and waits one frame before initializing it. The close callback
		/// clears the local flag. _state is TipsShow while the tips are open and returns to Block
		/// afterwards, and the button interactability is refreshed after each change.
		/// </summary>
		private IEnumerator WaitTipsClose()
		{
			bool isShowTips = true;
			TutorialTipsView tipsView = TutorialTipsView.Show(_tutoriaTipsPrefab);
			yield return null;
			tipsView.Initialize(_tutoriaTipsParent, () => 
					{
						isShowTips = false; 
					}, true);
			_footerInfoBar.SetInfoText("TIPSを読み終えましたら右下のボタンを押してください。");
			_tutorialCharaView.Disable();

			_state = TutorialPracticeState.TipsShow;
			_practiceView.InteractableChangeButton();

			while (isShowTips)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
		}

		/// <summary>
		/// The pointer icon follows character 0 while it is not being held, is hidden while it is
		/// dragged, and is shown again when it is released. The loop ends as soon as the
		/// ground-area query returns a non-null array.
		/// </summary>
		private IEnumerator WaitOneInGroundArea()
		{
			this.ShowSupportIconOnChara(0);
			bool isTouchChara = false;
			_footerInfoBar.SetInfoText("やいばを画面右下のグラウンドに移動させてください。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.OneInGroundArea;
			_practiceView.InteractableChangeButton();

			while(true)
			{
				if (isTouchChara)
				{
					if (!_controller.IsTouchChara)
					{
						isTouchChara = false;
						this.ShowSupportIconOnChara(0);
					}
				}
				else
				{
					if (_controller.IsTouchChara)
					{
						isTouchChara = true;
						_tutorialCharaView.HideSupportIcon();
					}
					else
					{
						MoveSupportIconOnChara(0);
					}
				}

				SdCharaView[] viewArray = _controller.GetCharaViewArrayInGroundArea();
				if (viewArray != null)
				{
					break;
				}

				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Ends when something outside replaces PracticeStartWait, typically through
		/// ChangeTutorialState. The view is then restored to Block with the tutorial character
		/// enabled.
		/// </summary>
		private IEnumerator WaitPracticeStartWait()
		{
			_footerInfoBar.SetInfoText("画面右下の「練習開始」ボタンを押してください。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeStartWait;
			_practiceView.InteractableChangeButton();
			this.ShowSupportIconOnButton();

			while (_state == TutorialPracticeState.PracticeStartWait)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_footerInfoBar.SetInfoText("練習のチュートリアル中です。");
			_tutorialCharaView.HideSupportIcon();
		}

		private IEnumerator WaitPracticeSelectShootWait()
		{
			_footerInfoBar.SetInfoText("練習内容を選択してください。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeSelectShootWait;
			_practiceView.InteractableChangeButton();
			this.ShowSupportIconOnShootButton();

			while (_state == TutorialPracticeState.PracticeSelectShootWait)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_footerInfoBar.SetInfoText("練習のチュートリアル中です。");
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Waits for PracticeResult to be replaced, then sets PracticeResult again and points at
		/// the start button. In stage 11, WaitPracticeResult follows and waits for the next change.
		/// </summary>
		private IEnumerator WaitPracticeAnimationEnd()
		{
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeResult;
			_practiceView.InteractableChangeButton();
			while (_state == TutorialPracticeState.PracticeResult)
			{
				yield return null;
			}
			_state = TutorialPracticeState.PracticeResult;
			this.ShowSupportIconOnButton();
		}

		private IEnumerator WaitPracticeResult()
		{
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeResult;
			_practiceView.InteractableChangeButton();
			while (_state == TutorialPracticeState.PracticeResult)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
		}

		private IEnumerator WaitPracticeTop(bool isShowSupportIcon = true)
		{
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeTop;
			_practiceView.InteractableChangeButton();
			if (isShowSupportIcon)
			{
				this.ShowSupportIconOnButton();
			}
			while (_state == TutorialPracticeState.PracticeTop)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
		}

		/// <summary>
		/// Requires exactly two non-null entries in the ground-area array. The check runs before
		/// the icon update each frame. DisplayFillterCancel is called first.
		/// </summary>
		private IEnumerator WaitTwoInGroundArea()
		{
			this.ShowSupportIconOnChara(1);
			bool isTouchChara = false;
			_footerInfoBar.SetInfoText("2人を画面右下のグラウンドに移動させてください。");
			_controller.DisplayFillterCancel();
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.TwoInGroundArea;
			_practiceView.InteractableChangeButton();

			while (true)
			{
				SdCharaView[] viewArray = _controller.GetCharaViewArrayInGroundArea();
				if (viewArray != null)
				{
					int cnt = 0;
					for (int i = 0; i < viewArray.Length; i++)
					{
						if (viewArray[i] != null)
						{
							cnt++;
						}
					}
					if (cnt == 2)
					{
						break;
					}
				}
				if (isTouchChara)
				{
					if (!_controller.IsTouchChara)
					{
						isTouchChara = false;
						this.ShowSupportIconOnChara(1);
					}
				}
				else
				{
					if (_controller.IsTouchChara)
					{
						isTouchChara = true;
						_tutorialCharaView.HideSupportIcon();
					}
					else
					{
						MoveSupportIconOnChara(1);
					}
				}
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_tutorialCharaView.HideSupportIcon();
		}

		private IEnumerator WaitPracticeSelectDefenseWait()
		{
			_footerInfoBar.SetInfoText("練習内容を選択してください。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.PracticeSelectDefenseWait;
			_practiceView.InteractableChangeButton();
			this.ShowSupportIconOnDefenseButton();

			while (_state == TutorialPracticeState.PracticeSelectDefenseWait)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_footerInfoBar.SetInfoText("練習のチュートリアル中です。");
			_tutorialCharaView.HideSupportIcon();
		}

		private IEnumerator WaitLiitlePresentButton()
		{
			_footerInfoBar.SetInfoText("画面下の「差し入れ」ボタンを押してください。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.LittlePresentButton;
			_practiceView.InteractableChangeButton();
			this.ShowSupportIconOnLittlePresentButton();

			while (_state == TutorialPracticeState.LittlePresentButton)
			{
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// The pointer icon sits on the item until _isSelectItem turns true, then follows character
		/// 0. It returns to the item if the selection is cleared. The loop runs while either of the
		/// two present-character states is active.
		/// </summary>
		private IEnumerator WaitLiitlePresentChara(bool isTwoPerson = false)
		{
			this.ShowSupportIconOnItem();
			bool selectItem = false;
			_footerInfoBar.SetInfoText("差し入れするアイテムを選んでやいばに渡してあげてください。");
			_tutorialCharaView.Disable();
			if (!isTwoPerson)
			{
				_state = TutorialPracticeState.LittlePresentChara;
			}
			else
			{
				_state = TutorialPracticeState.LittlePresentChara2;
			}
			_practiceView.InteractableChangeButton();

			while (_state == TutorialPracticeState.LittlePresentChara ||
				_state == TutorialPracticeState.LittlePresentChara2)
			{
				if (selectItem)
				{
					if (!_isSelectItem)
					{
						selectItem = false;
						this.ShowSupportIconOnItem();
					}
					else
					{
						MoveSupportIconOnChara(0);
					}
				}
				else
				{
					if (_isSelectItem)
					{
						selectItem = true;
						this.ShowSupportIconOnChara(0);
					}
					else
					{
						MoveSupportIconOnItem();
					}
				}
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_tutorialCharaView.HideSupportIcon();
		}


		/// <summary>
		/// Points at the quantity button and hides the pointer at once when IsNewAllavoMap is true.
		/// In two-person mode it moves the icon to the button every frame until the state changes.
		/// </summary>
		private IEnumerator WaitLiitlePresentEnd(bool isTwoPerson = false)
		{
			this.ShowSupportIconOnLittlePresentNumButton();
			_footerInfoBar.SetInfoText("差し入れのチュートリアル中です。");
			_tutorialCharaView.Disable();
			if (GlobalData.Instance.IsNewAllavoMap())
			{
				_tutorialCharaView.HideSupportIcon();
			}
			_state = TutorialPracticeState.LittlePresentEnd;
			_practiceView.InteractableChangeButton();

			while (_state == TutorialPracticeState.LittlePresentEnd)
			{
				if (isTwoPerson)
				{
					MoveSupportIconOnLittlePresentNumButton();
				}
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.HideSupportIcon();
		}

		private IEnumerator WaitLiitlePresentCharaList()
		{
			this.ShowSupportIconOnCharaList();
			_footerInfoBar.SetInfoText("差し入れのチュートリアル中です。");
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.LittlePresentCharaList;
			_practiceView.InteractableChangeButton();

			while (_state == TutorialPracticeState.LittlePresentCharaList)
			{
				MoveSupportIconOnCharaList();
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.Enable();
			_tutorialCharaView.HideSupportIcon();
		}

		private IEnumerator WaitLiitlePresentTwoPersonChara()
		{
			this.ShowSupportIconOnTwoPersonCharaIcon();
			_footerInfoBar.SetInfoText("差し入れのチュートリアル中です。");
			_controller.DisplayFillterCancel();
			_tutorialCharaView.Disable();
			_state = TutorialPracticeState.LittlePresentTwoPersonChara;
			_practiceView.InteractableChangeButton();

			while (_state == TutorialPracticeState.LittlePresentTwoPersonChara)
			{
				MoveSupportIconOnTwoPersonCharaIcon();
				yield return null;
			}
			_state = TutorialPracticeState.Block;
			_practiceView.InteractableChangeButton();
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Uses post-increment: the first call at stage 41 looks up (41, 1) and leaves the index at
		/// 2.
		/// </summary>
		private string GetNextMessage(int progress)
		{
			string message = MasterDataManager.Instance.MasterTutorialMessage.FindMessage(progress, _tutorialProgressMessageIndex++);
			return message;
		}

		/// <summary>
		/// With automatic rotation, an x below -900 turns the icon to -135° and shifts it 140 to
		/// the right; any other x uses -45°. For example, x = -950 becomes -810.
		/// </summary>
		public void ShowSupportIcon(Vector3 pos, bool isAutoRotate = true)
		{
			if (!IsTutorial())
			{
				return;
			}
			if (isAutoRotate)
			{
				if (pos.x < -900)
				{
					_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
					pos.x += 140;
				}
				else
				{
					_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
				}
			}
			this._tutorialCharaView.ShowSupportIcon(pos, 1.0f);
		}

		/// <summary>
		/// Scales the character's local position by 0.67 and offsets it by (-70, +80). A character
		/// at (300, -200) gives (201, -134) and then (131, -54). The icon is then placed through
		/// ShowSupportIcon's -900 threshold.
		/// </summary>
		public void ShowSupportIconOnChara(int charaIndex)
		{
			if (!IsTutorial())
			{
				return;
			}
			Transform charaTransform = this._controller.GetCharaTransform(charaIndex);
			Vector3 pos = charaTransform.localPosition * 0.67f;
			pos.x -= 70;
			pos.y += 80;

			ShowSupportIcon(pos);
		}

		/// <summary>
		/// Uses the same position formula as ShowSupportIconOnChara but flips the rotation at x
		/// below -400 instead of -900. It also moves the existing icon rather than showing it
		/// again.
		/// </summary>
		public void MoveSupportIconOnChara(int charaIndex)
		{
			if (!IsTutorial())
			{
				return;
			}
			Transform charaTransform = this._controller.GetCharaTransform(charaIndex);
			Vector3 pos = charaTransform.localPosition * 0.67f;
			pos.x -= 70;
			pos.y += 80;

			if (pos.x < -400)
			{
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
				pos.x += 140;
			}
			else
			{
				_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
			}
			this._tutorialCharaView.MoveSupportIcon(pos);
		}

		/// <summary>
		/// Rotation is set here and automatic rotation is turned off, so the -90° angle is kept.
		/// </summary>
		public void ShowSupportIconOnGround()
		{
			if (!IsTutorial())
			{
				return;
			}
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -90));
			ShowSupportIcon(new Vector3(229, -124), false);
		}

		/// <summary>
		/// Offsets the button's world position in world units. Returns while the state is Block. In
		/// stage 11 the call after WaitPracticeResult therefore shows nothing, and the icon appears
		/// once WaitPracticeTop sets PracticeTop and calls this again.
		/// </summary>
		public void ShowSupportIconOnButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			if (_state == TutorialPracticeState.Block)
			{
				return;
			}
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
			Vector3 pos = _tutorialTargetPracticeStartButton.position;
			pos.x -= 1.3f;
			pos.y += 0.65f;
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void ShowSupportIconOnShootButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			if (_state == TutorialPracticeState.Block)
			{
				return;
			}
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
			Vector3 pos = _tutorialTargetPracticeShootButton.position;

			pos.x -= 1.3f;
			pos.y += 0.65f;
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void ShowSupportIconOnDefenseButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			if (_state == TutorialPracticeState.Block)
			{
				return;
			}
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
			Vector3 pos = _tutorialTargetPracticeDefenseButton.position;

			pos.x -= 1.3f;
			pos.y += 0.65f;
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		/// <summary>
		/// Unlike the three button variants above, the present variants do not check for Block.
		/// </summary>
		public void ShowSupportIconOnLittlePresentButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentButton.position;
			pos.x -= 0.65f;
			pos.y += 0.65f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -45));
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void ShowSupportIconOnItem()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentItem.position;
			pos.x -= 0.65f;
			pos.y += 0.85f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void MoveSupportIconOnItem()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentItem.position;
			pos.x += 1.15f;
			pos.y += 1.15f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
			_tutorialCharaView.MoveSupportIcon(pos, false);
		}

		public void ShowSupportIconOnLittlePresentNumButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentNumButton.position;
			pos.x += 0.9f;
			pos.y += 0.72f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void MoveSupportIconOnLittlePresentNumButton()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentNumButton.position;
			pos.x += 0.9f;
			pos.y += 0.72f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, -135));
			_tutorialCharaView.MoveSupportIcon(pos, false);
		}

		public void ShowSupportIconOnCharaList()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentCharaListButton.position;
			pos.x += 0.7f;
			pos.y -= 0.62f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, 135));
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void MoveSupportIconOnCharaList()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentCharaListButton.position;
			pos.x += 0.7f;
			pos.y -= 0.62f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, 135));
			_tutorialCharaView.MoveSupportIcon(pos, false);
		}

		public void ShowSupportIconOnTwoPersonCharaIcon()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentCharaIcon.position;
			pos.x += 1.3f;
			pos.y -= 1.3f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, 135));
			_tutorialCharaView.ShowSupportIcon(pos, 1.0f, false);
		}

		public void MoveSupportIconOnTwoPersonCharaIcon()
		{
			if (!IsTutorial())
			{
				return;
			}
			Vector3 pos = _tutorialTargetLittlePresentCharaIcon.position;
			pos.x += 1.3f;
			pos.y -= 1.3f;
			_tutorialCharaView.SetSupportIconRotate(new Vector3(0, 0, 135));
			_tutorialCharaView.MoveSupportIcon(pos, false);
		}

		public void HideSupportIcon()
		{
			if (!IsTutorial())
			{
				return;
			}
			_tutorialCharaView.HideSupportIcon();
		}

		/// <summary>
		/// Called from outside to report whether an item is being held. WaitLiitlePresentChara
		/// reads the value each frame.
		/// </summary>
		public void SetSelectItemFlg(bool flg)
		{
			_isSelectItem = flg;
		}

		public void OnLittlePresentCharaTutorial()
		{
			this._practiceView.OnLittlePresentCharaTutorial();
		}

		/// <summary>
		/// Only acts in the matching state. Setting Block ends the wait loop in
		/// WaitLiitlePresentCharaList.
		/// </summary>
		public void OnLittlePresentCharaListTutorial()
		{
			if (_state == TutorialPracticeState.LittlePresentCharaList)
			{
				_state = TutorialPracticeState.Block;
			}
		}

		/// <summary>
		/// Only acts in the matching state. Setting Block ends the wait loop in
		/// WaitLiitlePresentTwoPersonChara.
		/// </summary>
		public void OnLittlePresenttwoPersonCharaTutorial()
		{
			if (_state == TutorialPracticeState.LittlePresentTwoPersonChara)
			{
				_state = TutorialPracticeState.Block;
			}
		}

		#endregion
	}
}
