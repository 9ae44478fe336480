/*
 * Drives the clubroom screen. Start shows the loading overlay, builds the global menu and runs
 * base initialization. It then reads a serial code from URL scheme data and calls the clubroom
 * load API only while the clubroom update flag is 1. After that it loads BGM, background and view
 * assets, refreshes the user displays and hides the overlay. The API callback only stores flags
 * and popup contents; CroutineInformation later shows news, store review and serial-code results
 * in that order, then sets _isReady, which the new-member coroutines poll. Update starts the
 * tutorial flow once, after Start has set _initialized.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Emblem;
using Allavo.Domain.Story;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Clubroom;
using Allavo.Infrastructure.WebAPI.News;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.View;
using Allavo.View.Chara;
using Allavo.View.Clubroom;
using Allavo.View.Common;
using Allavo.View.Gadget;

namespace Allavo.Scene
{
	/// <summary>
	/// クラブルームシーン
	/// </summary>
	public class ClubroomScene : SceneBase

	{
		#region フィールド

		//// uGUI

		/// <summary> メインカメラ </summary>
		[SerializeField]
		Camera _mainCamera;

		/// <summary> 背景のキャンバス </summary>
		[SerializeField]
		private Canvas _canvas;

		/// <summary> 背景画像 </summary>
		[SerializeField]
		Image _bgImage;

		/// <summary> ユーザーランク表示View </summary>
		[SerializeField]
		private UserRankView _userRankView;

		/// <summary> ユーザーCP表示View </summary>
		[SerializeField]
		private UserCPView _userCPView;

		/// <summary> ユーザーSStar表示View </summary>
		[SerializeField]
		private UserSStarView _userSStarView;

		/// <summary> チュートリアル用マスク </summary>
		[SerializeField]
		GameObject _tutorialMask;

		/// <summary> グローバルメニュー親 </summary>
		[SerializeField]
		Transform _globalMenuParent;

		/// <summary> グローバルメニュー </summary>
		private GlobalMenuView _globalMenuView;

		/// <summary> ユーザーステータスView </summary>
		private UserStatusView _userStatusView;

		/// <summary> クラブルーム上右端・キャラクターのView </summary>
		[SerializeField]
		private ClubroomCharaView _clubroomCharaView;

		/// <summary> クラブルーム上左端・ストーリーのView </summary>
		[SerializeField]
		StoryView _storyView;

		/// <summary> 画面下部テキストView </summary>
		[SerializeField]
		FooterInfoBar _footerInfoBar;

		/// <summary> クラブルーム新キャラ情報画面View </summary>
		[SerializeField]
		MemberJoinPopUpWindowView _memberJoinPopUpWindow;

		/// <summary> クラブルーム情報バーView </summary>
		[SerializeField]
		BandMemberJoinInfoBar _bandMemberJoinInfoBar;

		/// <summary> メインメニュー </summary>
		[SerializeField]
		GameObject _mainMenu;

		/// <summary> ニュースView </summary>
		[SerializeField]
		NewsView _newsView;

		/// <summary> 投稿アイコン表示 </summary>
		[SerializeField]
		GameObject _postImageObject;

		/// <summary> 投稿アイコン表示テキスト </summary>
		[SerializeField]
		Text _postNumText;

		/// <summary> 挑戦アイコン表示ボタン </summary>
		[SerializeField]
		GameObject _challengeButtonObject;

		/// <summary> 挑戦アイコン表示 </summary>
		[SerializeField]
		GameObject _challengeImageObject;

		/// <summary> 挑戦アイコン表示テキスト </summary>
		[SerializeField]
		Text _challengeNumText;

		/// <summary> デイリーガチャアイコン表示 </summary>
		[SerializeField]
		GameObject _dailyGachaImageObject;

		/// <summary> ユーザーステータスプレハブ </summary>
		[SerializeField]
		GameObject _UserStatusViewPrefab;

		/// <summary> ストアレビュー表示ダイアログ </summary>
		private StoreReviewPopupWindow _storeReviewPopupWindow;

		/// <summary> ゲット演出表示ウィンドウ </summary>
		[SerializeField]
		ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindow;

		/// <summary> シリアルコード利用結果ウィンドウ </summary>
		private PopUpWindow _codeResultPopupWindow;

		/// <summary> ユーザー名変更View プレハブ </summary>
		[SerializeField]
		GameObject _userNameChangeViewPrefab;

		/// <summary> 章キー獲得確認ウィンドウ </summary>
		[SerializeField]
		PopUpWindow _chapterKeyTipsPopupWindow;

		//// データ

		/// <summary> エンブレム通知 </summary>
		private EmblemNotice _emblemNotice;

		/// <summary> ニュース演出表示flg </summary>
		private bool _showNewsFlg = false;

		/// <summary> ストアレビュー演出表示flg </summary>
		private bool _showStoreReviewFlg = false;

		/// <summary> シリアルコード処理表示flg </summary>
		private bool _showCodeResultFlg = false;

		/// <summary> 初期化完了flg </summary>
		private bool _isReady;

		/// <summary> キャラ追加flg </summary>
		private bool _isMemberJoin;

		/// <summary> シリアルコードID </summary>
		string _serialCodeId;

		/// <summary> シリアルコードパラメーター </summary>
		string _serialCodeParam;

		/// <summary> シリアルコード利用結果 </summary>
		private int _serialCodeResult = -1;

		/// <summary> 初期化済みのフラグ </summary>
		private bool _initialized;

		//// チュートリアル

		/// <summary> チュートリアル:メインストーリー誘導View プレハブ </summary>

		[SerializeField]
		GameObject _mainStoryInductionViewPrefab;

		/// <summary> チュートリアル初期化済みのフラグ </summary>
		private bool _tutorialInitialized;

		#endregion // フィールド

		#region プロパティ

		/// <summary>
		/// Background canvas; the name-change and main-story induction views are instantiated under
		/// it.
		/// </summary>
		public Canvas Canvas
		{
			get { return this._canvas;}
		}

		/// <summary>
		/// シーン開始時の初期化処理
		/// </summary>
		/// <returns></returns>
		IEnumerator Start()
		{
			// The overlay stays up through every yield below and is hidden near the end of Start
			// with Hide(0.5f).
			Loading loading = SingletonMonoBehaviour<Loading>.Instance;
			loading.Show(0.0f);

			// グローバルメニュー
			if (this._globalMenuView == null)
			{
				// Built only when no global menu exists yet, so re-running this block does not
				// duplicate it; its menu button is then moved onto the story view.
				GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				this._globalMenuView = UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, this._globalMenuParent, false);
				this._globalMenuView.Initialize();
				// グローバルメニューボタンの配置をストーリービュー上にする
				this._globalMenuView.MenuButton.transform.SetParent(this._storyView.GlobalMenuParent);
			}
			// The main menu stays inactive until loading has finished, when it is turned back on.
			this._mainMenu.SetActive(false);

			// Base initialization must complete before popups are prepared or URL scheme data is
			// read.
			yield return base.Initialize();

			// Initialized before the load API runs, because its callback may fill this window with
			// serial-code rewards.
			this._resultGetObjectPopUpWindow.Init();


			//　シリアルコード処理開始　
			if (URLSchemeReader.ExistURLSchemeData())
			{
				// A serial code needs both the "id" and "param" scheme values; if either is empty,
				// no code is sent.
				string serialCodeId = URLSchemeReader.GetURLSchemeParam("id");
				string serialCodeParam = URLSchemeReader.GetURLSchemeParam("param");
				if (!string.IsNullOrEmpty(serialCodeId) && !string.IsNullOrEmpty(serialCodeParam))
				{
					// Only an id different from the last checked one forces a load (flag 1).
					// Example: CheckedSchemeId "5" with URL id "5" leaves both fields null, so the
					// same code is not sent again.
					string schemeId = GlobalData.Instance.CheckedSchemeId;
					if (schemeId != serialCodeId)
					{
						GlobalData.Instance.UpdateClubroomUpdateFlag(1, true);
						this._serialCodeId = serialCodeId;
						this._serialCodeParam = serialCodeParam;
					}
				}
			}
			//　シリアルコード処理終了

			// クラブルーム初回アクセス時の処理　
			if (GlobalData.Instance.ClubroomUpdateFlag == 1)
			{
				// Runs only when the update flag is 1; the callback sets it back to 0, so later
				// visits skip the request until something sets it again.
				yield return this.CoroutineRequestClubroomLoadAPI();
			}

			CriAudioAssetManager criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
			// BGM loading runs in parallel with the steps below and is awaited with WaitUntil
			// before playback.
			StartCoroutine(criAssetManager.LoadBGM((int)BGM.CLUBROOM));

			this._memberJoinPopUpWindow.Initialize();

			//　エンブレム処理開始　
			this._emblemNotice = new EmblemNotice();
			// The emblem notice is prepared now but only displayed later, by CroutineInformation
			// or TutorialStep.
			this._emblemNotice.SetNoticeEmblem(EmblemConditionId.LOGIN_NUM);
			this._emblemNotice.SetNoticeEmblemClubroom();
			this._emblemNotice.Prep(this._canvas.transform);
			//エンブレム処理終了

			StoryUser storyUser = GlobalData.Instance.StoryUser;
			// A positive AddCharacterId means a member just joined. The popup coroutine waits for
			// IsReady, and the id is reset to -1 so it is shown only once.
			if (storyUser.AddCharacterId > 0)
			{
				StartCoroutine(this.ShowJoinMemberWindow(storyUser.AddCharacterId));
				storyUser.SetAddCharacterId(-1);
			}
			else
			{
				// With no pending member there is nothing to wait for, so the join step counts as
				// done immediately.
				this._isMemberJoin = true;
			}
			this._clubroomCharaView.Initialize();
			this._storyView.Initialize(this);
			// LoadAsset runs after both views are initialized, since it calls their LoadAsset
			// methods.
			yield return StartCoroutine(LoadAsset());

			//ユーザー情報更新
			this._userCPView.Refresh();
			this._userSStarView.Refresh();
			UpdateUserInfo();

			this._footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());
			// The footer text comes from the list that the load API callback may just have
			// replaced.
			this._footerInfoBar.SetInfoText(GlobalData.Instance.ClubroomFooterBarTextList.GetFooterBarTextString());
			// アイコンバッジの表示更新
			this.ShowIconBadge();

			// Playback below needs the CLUBROOM BGM loaded first.
			yield return new WaitUntil(criAssetManager.IsLoaded);

			// Already playing CLUBROOM BGM (e.g. when returning from a scene that kept it) is left
			// running rather than restarted.
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM((int)BGM.CLUBROOM))
			{
				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM((int)BGM.CLUBROOM);
			}

			loading.Hide(0.5f);
			this._mainMenu.SetActive(true);

			// チュートリアル:メインストーリー誘導 表示判定
			if (GlobalData.Instance.UserSaveList.isSave(1))
			{
				// Save id 1 must be set and progress must equal 99 for the information sequence to
				// run. _isReady is assigned only inside that sequence, so the member popup and
				// info bar keep waiting when this branch is skipped.
				UserTutorial tutorial = GlobalData.Instance.UserTutorial;
				if (tutorial.Progress == 99)
				{
					StartCoroutine(this.CroutineInformation());
				}
			}

			// Set after every yield in Start, so Update cannot start the tutorial before loading
			// finishes.
			this._initialized = true;
		}

		#endregion // プロパティ

		#region メソッド

		/// <summary>
		/// 更新処理
		/// </summary>
		void Update()
		{
			// Update does nothing while Start is still running.
			if (!this._initialized)
			{
				return;
			}
			// UpdateTutorial starts TutorialStep on the first initialized frame only.
			this.UpdateTutorial();
		}

		/// <summary>
		/// 「シーン終端での共通の処理を行う
		/// </summary>
		public override void OnSceneEnd()
		{
			// 処理中のキャラボイスを破棄
			this._clubroomCharaView.OffVoiceCoroutine();

			// 処理中のキャラボイスを破棄
			Singleton<AudioManager>.Instance.StopAllVOICE();

			// 親クラスの終了処理
			base.OnSceneEnd();
		}

		/// <summary>
		/// クラブルームで必要なアセットの読み込み
		/// </summary>
		/// <returns></returns>
		IEnumerator LoadAsset()
		{
			// Resolves the background for the Ground base id; the callback assigns the sprite when
			// the asset arrives. Background, character and story assets load strictly one after
			// another.
			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(BgBaseId.Ground);
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(
				bgId,
				(asset) => { this._bgImage.sprite = asset; });

			yield return this._clubroomCharaView.LoadAsset();
			yield return this._storyView.LoadAsset();
		}

		/// <summary>
		/// クラブルーム読み込みAPI通信
		/// </summary>
		/// <returns></returns>
		private IEnumerator CoroutineRequestClubroomLoadAPI()
		{
			// The code is attached only when both fields are set and the id parses as an int.
			// Example: "12" sends codeId 12; "abc" sends a request without any code.
			var requestParam = new ClubroomLoadAPIRequest();
			if(!string.IsNullOrEmpty(this._serialCodeId) && !string.IsNullOrEmpty(this._serialCodeParam))
			{
				int codeId;
				if (int.TryParse(this._serialCodeId, out codeId))
				{
					requestParam.codeId = codeId;
					requestParam.code = this._serialCodeParam;
				}
			}
			var api = new ClubroomLoadAPI();
			api.Request(requestParam,
				(response) =>
				{
					GlobalData globalData = GlobalData.Instance;

					//シリアルコード利用済みチェック　
					globalData.SetCheckedSchemeId(this._serialCodeId);

					// codeResult -1 means no code was handled. Any other value removes the URL
					// scheme data and queues a result popup; 0 is treated as success with rewards.
					this._serialCodeResult = response.codeResult;
					if (this._serialCodeResult != -1)
					{
						URLSchemeReader.DeleteURLSchemeData();
						// The verbatim string @"\n" is a backslash followed by n, so literal "\n"
						// sequences are removed from the message, not real newlines.
						string message = response.codeMessage.Replace(@"\n",string.Empty);
						if (this._serialCodeResult == 0)
						{	
							// The reward window is cleared before the new rewards are added so
							// earlier rewards do not remain; it is shown later by
							// CroutineInformation.
							this._resultGetObjectPopUpWindow.ClearnUp();
							this._resultGetObjectPopUpWindow.Adds(response.codeRewardObjects);
							this._resultGetObjectPopUpWindow.SetPostData(this, message);
						}
						else
						{

							// Created lazily on the first failed code and reused afterwards, with
							// scale and position reset under the canvas.
							if (this._codeResultPopupWindow == null)
							{
								GameObject _popup = Resources.Load("Prefabs/Gadget/PopUp") as GameObject;
								this._codeResultPopupWindow = UIUtil.Instantiate<PopUpWindow>(_popup, this._canvas.transform, false);
								this._codeResultPopupWindow.transform.localScale = Vector3.one;
								this._codeResultPopupWindow.transform.localPosition = Vector3.zero;
							}

							this._codeResultPopupWindow.Initialize();
							this._codeResultPopupWindow.SetButtonOne(true);
							// Closing only hides the popup; CroutineInformation polls its
							// activeSelf to continue.
							this._codeResultPopupWindow.SetCloseOnClickCallback(() =>
							{
								// ポップアップ非表示
								this._codeResultPopupWindow.UpdatePopUp(false);
							});
							this._codeResultPopupWindow.SetWindowText(message, 20);
						}

						this._showCodeResultFlg = true;
					}
					//シリアルコード処理終了

					#region お知らせ演出処理

					if (response.masterNewses != null && response.masterNewses.Length > 0)
					{
						// Reset only when the response has news; an empty or null list leaves the
						// flag unchanged.
						this._showNewsFlg = false;

						// お知らせIDの小さい物が古い情報
						int lastNewsId = globalData.LastNewsId;
                        MasterNewsResponse[] responses = response.masterNewses;
						responses.Sort((c) => { return c.newsId; }, true);
						// After sorting by newsId with the flag true, element 0 is taken as the
						// latest id. Example: stored 40, first 42 → store 42 and show news; stored
						// 42 → no news.
						int updateLastId = responses[0].newsId;
						if (lastNewsId != updateLastId)
						{
							// 保持しているお知らせIDと並べ替え後の先頭のお知らせIDが異なる場合はお知らせを表示
							globalData.UpdateLastNewsID(updateLastId);
							this._showNewsFlg = true;
						}
					}

					#endregion // お知らせ演出処理

					#region バナー更新処理

					// Banner, footer and challenge data are replaced only when the response
					// includes them, so a null array keeps the cached data.
					if (response.masterBanners != null)
					{
						globalData.MasterBannerList.UpdateResponses(response.masterBanners);
					}

					#endregion // バナー更新処理

					#region フッターバーテキスト リスト更新

					if (response.footerBarTexts != null)
					{
						globalData.ClubroomFooterBarTextList.UpdateResponses(response.footerBarTexts);
					}

					#endregion // フッターバーテキスト リスト更新

					#region 挑戦 更新処理

					if (response.challenges != null)
					{
						globalData.UpdateChallenges(response.challenges);
					}

					#endregion // 挑戦 更新処理

					#region ストアレビュー処理

					// The review is offered only when the server asks (1) and the STORE_REVIEW
					// save id is not yet recorded.
					if (response.showStoreReview == 1 && !GlobalData.Instance.UserSaveList.isSave((int) SaveId.STORE_REVIEW))
					{
						this._showStoreReviewFlg = true;
					}

					#endregion // ストアレビュー処理

					//通信処理終了時点で保持しているエンブレム情報をを通知有り→なしに更新　
					globalData.EmblemList.UpdateEmblems(response.emblems);

					//通知のエンブレム情報を保存　
					globalData.EmblemList.UpdateNoticeEmblem(response.emblems);

					// Clearing the flag here makes the next Start skip this API call.
					globalData.UpdateClubroomUpdateFlag(0, true);
				});

			// Start resumes only once IsCompleted turns true, polled every frame.
			while (!api.IsCompleted)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// 新キャラポップアップ表示処理
		/// </summary>
		/// <param name="charaId"></param>
		/// <returns></returns>
		private IEnumerator ShowJoinMemberWindow(int charaId)
		{
			//clubRoomが準備できるまで待つ。
			while (!IsReady())
			{
				// Waits for CroutineInformation to finish its popups before this one appears.
				yield return null;
			}
			// The member data must be loaded before the popup texts and buttons are configured.
			yield return this._memberJoinPopUpWindow.SetJoinMember(charaId);
			this._memberJoinPopUpWindow.SetButtonOne(true);
			this._memberJoinPopUpWindow.SetWindowText(string.Empty, 20);
			this._memberJoinPopUpWindow.SetCloseButtonText("閉じる", 20);
			this._memberJoinPopUpWindow.SetCloseOnClickCallback(() =>
			{
				// ポップアップ非表示
				this._memberJoinPopUpWindow.UpdatePopUp(false);
				// With the new map the join step ends on close. Otherwise the Saiko character
				// first shows the chapter key tips and ends the join step only when that window
				// closes; any other character ends it immediately.
				if (GlobalData.Instance.IsNewAllavoMap())
				{
					this._isMemberJoin = true;
				}
				else
				{
					// 紗子の場合
					if (charaId == (int)ClubroomCharaType.Saiko)
					{
						this._chapterKeyTipsPopupWindow.Initialize();
						this._chapterKeyTipsPopupWindow.SetButtonOne(true);
						this._chapterKeyTipsPopupWindow.SetCloseOnClickCallback(
							() =>
							{
								this._chapterKeyTipsPopupWindow.UpdatePopUp(false);
								this._isMemberJoin = true;
							});
						this._chapterKeyTipsPopupWindow.UpdatePopUp(true);
					}
					else
					{
						this._isMemberJoin = true;
					}
				}
			});
			// The popup is shown only after the close callback is in place.
			this._memberJoinPopUpWindow.UpdatePopUp(true);
		}

		/// <summary>
		/// 新キャラInfoBar表示処理
		/// </summary>
		/// <param name="charaId"></param>
		/// <returns></returns>
		private IEnumerator ShowInfobar(int charaId)
		{
			//clubRoomが準備できるまで待つ。
			while (!IsReady())
			{
				// Same readiness wait as the join popup.
				yield return null;
			}
			yield return this._bandMemberJoinInfoBar.Setup(charaId);
			this._bandMemberJoinInfoBar.ShowBandInfoBar();
			// The join step ends only after the band info bar is no longer shown.
			while (this._bandMemberJoinInfoBar.IsShowBand())
			{
				yield return null;
			}
			this._isMemberJoin = true;
		}

		/// <summary>
		/// ユーザー情報更新
		/// </summary>
		private void UpdateUserInfo()
		{
			//// ランクのレンダリング

			User user = GlobalData.Instance.User;
			// Rank and strategy points are read from GlobalData. The user status view's close
			// callback also calls this so the display matches any changes.
			this._userRankView.UpdateUserRankText(user.Rank);

			// ストラテジーポイント更新
			int strategy = GlobalData.Instance.Strategy.StrategyPoint;
			this._userRankView.UpdateStrategy(strategy);
		}

		/// <summary>
		/// ミニゲームボタンを押したときの処理
		/// </summary>
		public void OnClickPracticeButton()
		{
			// Each navigation button plays the GUI1 sound effect before loading its scene.
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);
			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Practice", false);
		}

		/// <summary>
		/// バンド編成ボタンを押したときの処理
		/// </summary>
		public void OnClickTeamEditButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("TeamEdit", false);
		}

		/// <summary>
		/// クラブ一覧ボタンを押したときの処理
		/// </summary>
		public void OnClickClubMemberListButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("ClubMemberList", false);
		}

		/// <summary>
		/// 絆マップボタンを押したときの処理
		/// </summary>
		public void OnClickAllavoMapButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("AllavoMap", false);
		}

		/// <summary>
		/// ガチャボタンを押したときの処理
		/// </summary>
		public void OnClickGachaButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Gacha", false);
		}

		/// <summary>
		/// ユーザランクボタンを押したときの処理
		/// </summary>
		public void OnClickUserRankButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			if (this._userStatusView == null)
			{
				// Created on first use and reused; each Show passes a callback that refreshes the
				// rank display when the view closes.
				this._userStatusView = UIUtil.Instantiate<UserStatusView>(this._UserStatusViewPrefab, this._canvas.transform, false);
			}

			this._userStatusView.Show(() =>
			{
				this.UpdateUserInfo();
			});
		}

		/// <summary>
		/// ユーザ投稿ボタンを押したときの処理
		/// </summary>
		public void OnClickPostButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Post", false);
		}

		/// <summary>
		/// アルバムボタンを押したときの処理
		/// </summary>
		public void OnClickAlbumButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Album", false);
		}

		/// <summary>
		/// チャレンジボタンを押したときの処理
		/// </summary>
		public void OnClickChallengeButton()
		{
			Singleton<AudioManager>.Instance.PlaySE((int)SE.GUI1);

			// チュートリアル
			UserTutorial tutorial = GlobalData.Instance.UserTutorial;
			// At the CHALLENGE tutorial step, progress is reported to the server first. The next
			// scene then comes from the master record for the progress value the response returns;
			// outside that step the Challenge scene loads directly.
			if (tutorial.Progress == (int)TutorialProgress.CHALLENGE)
			{
				var request = new TutorialUpdateAPIRequest();
				// 要求パラメータの設定
				request.progress = (int)TutorialProgress.CHALLENGE;
				var api = new TutorialUpdateAPI();
				api.Request(request,
					(response) =>
					{
						GlobalData globalData = GlobalData.Instance;
						globalData.UpdateUserTutorial(response.tutorial);
						// Tracks the tutorial challenge event with Tapjoy once the update
						// succeeds.
						AdvertiseTapjoy.GetInstance().TrackEvent(
							AdvertiseTapjoy.CATEGORY_ALLAVO,
							"tutorial_challenge_1",
							1);
						MasterTutorialProgressRecord progress = Singleton<MasterDataManager>.Instance.MasterTutorialProgress.Find(globalData.UserTutorial.Progress);
						SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene(progress.scene_name, false);
					});
			}
			else
			{
				SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Challenge", false);
			}
		}

		/// <summary>
		/// ストアレビューダイアログを表示
		/// </summary>
		public void ShowStoreReviewDialog()
		{
			if (this._storeReviewPopupWindow == null)
			{
				// Built lazily with this scene and canvas, then reused.
				this._storeReviewPopupWindow = new StoreReviewPopupWindow(this, this._canvas);
			}
			this._storeReviewPopupWindow.Show();
		}

		/// <summary>
		/// 各情報処理の終了判定
		/// </summary>
		/// <returns></returns>
		public bool IsReady()
		{
			// Set only at the end of the popup sequence in CroutineInformation.
			return this._isReady;
		}

		/// <summary>
		/// メンバー追加が終わったかどうかを判定
		/// </summary>
		/// <returns></returns>
		public bool IsMemberJoin()
		{
			// True once no member popup is pending or its close chain has finished.
			return this._isMemberJoin;
		}

		/// <summary>
		/// お知らせ表示コルーチン
		/// </summary>
		private IEnumerator CroutineInformation()
		{
			//　ニュースの表示フラグがtrueの場合　
			if (this._showNewsFlg)
			{
				// Each popup blocks the next: news, store review, serial-code result, then
				// readiness, emblems and voice.
				this._newsView.OpenWebViewWindow();
				while (this._newsView.IsActive())
				{
					yield return 0;
				}
			}

			//　ストアレビューの表示フラグがtrueの場合　
			if (this._showStoreReviewFlg)
			{
				// The STORE_REVIEW save is recorded before the dialog opens, so the load
				// callback's isSave check suppresses it next time.
				yield return this.StartCoroutine(this.CoroutineRequestUserSaveAPI((int) SaveId.STORE_REVIEW));

				this.ShowStoreReviewDialog();
				while (this._storeReviewPopupWindow.IsActive)
				{
					yield return 0;
				}
				this._showStoreReviewFlg = false;
			}

			//　シリアルコード通知の表示フラグがtrueの場合　
			if (this._showCodeResultFlg)
			{
				// Result 0 opens the reward window filled in the API callback; any other result
				// opens the message popup created there.
				if (this._serialCodeResult == 0)
				{
					this._resultGetObjectPopUpWindow.UpdatePopUp(true);

					//クリボタンを押すまで待機
					while (this._resultGetObjectPopUpWindow.gameObject.activeSelf)
					{
						yield return 0;
					}
				}
				else
				{
					this._codeResultPopupWindow.UpdatePopUp(true);
					//クリボタンを押すまで待機
					while (this._codeResultPopupWindow.gameObject.activeSelf)
					{
						yield return 0;
					}
				}
			}
			// Readiness is raised before the emblem wait, so the member popup may appear while the
			// rest of this sequence runs.
			this._isReady = true;

			//　この通知表示の画面待機処理に入ってきた時点で既に表示中だった場合に、待つ必要があるのでここに書く。
			while (this._storyView.IsBandInfoBar)
			{
				// A band info bar already visible when this point is reached must finish before
				// emblems are shown.
				yield return 0;
			}

			//　エンブレムの表示処理
			this._emblemNotice.Show();
			//　エンブレムの表示終了を待つ
			while (this._emblemNotice.IsNotice)
			{
				// The character voice plays only after the emblem notice has closed.
				yield return 0;
			}
			//　ここまで来たらパパパポーンのタイミングでキャラボイスが出力されるようにします
			this._clubroomCharaView.PlayCharaVoice();
		}

		#region アイコンバッジ

		/// <summary>
		/// アイコンバッジの表示切り替え
		/// </summary>
		private void ShowIconBadge()
		{
			// 各アイコンバッジ非表示
			this._postImageObject.SetActive(false);
			// All badges are hidden first so stale ones clear; with no GlobalMenu data they stay
			// hidden.
			this._challengeImageObject.SetActive(false);
			this._dailyGachaImageObject.SetActive(false);

			GlobalMenu globalMenu = GlobalData.Instance.GlobalMenu;
			if (globalMenu == null)
			{
				return;
			}
			// 各アイコン表示対応
			string postMesage = globalMenu.GetPostNumText();
			if (!string.IsNullOrEmpty(postMesage))
			{
				this._postImageObject.SetActive(true);
				// Post and challenge badges appear only for non-empty count text, which is copied
				// into their labels.
				this._postNumText.text = postMesage;
			}
			string challengeMesage = globalMenu.GetChallengeNumText();
			if (!string.IsNullOrEmpty(challengeMesage))
			{
				// 挑戦ボタン対応
				this._challengeImageObject.SetActive(true);
				this._challengeNumText.text = challengeMesage;
			}
			bool isDailyGacha = globalMenu.IsDailyGacha;
			if (isDailyGacha)
			{
				// The daily gacha badge has no text, only visibility.
				this._dailyGachaImageObject.SetActive(true);
			}
		}

		#endregion // アイコンバッジ

		#region 絆ボイス

		/// <summary>
		/// クラブルーム上右のキャラボイス再生
		/// </summary>
		public void PlayClubroomCharaVoice()
		{
			// Public entry point for playing the top-right character's voice.
			this._clubroomCharaView.PlayCharaVoice();
		}

		#endregion // 絆ボイス

		#region チュートリアル

		/// <summary>
		/// チュートリアルの更新処理
		/// </summary>
		public void UpdateTutorial()
		{
			if (!this._tutorialInitialized)
			{
				// The flag keeps TutorialStep from being started more than once per scene
				// instance.
				StartCoroutine(TutorialStep());
				this._tutorialInitialized = true;
			}
		}

		/// <summary>
		/// チュートリアルフロー
		/// </summary>
		IEnumerator TutorialStep()
		{
			UserNameChangeView userNameChangeView = null;
			UserSaveList userSaveList = GlobalData.Instance.UserSaveList;
			// ユーザー名変更済みでない場合は強制的に変更させる
			if(!userSaveList.isSave((int)SaveId.FIRST_CLUBROOM))
			{
				// Runs only before FIRST_CLUBROOM is saved. The name-change view is forced and
				// waited on until closed.
				userNameChangeView = this.ShowUserNameChangeView();
				while (userNameChangeView.IsShow)
				{
					yield return null;
				}
				// The induction save id is recorded before the view is shown, so it is not offered
				// again.
				if(!userSaveList.isSave((int)SaveId.MAIN_STORY_INDUCTION))
				{
					yield return this.StartCoroutine(this.CoroutineRequestUserSaveAPI((int)SaveId.MAIN_STORY_INDUCTION));
					yield return this.StartCoroutine(this.ShowMainStoryInductionView());
				}
				// エンブレム処理開始　
				this._emblemNotice.Show();
				// Shows the prepared emblem notice and waits until it is finished.
				while (this._emblemNotice.IsNotice)
				{
					yield return null;
				}
				// エンブレム処理終了
			}
		}

		/// <summary>
		/// ユーザーセーブAPI通信
		/// </summary>
		/// <param name="saveId"></param>
		/// <returns></returns>
		private IEnumerator CoroutineRequestUserSaveAPI(int saveId)
		{
			var requestParam = new UserSaveIdAPIRequest();
			var api = new UserSaveIdAPI();
			// The save id is set before the request. The callback writes the returned save record
			// into UserSaveList, and callers wait until the API completes.
			requestParam.saveId = saveId;
			api.Request(requestParam,
				(response) =>
				{
					GlobalData globalData = GlobalData.Instance;
					UserSaveResponse userSaveIdResponse = response.userSaveIdResponse;
					globalData.UserSaveList.UpdateUserSave(userSaveIdResponse);
				});

			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		///  ユーザー名変更Viewをキャンバスに表示
		/// </summary>
		/// <returns></returns>
		public UserNameChangeView ShowUserNameChangeView()
		{
			// Each call instantiates a new view under the canvas; callers poll IsShow to know when
			// it closes.
			UserNameChangeView view = UIUtil.Instantiate<UserNameChangeView>(this._userNameChangeViewPrefab, this.Canvas.transform, false);
			view.Show(false);
			return view;
		}

		/// <summary>
		/// 「メインストーリー誘導画面」をキャンバスに表示
		/// </summary>
		/// <returns></returns>
		public IEnumerator ShowMainStoryInductionView()
		{
			// The view receives this scene. The coroutine ends once the view's GameObject is
			// deactivated.
			MainStoryInductionView view = UIUtil.Instantiate<MainStoryInductionView>(this._mainStoryInductionViewPrefab, this.Canvas.transform, false);
			view.SetClubroomScene(this);
			view.Show(false);
			while (view.gameObject.activeSelf)
			{
				yield return null;
			}
		}

		#endregion // チュートリアル

		#endregion // メソッド
	}
}
