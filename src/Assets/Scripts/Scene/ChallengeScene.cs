/*
 * Builds the challenge list screen. Start fetches the user's challenge state from the server,
 * loads the challenge master data, and creates one scroll page and one tab for each challenge type
 * that has a displayable record. AddListChallenge decides, for each master record, whether it gets
 * a cell and whether its id joins the comma-separated receivable list kept in _clearChallengeIds.
 * Receive-all sends that list for the selected tab, and the callback rebuilds that tab's page,
 * badges and footer through UpdatePageList and ChangeTabSettings. While tutorial progress is 82,
 * Update starts a one-time coroutine that steps through two messages on touch and reports the
 * progress to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Data.Master;
using Allavo.Domain.Challenge;
using Allavo.Domain.Core;
using Allavo.Domain.Event;
using Allavo.Domain.Tutorial;
using Allavo.Infrastructure.WebAPI.Challenge;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Infrastructure.WebAPI.Tutorial;
using Allavo.View.Challenge;
using Allavo.View.Common;
using Allavo.View.Tutorial;
using Allavo.Core;

namespace Allavo.Scene
{
	public class ChallengeScene : SceneBase
	{
		/// <summary>
		/// Holds one on/off sprite pair. The setters only store the references and the getters
		/// return them, so each is null until it is set.
		/// </summary>
		private class TabSprite
		{
			private Sprite _onSprite;
			private Sprite _offSprite;

			public void SetOnSprite(Sprite sprite)
			{
				_onSprite = sprite;
			}

			public void SetOffSprite(Sprite sprite)
			{
				_offSprite = sprite;
			}

			public Sprite getOnSprite()
			{
				return _onSprite;
			}

			public Sprite getOffSprite()
			{
				return _offSprite;
			}
		}

		// UI Reference
		[SerializeField] private Camera _mainCamera;					//!< ハートアニメカメラ
		[SerializeField] private Image _bgImage;						//!< 画面背景.
		[SerializeField] private GameObject _tabObject;					//!< チャレンジ区分タブ生成プレハブ
		[SerializeField] private GameObject _scrollAreaObject;			//!< ページ生成プレハブ
		[SerializeField] private Transform _globalMenuParent;			//!< グローバルメニュー生成用
		[SerializeField] private GameObject _tabBar;					//!< チャレンジ区分タブ部
		[SerializeField] private GameObject _tabContents;				//!< タブ選択時表示ゲームオブジェクト
		[SerializeField] private GameObject _maskObj;					//!< 操作ガード用マスク
		[SerializeField] private GameObject _receiveAllButtonObj;		//!< 一括受取ボタンオブジェクト.
		[SerializeField] private GameObject _emptyChallengeObj;			//!< チャレンジ情報なしのオブジェクト
		[SerializeField] private ResultGetObjectPopUpWindowView _resultGetObjectPopUpWindow;	//!< リザルト獲得アイテムポップアップウィンドウ
		[SerializeField] private FooterInfoBar _footerInfoBar;			//!< フッターテキスト部分の制御.

		// フィールド.
		GlobalMenuView _globalMenuView;									//!< グローバルメニュー
		/// <summary>
		/// Created in Start after the challenge list request, so GetDomainChallengeDate returns
		/// null until Start reaches that point.
		/// </summary>
		private ChallengeDate _challengeDate;

		/// <summary>
		/// チャレンジマスターデータ
		/// </summary>
		private Dictionary<int, MasterChallengeRecord> _masterChallenges = new Dictionary<int, MasterChallengeRecord>();

		/// <summary>
		///  チャレンジ条件ID別のチャレンジマスターデータリスト
		/// </summary>
		private Dictionary<int, List<MasterChallengeRecord>> _conditionMasterChallengeDic = new Dictionary<int, List<MasterChallengeRecord>>();

		/// <summary>
		///  チャレンジ種別別のページセルビュー
		/// </summary>
		private Dictionary<int, ChallengeListPageView> _pageDic = new Dictionary<int, ChallengeListPageView>();

		/// <summary>
		///  チャレンジ種別別のチャレンジ達成済みIDリスト
		/// </summary>
		private Dictionary<int, string> _clearChallengeIds = new Dictionary<int, string>();

		/// <summary>
		/// 選択中のチャレンジタブ種別
		/// </summary>
		private int _selectTabChallengeType = 1;

		/// <summary>
		///  チャレンジタブボタンGameObjectの保持用
		/// </summary>
		private Dictionary<int, GameObject> _tabObjectDict = new Dictionary<int, GameObject>();

		/// <summary>
		/// Set as the last step of Start, so Update does nothing, including the tutorial, until the
		/// pages and tabs exist.
		/// </summary>
		private bool _initialized;
		/// <summary>
		/// チャレンジ画面チュートリアル用初期化
		/// </summary>
		private bool _tutorialInitialized;

		private TutorialCharaView _tutorialCharaView;
		/// <summary>
		/// Set by EndWaitTouch and consumed by WaitTouchCoroutine, which resets it so that each
		/// touch advances only one wait.
		/// </summary>
		private bool _isTouch;

		/// <summary>
		/// GetNextMessage post-increments this, so its first two calls request indices 1 and 2.
		/// </summary>
		private int _tutorialProgressMessageIndex = 1;	//チュートリアルで学園案内メッセージ再生用のインデックス

		private IEnumerator Start()
		{
			SingletonMonoBehaviour<Loading>.Instance.Show(0.0f);

			// NEWアイコンの表示用データ更新フラグを初期設定する
			GlobalData.Instance.GlobalMenu.SetUpdateChallengeFlg(false);

			// グローバルメニュー作成
			if(_globalMenuView == null)
			{
				GameObject obj = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
				_globalMenuView = UIUtil.Instantiate<GlobalMenuView>(obj, _globalMenuParent, false);
				_globalMenuView.Initialize();
			}

			// 親クラスの初期化を呼ぶ.
			yield return base.Initialize();

			// フッターテキスト設定.
			_footerInfoBar.Initialize(AllavoSceneManager.Instance.GetSceneName());

			// サウンド再生.
			bool changeBGM = false;
			// As on other scenes, the BGM load runs unawaited alongside the asset and API work,
			// and the loop after CreatePageList waits for it before switching tracks.
			if (!AudioManager.Instance.IsPlayingBGM(2))
			{
				changeBGM = true;
				StartCoroutine(CriAudioAssetManager.Instance.LoadBGM(2));
			}

			yield return StartCoroutine(LoadAsset());


			// Must complete before CreatePageList, because the callback refreshes the GlobalData
			// challenge list that the page building reads.
			yield return CoroutineRequestChallengeListAPI();

			// チャレンジ表示日付データを設定する
			_challengeDate = new ChallengeDate();

			// マスターデータ読み込み
			MasterDataManager master = MasterDataManager.Instance;
			// Both challenge tables are loaded before FindAll, and _masterChallenges is replaced
			// by FindAll's result.
			master.LoadMasterChallenge();
			master.LoadMasterChallengeText();
			_masterChallenges = master.MasterChallenge.FindAll();

			// ページ一覧生成
			_tabObject.SetActive(false);
			_scrollAreaObject.SetActive(false);
			CreatePageList();

			// 獲得アイテム表示を初期設定する
			_resultGetObjectPopUpWindow.Init();

			if(changeBGM)
			{
				while(!CriAudioAssetManager.Instance.IsLoaded())
				{
					yield return null;
				}

				AudioManager.Instance.StopAllBGM();
				AudioManager.Instance.PlayBGM(2);
			}

			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);

			_initialized = true;
		}

		private void Update()
		{
			if(!_initialized)
			{
				return;
			}

			// Runs every frame once _initialized is set; UpdateTutorial returns at once unless
			// tutorial progress is 82.
			UpdateTutorial();
		}

		//**************************************
		//   オーバーライド
		//**************************************

		public override void OnSceneEnd()
		{
			// 親クラスを呼ぶ.
			base.OnSceneEnd();
		}

		//**************************************
		//   アセット読み込みメソッド
		//**************************************

		/// <summary>
		/// アセット読みこみメソッド
		/// </summary>
		public IEnumerator LoadAsset()
		{
			// Always uses the Ground background. The extra yield waits one frame after the sprite
			// callback.
			int bgId = BgAssetManager.Instance.GetBgId(Allavo.Core.BgBaseId.Ground);
			yield return BgAssetManager.Instance.LoadAsset(bgId, (sprite) => { _bgImage.sprite = sprite; });
			yield return null;
		}

		//**************************************
		//   通信関連メソッド
		//**************************************

		/// <summary>
		/// チャレンジ一覧取得WebAPIを呼ぶ
		/// チャレンジ系のUI更新イメージがある場合は呼んでください
		/// </summary>
		private IEnumerator CoroutineRequestChallengeListAPI()
		{
			// Flipped only inside the response callback. The loop below polls once per frame, so
			// the coroutine ends on the first frame after the callback runs.
			bool isCompFlg = false;

			// 送信リクエストデータを作る
			var requestParam = new ChallengeListAPIRequest();
			var api = new ChallengeListAPI();
			api.Request(requestParam, (response) =>
				{
					GlobalData globalData = GlobalData.Instance;
					// ユーザーチャレンジデータを更新する
					globalData.UpdateChallenges(response.challenges);
					// 受取可能チャレンジ数を取得する
					var num = globalData.ChallengeList.GetClearChallengeNum();
					// グロメニのチャレンジ通知報を再表示する
					globalData.GlobalMenu.UpdateChallengeNum(num);
					isCompFlg = true;
				}
			);

			while (!isCompFlg)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// チャレンジ一括受取WebAPI（一括受取対象のチャレンジID設定後にコールしてください）
		/// </summary>
		private void RequestReceiveAllChallengeAPI()
		{
			// 送信リクエストデータを作る
			var requestParam = new ChallengeReceiveAllAPIRequest();
			var api = new ChallengeReceiveAllAPI();
			// Requires _clearChallengeIds to hold the selected type; OnClickRecieveAll checks this
			// before calling. The value is the joined id string, for example "101,102".
			requestParam.challengeIds = _clearChallengeIds[_selectTabChallengeType];

			api.Request(requestParam, (response) =>
				{
					GlobalData globalData =  GlobalData.Instance;

					// ユーザーチャレンジデータを更新する
					ChallengeResponse[] challenges = response.challenges;
					// Returned challenges are merged into GlobalData before UpdatePageList reads
					// it, so the rebuilt cells show their received state.
					if (challenges.Length > 0)
					{
						for(int i = 0; i < challenges.Length; i++)
						{
							globalData.ChallengeList.UpdatChallenge(challenges[i]);
						}
					}

					// 獲得アイテム
					RewardObjectResponse[] receiveRewards = response.rewardObjects;
					if (receiveRewards.Length > 0)
					{
						// The response array is copied into a list because ShowResultItemWindow
						// takes a List.
						List<RewardObjectResponse> tmpReceiveRewards = new List<RewardObjectResponse>();
						for (int j = 0; j < receiveRewards.Length; j++)
						{
							RewardObjectResponse rewardObject = receiveRewards[j];
							tmpReceiveRewards.Add(rewardObject);
						}

						// アイテム獲得ウィンドウを表示する
						this.SetMaskGuard(false);
						this.ShowResultItemWindow(tmpReceiveRewards);

						// UpdatePageList must run before ChangeTabSettings, which reads the
						// rebuilt _clearChallengeIds and the new cell count. When no receivable
						// ids remain, this hides the receive-all button.
						UpdatePageList(_selectTabChallengeType);
						ChangeTabSettings(_selectTabChallengeType);
					}
					else
					{
						this.SetMaskGuard(false);
						UpdatePageList(_selectTabChallengeType);
						ChangeTabSettings(_selectTabChallengeType);
					}

					// The badge count is recomputed only after the challenge data has been merged
					// above.
					var num = globalData.ChallengeList.GetClearChallengeNum();
					globalData.GlobalMenu.UpdateChallengeNum(num);
				}
			);
		}

		//**************************************
		//   アイテム獲得ウィンドウメソッド
		//**************************************

		/// <summary>
		/// 獲得アイテムの表示ウィンドウを表示する
		/// </summary>
		public void ShowResultItemWindow(List<RewardObjectResponse> receiveRewards)
		{
			// An empty list shows nothing. ClearnUp runs before Adds so that rewards from a
			// previous receive are not shown again.
			if (receiveRewards.Count > 0)
			{
				_resultGetObjectPopUpWindow.ClearnUp();
				_resultGetObjectPopUpWindow.Adds(receiveRewards.ToArray());
				_resultGetObjectPopUpWindow.SetPostData(this, "以下のものをポストに送りました");
				_resultGetObjectPopUpWindow.UpdatePopUp(true);
			}
		}

		//**************************************
		//   チャレンジ操作メソッド
		//**************************************

		/// <summary>
		/// チャレンジ種別情報の更新
		/// </summary>
		public void ChangeTabSettings(int type)
		{
			// Stored first, so a later receive-all uses this tab's ids.
			_selectTabChallengeType = type;

			// 受取可能なチャレンジが一件もない場合は、一括受け取りボタンを非表示にする
			if (!_clearChallengeIds.ContainsKey(type))
			{
				_receiveAllButtonObj.SetActive(false);
			}
			else
			{
				_receiveAllButtonObj.SetActive(true);
			}

			// ページセルの数が0の場合は、指定文章を表示する
			int cellCount = _pageDic[type].GetCellCount();
			if (cellCount <= 0)
			{
				_emptyChallengeObj.SetActive(true);
			}
			else
			{
				_emptyChallengeObj.SetActive(false);
			}

			// Types other than 1 to 3 leave the footer text as it was.
			switch (type)
			{
				case 1:
					_footerInfoBar.SetInfoText("一日ごとのチャレンジ達成条件です。");
					break;
				case 2:
					_footerInfoBar.SetInfoText("一週間ごとのチャレンジ達成条件です。");
					break;
				case 3:
					_footerInfoBar.SetInfoText("期間やイベント限定のチャレンジ達成条件です。");
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// 操作ガード用マスクの表示を切り替える
		/// </summary>
		public void SetMaskGuard(bool activeFlg)
		{
			_maskObj.SetActive(activeFlg);
		}

		/// <summary>
		/// チャレンジ一覧ページ生成メソッド（初回生成）
		/// </summary>
		private void CreatePageList()
		{
			MasterDataManager dataManager = MasterDataManager.Instance;
			GlobalData globalData = GlobalData.Instance;

			// ユーザーのチャレンジデータ情報
			List<Challenge> userChallenges = globalData.ChallengeList.GetChallengeAll();

			// チャレンジマスターデータからチャレンジ条件IDを取得する
			foreach (int id in _masterChallenges.Keys)
			{
				MasterChallengeRecord record = _masterChallenges[id];

				// 表示対象のチャレンジマスターデータを取得する
				List<MasterChallengeRecord> list = dataManager.MasterChallenge.FindByConditionId(record.challengeConditionId);
				// One record list is kept per condition id. Later master records with the same
				// condition id keep the list that was first fetched.
				if (!_conditionMasterChallengeDic.ContainsKey(record.challengeConditionId))
				{
					_conditionMasterChallengeDic[record.challengeConditionId] = list;
				}
			}

			// チャレンジ情報の表示を行う
			foreach (int cId in _conditionMasterChallengeDic.Keys)
			{
				List<MasterChallengeRecord> chalenges = _conditionMasterChallengeDic[cId];
				int length = chalenges.Count;
				// The loop stops at the first record that produces a cell, so each condition id
				// gives at most one cell in this pass. A record that was already received returns
				// false, so the next record in that list is tried.
				for(int i = 0; i < length; i++)
				{
					// 表示対象ならページ作成処理を終える（同条件IDの重複分は並びでソート済み）
					bool result = AddListChallenge(chalenges[i], userChallenges);
					if (result)
					{
						break;
					}
				}
			}

			// チャレンジ種別タブのNEWアイコンにチャレンジ数を設置する
			SetTabClearNum();

			// 表示開始位置を変えたため、アクティブ状態でページを更新を行う
			for (int i = 0; i < _tabContents.transform.childCount; i++)
			{
				// Only active pages are repositioned and redrawn after their cells change.
				Transform trans = _tabContents.transform.GetChild(i);
				if (trans.gameObject.activeSelf)
				{
					ChallengeListPageView view = trans.GetComponent<ChallengeListPageView>();
					view.AdjustInitPosition();
					view.UpdateView();
				}
			}

			// 表示対象のタブを開く
			ChangeTabSettings(_selectTabChallengeType);
		}

		/// <summary>
		/// 各タブのページのセルを更新する
		/// </summary>
		/// <param name="type"></param>
		public void UpdatePageList(int type)
		{
			// A type that has no page is ignored, which leaves the ids and cells unchanged.
			if (!_pageDic.ContainsKey(type))
			{
				return;
			}

			// Its ids are removed before the rebuild because AddListChallenge appends to the
			// stored string; without this, ids would repeat, for example "101,101".
			GlobalData globalData = GlobalData.Instance;

			// ユーザーのチャレンジデータ情報
			List<Challenge> userChallenges = globalData.ChallengeList.GetChallengeAll();

			// 指定種別情報の受取可能IDリストを削除する
			_clearChallengeIds.Remove(type);

			// 生成済みそのページセルを削除する
			_pageDic[type].DeleteChallengeCellAll();

			// 指定種別情報の達成情報を更新し、セルを新しく生成する
			foreach (int cId in _conditionMasterChallengeDic.Keys)
			{
				List<MasterChallengeRecord> chalenges = _conditionMasterChallengeDic[cId];
				int length = chalenges.Count;
				for (int i = 0; i < length; i++)
				{
					MasterChallengeRecord record = chalenges[i];
					// Only records of the rebuilt type are considered here. Records of other types
					// keep their existing cells and ids.
					if (record.challengeType != type)
					{
						// 指定箇所以外は調べる必要がない
						continue;
					}

					// 表示対象ならページ作成処理を終える（同条件IDの重複分は並びでソート済み）
					bool result = AddListChallenge(record, userChallenges);
					if (result)
					{
						break;
					}
				}
			}

			// チャレンジ種別タブのNEWアイコンにチャレンジ数を設置する
			SetTabClearNum();

			// 表示開始位置を変えたため、アクティブ状態でページを更新を行う
			for (int i = 0; i < _tabContents.transform.childCount; i++)
			{
				Transform trans = _tabContents.transform.GetChild(i);
				if (trans.gameObject.activeSelf)
				{
					ChallengeListPageView view = trans.GetComponent<ChallengeListPageView>();
					view.AdjustInitPosition();
					view.UpdateView();
				}
			}
		}

		private void SetTabClearNum()
		{
			GlobalData globalData = GlobalData.Instance;
			// i runs from 0 to 2 and maps to types 1 to 3.
			for(int i = 0; i < 3; i++)
			{
				int type = -1;
				switch(i)
				{
					case 0:
						type = 1;
						break;
					case 1:
						type = 2;
						break;
					case 2:
						type = 3;
						break;
					default:
						break;
				}

				int num = globalData.ChallengeList.GetClearChallengeNum(type);
				// Types without a tab are skipped. The badge is hidden first, so a count of 0
				// leaves it hidden, while a count of 4 shows it with "4".
				if (!_tabObjectDict.ContainsKey(type))
				{
					continue;
				}
				var imgNew = ObjectUtility.GetFindGameObjFormPath(_tabObjectDict[type], "ImageChallengeNew");
				imgNew.SetActive(false);
				if (num > 0)
				{
					imgNew.SetActive(true);
					var textNew = ObjectUtility.GetFindGameObjFormPath(imgNew, "TextNum").GetComponent<Text>();
					textNew.text = num.ToString();
				}
			}
		}

		/// <summary>
		/// チャレンジ一覧表のセル生成処理
		/// </summary>
		/// <param name="record">マスターデータ</param>
		/// <param name="userChallenges">ユーザーのチャレンジ状態</param>
		/// <returns>セルを生成した場合はtrue</returns>
		private bool AddListChallenge(MasterChallengeRecord record, List<Challenge> userChallenges)
		{
			// Returns true only when a cell was created. It may still record the id as receivable
			// and may create the type's page even when it returns false.
			bool isReturn = false;

			// ユーザーのチャレンジデータ初期化
			int challengeValue = 0;
			int challengeReceiveValue = 0;

			// ユーザーのチャレンジデータ情報からマスターデータ情報と一致するユーザーデータを探す
			int length = userChallenges.Count;
			// Linear search by id. With no matching user record, both values stay 0.
			for (int i = 0; i < length; i++)
			{
				Challenge ucRecord = userChallenges[i];
				int id = ucRecord.ChallengeId;
				if (id == record.challengeId)
				{
					challengeValue = ucRecord.ChallengeValue;
					challengeReceiveValue = ucRecord.ChallengeReceiveFlg;
					break;
				}
			}

			// Type 3 records are shown only inside their time window. Other types skip this check.
			if (record.challengeType == 3)
			{
				string startDate = record.startDate;
				string endDate = record.endDate;

				// タイプがイベントの場合は、開始終了時間内のみ表示する
				bool timeChk = false;
				// A record with an eventId other than -1 depends on the event: a missing event or
				// a true isNowTimeResult hides the record. Otherwise the record's own start and
				// end strings decide.
				if(record.eventId != -1)
				{
					MasterEvent masterEvent = GlobalData.Instance.MasterEventList.GetEvent(record.eventId);

					if(masterEvent == null)
					{
						return false;
					}

					if(masterEvent.isNowTimeResult())
					{
						return false;
					}

					timeChk = true;
				}
				else
				{
					timeChk = TimeUtil.IsTimeOfBetween(startDate, endDate);
				}

				if (!timeChk)
				{
					return false;
				}
			}

			// The page and tab for the type are created as soon as a record passes the time check,
			// even when no cell follows. ChangeTabSettings then shows the empty-challenge object
			// for that page.
			CreateScrollArea(record.challengeType, record.challengeTypeText);

			// 未クリアの場合または達成済みだが受取前状態の場合は表示する
			if (challengeValue < record.challengeConditionValue || challengeReceiveValue <= 0)
			{
				ChallengeListPageView view = _pageDic[record.challengeType];
				view.CreateChallengeCell(record.challengeId, record.challengeType, record.challengeConditionId);
				isReturn = true;
			}

			// 受取可能なデータの一覧
			if (challengeValue >= record.challengeConditionValue && challengeReceiveValue <= 0)
			{
				if(!_clearChallengeIds.ContainsKey(record.challengeType))
				{
					// The first id is stored as is and later ids are appended with commas, so 101
					// then 102 gives "101,102".
					_clearChallengeIds[record.challengeType] = record.challengeId.ToString();
				}
				else
				{
					_clearChallengeIds[record.challengeType] += "," + record.challengeId.ToString();
				}
			}

			return isReturn;
		}

		/// <summary>
		/// チャレンジ区分のページとタブを生成する
		/// </summary>
		/// <param name="challengeType">チャレンジ区分</param>
		/// <param name="challengeTypeText">チャレンジ名称</param>
		private void CreateScrollArea(int challengeType, string challengeTypeText)
		{
			// チャレンジ区分ページが存在しない場合は、新規にページを生成する
			if (!_pageDic.ContainsKey(challengeType))
			{
				// ScrollAreaViewを新規作成する
				GameObject scrollArea = Instantiate(_scrollAreaObject);
				// The type is added to the clone name, and the sibling index follows the type
				// number so the pages stay ordered.
				scrollArea.name = scrollArea.name + "_" + challengeType;
				scrollArea.transform.SetParent(_tabContents.transform, false);
				scrollArea.transform.SetSiblingIndex(challengeType);
				scrollArea.SetActive(true);
				ChallengeListPageView view = scrollArea.GetComponent<ChallengeListPageView>();
				view.InitView(this);
				view.SetChallengeType(challengeType);
				_pageDic.Add(challengeType, view);
				

				// タブ用ボタンを新規作成する
				GameObject tabObj = Instantiate(_tabObject);
				tabObj.name = tabObj.name + "_" + challengeType;
				tabObj.transform.SetParent(_tabBar.transform, false);
				// The tabs are ordered by type in the same way, and each is kept in _tabObjectDict
				// for the badge updates in SetTabClearNum.
				tabObj.transform.SetSiblingIndex(challengeType);
				_tabObjectDict[challengeType] = tabObj;


				Text text = tabObj.GetComponentInChildren<Text>();
				text.text = challengeTypeText;

				// チャレンジのクリックイベントをスクロールエリアにつなぐ
				Toggle toggle = tabObj.GetComponent<Toggle>();
				// Each tab's toggle drives its own page. Tabs for types other than 1 start off,
				// and type 1 keeps the template's toggle state.
				toggle.onValueChanged.AddListener(view.OnValueChange);

				if (challengeType != 1)
				{
					toggle.isOn = false;
				}

				tabObj.SetActive(true);
			}
		}

		//**************************************
		//   設定時間日付データ取得
		//**************************************

		/// <summary>
		/// チャレンジ設定の日付情報ドメインデータを取得します
		/// ・取得したデータをマスタデータの条件IDやタイプでフィルタリングをしてください
		/// </summary>
		/// <returns>ChallengeDateデータ</returns>
		public ChallengeDate GetDomainChallengeDate()
		{
			return _challengeDate;
		}

		/// <summary>
		/// 一括受取ボタン押下イベントメソッド
		/// </summary>
		public void OnClickRecieveAll()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;

			//チュートリアル中は無効
			if(userTutorial.Progress != 99)
			{
				return;
			}

			// チャレンジ一括受け取りの処理が存在しない場合
			if (!_clearChallengeIds.ContainsKey(_selectTabChallengeType))
			{
				return;
			}

			AudioManager.Instance.PlaySE(1);
			// The mask blocks input until the receive callback clears it.
			SetMaskGuard(true);
			RequestReceiveAllChallengeAPI();
		}
		//**************************************
		//   Event
		//**************************************

		/// <summary>
		/// バックボタン押下イベントメソッド
		/// </summary>		
		public void OnClickBackButton()
		{
			AudioManager.Instance.PlaySE(2);
			AllavoSceneManager scene = AllavoSceneManager.Instance;
			scene.LoadScene("Clubroom", false);
		}
		
		/// <summary>
		/// ユーザデータからチュートリアルの状態に合わせてダイアログの制御を行う
		/// </summary>
		public void UpdateTutorial()
		{
			UserTutorial userTutorial = GlobalData.Instance.UserTutorial;
			if(userTutorial.Progress != 82)
			{
				return;
			}

			// チュートリアル初期化　画面上部の吹き出し表示位置を上部の場所に設定しておく
			if (!_tutorialInitialized)
			{
				// Runs once per scene. The touch callback routes to EndWaitTouch, and the
				// coroutine then drives the message steps.
				_tutorialCharaView = TutorialCharaView.Show (string.Empty);
				//カメラ座標に対して適切なcanvas.localPositionを算出
				_tutorialCharaView.ChangeCanvasSetting (_mainCamera);
				_tutorialCharaView.SetTouchCallback(() => EndWaitTouch());
				StartCoroutine (UpdateTutorialCoroutine ());
				_tutorialInitialized = true;
			}
		}

		/// <summary>
		/// チャレンジページのチュートリアル進行を行います
		/// </summary>
		/// <returns></returns>
		public IEnumerator UpdateTutorialCoroutine ()
		{
			string message = string.Empty;
			
			// 学園案内メッセージ
			message = GetNextMessage ();
			// The first message uses the lower position and the second uses the normal one, and
			// each waits for a touch.
			_tutorialCharaView.UpdateMessageLowerPos (message, true);
			yield return StartCoroutine (WaitTouchCoroutine ());
			
			// かほのメッセージ
			message = GetNextMessage ();
			_tutorialCharaView.UpdateMessage (message, true);
			yield return StartCoroutine (WaitTouchCoroutine ());
			
			//チュートリアル進行できるよＡＰＩを投げて　チュートリアル進行情報を更新
			TutorialUpdateAPIRequest requestParam = new TutorialUpdateAPIRequest ();
			// The request is sent without waiting. The coroutine goes on to disable the view while
			// the callback applies the returned tutorial state and sends the two tracking events.
			requestParam.progress = 82;
			TutorialUpdateAPI api = new TutorialUpdateAPI ();
			api.Request (requestParam, (response) => {
				GlobalData gameManager = GlobalData.Instance;
				//ユーザーデータのアップデート
				gameManager.UpdateUserTutorial (response.tutorial);
				//パートナートラック送信　序盤のチュートリアル終了
				Advertise.PartytrackSendEvent (Advertise.PartyTrackEventType.TUTORIAL);
				//Tapjoyでのチュートリアル終了の計測
				AdvertiseTapjoy.GetInstance ().TrackEvent (AdvertiseTapjoy.CATEGORY_ALLAVO, "tutorial_end", 1);
			});
			
			// 選択肢・キャラは出さない
			_tutorialCharaView.Disable ();
			_tutorialCharaView.HideSupportIcon ();
			
			//１チュートリアル終了後、戻るボタンなどの制御が整うまで、チュートリアル終了判定まで待つ
			while (_tutorialCharaView.IsEnable) {
				yield return null;
			}
		}

		/// <summary>
		/// チュートリアルの進行でタッチされるまで待機する
		/// </summary>
		/// <returns></returns>
		private IEnumerator WaitTouchCoroutine()
		{
			// 画面がタッチされるまで待つ
			while(!_isTouch)
			{
				yield return null;
			}
			
			_isTouch = false;
			
			yield return null;
		}

		/// <summary>
		/// チュートリアルを進行する
		/// </summary>
		private void EndWaitTouch()
		{
			// 選択肢が表示されていないときしか進行させたくないのでゲートウェイをかけておく
			if(_tutorialCharaView.IsEnable)
			{
				_isTouch = true;
			}
		}

		/// <summary>
		/// チュートリアルでの進行メッセージを取得する
		/// </summary>
		/// <returns></returns>
		private string GetNextMessage()
		{
			// Reads the tutorial 82 message at the current index and advances the index for the
			// next call.
			string message = Singleton<MasterDataManager>.Instance.MasterTutorialMessage.FindMessage(82, _tutorialProgressMessageIndex++);
			return message;
		}
	}
}
