/*
 * Drives the friend screen. On start it shows the loading overlay, builds the shared menu, loads
 * the background and the friend data into GlobalData, wires the tab and greet-all buttons, and
 * opens the Friend tab. ChangeContentsSelect is the one refresh point: it maps the tab to a
 * FriendState, updates the tab highlights, count labels and badges, and rebuilds the list from
 * GlobalData or from the last search result. Each Request...API coroutine sends one request,
 * applies the response in its callback, usually calls ChangeContentsSelect again, and yields until
 * the call reports completion. Three PlayerPrefs keys record which tabs were viewed with new
 * items; the next friend load sends those tabs to the server and deletes the keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.View.Gadget;
using Allavo.View.Common;
using Allavo.View.Friend;
using Allavo.Domain.Core;
using Allavo.Domain.Friend;
using Allavo.Infrastructure.WebAPI.Friend;

namespace Allavo.Scene
{
	/// <summary>
	/// シーン：フレンド
	/// </summary>
	public class FriendScene : SceneBase
	{
		// タブの種類
		public enum TabMode
		{
			/// <summary>
			/// Search has no FriendState of its own: ChangeContentsSelect maps it to
			/// FriendState.None, and that makes the list use the kept search result instead of
			/// GlobalData.
			/// </summary>
			Friend,			// フレンド
			RequestTo,		// フレンド申請入力
			RequestFrom,	// フレンド申請一覧
			Search,			// フレンド検索
		}

		// 背景ベースID
		[SerializeField]
		private BgBaseId _bgId = BgBaseId.Corridor;

		// 共通メニューの親
		[SerializeField]
		private Transform _globalMenuParent = null;

		// 背景
		[SerializeField]
		private Image _bgImage = null;

		// コンテンツリスト
		[SerializeField]
		private FriendContentsListView _contentsListView = null;

		// コンテンツリスト(Prefabのトップオブジェクト)
		[SerializeField]
		private GameObject _contentsListObject = null;

		// 「フレンド」ボタン
		[SerializeField]
		private SwitchButton _friendButton = null;

		// 「申請した」ボタン
		[SerializeField]
		private SwitchButton _requestToButton = null;

		// 「申請された」ボタン
		[SerializeField]
		private SwitchButton _requestFromButton = null;

		// 「検索」ボタン
		[SerializeField]
		private SwitchButton _searchButton = null;

		// 「あいさつすべてする」ボタン
		[SerializeField]
		private SwitchButton _greetAllButton = null;

		// フッター情報バー
		[SerializeField]
		private FooterInfoBar _footerInfoBar = null;

		// フレンド詳細ウィンドウ
		[SerializeField]
		private FriendDetailWindow _friendDetailWindow = null;

		// フレンド検索ウィンドウ
		[SerializeField]
		private FriendSearchWindow _friendSearchWindow = null;

		// フレンド結果ウィンドウ
		[SerializeField]
		private FriendResultWindow _friendResultWindow = null;

		// ユーザーCP表示
		[SerializeField]
		private UserCPView _userCPView = null;

		// フレンドタブ上のバッジ
		[SerializeField]
		private IconBadgeView _friendIconBadgeView = null;

		// 申請したタブ上のバッジ
		[SerializeField]
		private IconBadgeView _requestToIconBadgeView = null;

		// 申請されたタブ上のバッジ
		[SerializeField]
		private IconBadgeView _requestFromIconBadgeView = null;

		// 共通メニュー
		private GlobalMenuView _globalMenuView = null;

		// バックボタンコールバック
		private System.Action _backButtonCallback = null;

		// 選択中のフレンド状態
		private FriendState _selectFriendState = FriendState.None;

		// フレンド検索ユーザーリスト
		private FriendUserList _searchFriendUserList = null;

		// 選択中のフレンドタブの種類プロパティ
		public TabMode SelectTabMode { get; private set; }

		// シナリオモードかプロパティ
		public bool IsScenarioMode
		{
			get
			{
				// True only while the Friend tab is selected.
				return (SelectTabMode == TabMode.Friend);
			}
		}

		// CGモードかプロパティ
		public bool IsCGMode
		{
			get
			{
				// True only while the RequestTo tab is selected.
				return (SelectTabMode == TabMode.RequestTo);
			}
		}

		// ボイスモードかプロパティ
		public bool IsVoiceMode
		{
			get
			{
				// True only while the RequestFrom tab is selected.
				return (SelectTabMode == TabMode.RequestFrom);
			}
		}

		// キャラアイコン画像キャッシュ辞書
		// キャラアイコン画像は非同期で読み込みするため、このキャッシュ辞書を使用する
		private Dictionary<int, Sprite> _charaIconSprite = new Dictionary<int, Sprite>();

		/// <summary>
		/// 開始
		/// </summary>
		private IEnumerator Start()
		{
			// loading開始
			SingletonMonoBehaviour<Loading>.Instance.Show(0f);

			// 共通メニューのPrefabを読み込んだらマスタを取得して処理開始
			{
				// The menu is built only when none exists yet, so this block never puts a second
				// copy under _globalMenuParent.
				if (_globalMenuView == null)
				{
					GameObject globalMenuPrefab = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
					_globalMenuView = Amazing.UIUtil.Instantiate<GlobalMenuView>(globalMenuPrefab, _globalMenuParent);
					_globalMenuView.Initialize();
				}
			}

			// 初期化
			yield return Initialize();

			// フッター情報の初期化
			_footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

			// BGM再設定
			bool changeBGM = false;
			// BGM 2 is loaded only when it is not already playing. changeBGM records this, so the
			// stop-and-play step at the end runs only in that case, and a track that is already
			// playing is not restarted. The load runs as its own coroutine, alongside the asset
			// and API steps below.
			if (!Singleton<AudioManager>.Instance.IsPlayingBGM(2))
			{
				changeBGM = true;

				// シーン内で選択されているBGMを読み込みます
				StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadBGM(2));
			}

			// アセット読込
			yield return StartCoroutine(LoadAsset());

			// フレンド情報取得API読み込み
			yield return StartCoroutine(RequestFriendLoadAPI());

			// ユーザーCP更新
			_userCPView.Refresh();

			// コンテンツリスト初期化
			_contentsListView.Initialize(this);

			// 「フレンド」ボタンを押下
			_friendButton.SetButtonAction(() =>
			{
				// Each tab handler rebuilds the list on every press, even when the same tab is
				// pressed again, because ChangeContentsSelect always recreates the contents.
				Singleton<AudioManager>.Instance.PlaySE(1);
				ChangeContentsSelect(TabMode.Friend, true);
			});

			// 「申請した」ボタンを押下
			_requestToButton.SetButtonAction(() =>
			{
				Singleton<AudioManager>.Instance.PlaySE(1);
				ChangeContentsSelect(TabMode.RequestTo, true);
			});

			// 「申請された」ボタンを押下
			_requestFromButton.SetButtonAction(() =>
			{
				Singleton<AudioManager>.Instance.PlaySE(1);
				ChangeContentsSelect(TabMode.RequestFrom, true);
			});

			// 「検索」ボタンを押下
			_searchButton.SetButtonAction(() =>
			{
				Singleton<AudioManager>.Instance.PlaySE(1);
				ChangeContentsSelect(TabMode.Search, true);
				// The Search tab first shows whatever is kept in _searchFriendUserList (null
				// before any search), then opens the search window on top of it.
				_friendSearchWindow.Show();
			});

			// 「あいさつすべてする」ボタンを押下
			_greetAllButton.SetButtonAction(() =>
			{
				Singleton<AudioManager>.Instance.PlaySE(1);
				// Works the same as OnClickGreetAllButton: the request runs as a coroutine, and
				// its callback switches to the Friend tab.
				StartCoroutine(RequestFriendGreetAllAPI());
			});

			// フレンド詳細ウィンドウ初期化
			_friendDetailWindow.Initialize(this);

			// フレンド検索ウィンドウ初期化
			_friendSearchWindow.Initialize(this);

			// デフォルトは「フレンド」ボタンを押下した事にしてリスト作成
			ChangeContentsSelect(TabMode.Friend, true);

			// This wait comes after the first list build, so the screen is ready while the BGM
			// finishes loading. The loading overlay stays up until the wait ends.
			if (changeBGM)
			{
				// BGMの読み込みを待ちます
				while (!SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded())
				{
					// Polls once per frame. If the loader never reports loaded, Start never
					// reaches Hide and the overlay stays visible.
					yield return null;
				}

				// BGM再生
				Singleton<AudioManager>.Instance.StopAllBGM();
				// All tracks are stopped first so that earlier music does not play over BGM 2.
				Singleton<AudioManager>.Instance.PlayBGM(2);
			}

			// loading終了
			SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
		}

		/// <summary>
		/// シーン終了時
		/// </summary>
		public override void OnSceneEnd()
		{
			base.OnSceneEnd();
		}

		/// <summary>
		/// アセット読込
		/// </summary>
		private IEnumerator LoadAsset()
		{
			// 指定背景Baseの、季節に応じた背景IDを取得
			// テクスチャを取得
			// 背景Spriteを取得
			int bgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(_bgId);
			// The sprite is set in the callback, so _bgImage keeps its prefab sprite until the
			// loader calls back with the asset for the resolved id.
			yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(bgId, (asset) =>
			{
				// 背景差し替え
				_bgImage.sprite = asset;
			});
		}

		/// <summary>
		/// 「戻る」ボタンを押す
		/// </summary>
		public void OnClickBackButton()
		{
			// Back plays SE 2, while the other buttons in this scene use SE 1.
			Singleton<AudioManager>.Instance.PlaySE(2);

			// バックボタンのコールバックが設定されていない場合はクラブルームに戻る
			if (_backButtonCallback == null)
			{
				AllavoSceneManager sceneMng = SingletonMonoBehaviour<AllavoSceneManager>.Instance;
				// This is the fallback when no callback is set. ChangeContentsSelect always
				// installs a callback that also loads "Clubroom", so both paths lead to the same
				// scene unless another caller replaces the callback.
				sceneMng.LoadScene("Clubroom");
			}
			// バックボタンのコールバックが設定されている場合はそちらを呼ぶ
			else
			{
				_backButtonCallback();
			}
		}

		/// <summary>
		/// バックボタンのコールバック設定
		/// </summary>
		public void SetBackButtonCallback(System.Action callback)
		{
			// The callback is overwritten, not chained. Every ChangeContentsSelect call replaces
			// any callback set earlier.
			_backButtonCallback = callback;
		}

		/// <summary>
		/// 「あいさつすべてする」ボタンを押下
		/// </summary>
		public void OnClickGreetAllButton()
		{
			Singleton<AudioManager>.Instance.PlaySE(1);
			// This duplicates the handler set on _greetAllButton in Start, so both entry points
			// send the same request.
			StartCoroutine(RequestFriendGreetAllAPI());
		}

		/// <summary>
		/// コンテンツリアス切り替え
		/// </summary>
		public void ChangeContentsSelect(TabMode tabMode, bool forceUpdateMode = false)
		{
			GlobalData gdata = GlobalData.Instance;

			// 選択されたタブを記憶しておく
			SelectTabMode = tabMode;

			// 選択したタブを見て、表示するフレンド状態を確定
			_selectFriendState = FriendState.None;
			// Search matches no case here and leaves _selectFriendState at None, which selects the
			// search-result branch below.
			switch (SelectTabMode)
			{
				case TabMode.Friend:
					_selectFriendState = FriendState.Friend;
					break;
				case TabMode.RequestTo:
					_selectFriendState = FriendState.RequestTo;
					break;
				case TabMode.RequestFrom:
					_selectFriendState = FriendState.RequestFrom;
					break;
			}

			// 選択したタブのヘッダーのON/OFF
			switch (SelectTabMode)
			{
				// Exactly one of the four tab buttons is switched on for each mode, and the other
				// three are switched off.
				case TabMode.Friend:	// フレンドタブ
					_friendButton.SetOn();
					_requestToButton.SetOff();
					_requestFromButton.SetOff();
					_searchButton.SetOff();
					break;
				case TabMode.RequestTo:	// 申請したタブ
					_friendButton.SetOff();
					_requestToButton.SetOn();
					_requestFromButton.SetOff();
					_searchButton.SetOff();
					break;
				case TabMode.RequestFrom:	// 申請されたタブ
					_friendButton.SetOff();
					_requestToButton.SetOff();
					_requestFromButton.SetOn();
					_searchButton.SetOff();
					break;
				case TabMode.Search:	// 検索タブ
					_friendButton.SetOff();
					_requestToButton.SetOff();
					_requestFromButton.SetOff();
					_searchButton.SetOn();
					break;
			}

			// 現在のユーザーのランクに応じた情報
			MasterUserRankRecord masterUserRankRecord = Singleton<MasterDataManager>.Instance.MasterUserRank.Find(gdata.User.Rank);

			// フレンド数更新
			UpdateFriendButtonText(masterUserRankRecord.max_friend);

			// 申請した数更新
			UpdateRequestToButtonText(masterUserRankRecord.max_friend);

			// 申請された数更新
			UpdateRequestFromButtonText(masterUserRankRecord.max_friend);

			// フレンドタブの新規フラグ管理件数
			int newFlagCount = gdata.FriendList.GetNewFlagCount(_selectFriendState);
			// Showing a tab that holds new items sets that tab's PlayerPrefs key. From then on
			// UpdateIconBadge hides that tab's badge, and the next RequestFriendLoadAPI deletes
			// the key and reports the state to the server. The count comes only from the selected
			// tab's state. For Search the state is None and no case matches, so no key is set.
			switch (SelectTabMode)
			{
				case TabMode.Friend:	// フレンドタブ
					if (newFlagCount > 0)
					{
						// 要素を追加する
						string playerPrefsKey = "FriendIconBadgeFriend";
						// The HasKey check leaves an existing key as it is; only its presence
						// matters to the readers.
						if (!PlayerPrefs.HasKey(playerPrefsKey))
						{
							PlayerPrefs.SetInt(playerPrefsKey, 1);
						}
					}
					break;
				case TabMode.RequestTo:	// 申請したタブ
					if (newFlagCount > 0)
					{
						string playerPrefsKey = "FriendIconBadgeRequestTo";
						if (!PlayerPrefs.HasKey(playerPrefsKey))
						{
							PlayerPrefs.SetInt(playerPrefsKey, 1);
						}
					}
					break;
				case TabMode.RequestFrom:	// 申請されたタブ
					if (newFlagCount > 0)
					{
						string playerPrefsKey = "FriendIconBadgeRequestFrom";
						if (!PlayerPrefs.HasKey(playerPrefsKey))
						{
							PlayerPrefs.SetInt(playerPrefsKey, 1);
						}
					}
					break;
			}

			// アイコン上のバッジ更新
			UpdateIconBadge(_friendIconBadgeView, FriendState.Friend, "FriendIconBadgeFriend");
			UpdateIconBadge(_requestToIconBadgeView, FriendState.RequestTo, "FriendIconBadgeRequestTo");
			UpdateIconBadge(_requestFromIconBadgeView, FriendState.RequestFrom, "FriendIconBadgeRequestFrom");

			// 「あいさつすべてする」の表示
			if (SelectTabMode == TabMode.Friend)
			{
				// The greet-all button is visible only on the Friend tab, and only while
				// GlobalData reports at least one friend that can be greeted. The activeSelf
				// checks skip SetActive calls that would not change anything.
				if (gdata.FriendList.ExistCanGreetFriend())
				{
					if (!_greetAllButton.gameObject.activeSelf)
					{
						_greetAllButton.gameObject.SetActive(true);
					}
				}
				else
				{
					if (_greetAllButton.gameObject.activeSelf)
					{
						_greetAllButton.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (_greetAllButton.gameObject.activeSelf)
				{
					_greetAllButton.gameObject.SetActive(false);
				}
			}

			// コンテンツリストの表示
			_contentsListObject.SetActive(true);

			// バックボタンのコールバック設定
			SetBackButtonCallback(() =>
			{
				// After any tab change, Back returns to Clubroom, whatever callback was set
				// before.
				SingletonMonoBehaviour<AllavoSceneManager>.Instance.LoadScene("Clubroom");
			});

			// For the three friend states, the list comes from GlobalData: user ids are filtered
			// by state, then resolved to FriendUser records.
			if (_selectFriendState != FriendState.None)
			{
				// 選択中のフレンド状態をもとにフレンドのユーザーIDリストを取得
				List<int> friendUserIdList = gdata.FriendList.ExtractFriendUserIdsByFriendState(_selectFriendState);

				// 取得したリストをもとにフレンドユーザーのリスト取得
				List<FriendUser> friendUserList = gdata.FriendUserList.ExtractFriendUsersByUserIds(friendUserIdList);

				// コンテンツリスト作成
				_contentsListView.CreateContents(_selectFriendState, friendUserList);
			}
			else
			{
				// 検索結果のリストを使用する
				List<FriendUser> _friendUserList = null;
				// Before any search, or after a failed viewId search, the list is created with
				// null.
				if (_searchFriendUserList != null)
				{
					_friendUserList = _searchFriendUserList.GetAll();
				}

				// コンテンツリスト作成
				_contentsListView.CreateContents(_selectFriendState, _friendUserList);
			}

			// フッター情報バーのテキスト設定
			SetFooterInfoBarText();
		}

		/// <summary>
		/// フレンドボタンテキストを更新
		/// </summary>
		private void UpdateFriendButtonText(int maxFriend)
		{
			GlobalData gdata = GlobalData.Instance;

			// 現在のフレンド数を加算
			int friendCount = gdata.FriendList.GetFriendCount();

			// 現在のフレンド申請数を加算
			int friendAndRequestToCount = gdata.FriendList.GetFriendAndRequestToCount();

			// 上限フレンドの確認
			string text;
			// The limit counts sent requests together with friends, so the label turns red when no
			// further request fits, even though the label shows only the friend count. Example:
			// max_friend 30, 25 friends and 5 sent requests give 30 >= 30, so the label reads
			// "25/30" in red.
			if (friendAndRequestToCount >= maxFriend)
			{
				text = string.Format("フレンド\n<color=red>{0}/{1}</color>", friendCount, maxFriend);
			}
			else
			{
				text = string.Format("フレンド\n{0}/{1}", friendCount, maxFriend);
			}
			// The on and off labels get the same text, so the label does not change when the tab
			// is toggled.
			_friendButton.OnText.text = text;
			_friendButton.OffText.text = text;
		}

		/// <summary>
		/// 申請したボタンテキストを更新
		/// </summary>
		private void UpdateRequestToButtonText(int maxFriend)
		{
			GlobalData gdata = GlobalData.Instance;

			// 現在のフレンド申請数を加算
			int requestToCount = GlobalData.Instance.FriendList.GetRequestToCount();

			// 現在のフレンド申請数を加算
			int friendAndRequestToCount = gdata.FriendList.GetFriendAndRequestToCount();

			// 上限フレンドの確認
			string text;
			// This uses the same combined limit as the Friend label. With max 30, 25 friends and 5
			// sent requests, this label reads "5/30" in red.
			if (friendAndRequestToCount >= maxFriend)
			{
				text = string.Format("申請した\n<color=red>{0}/{1}</color>", requestToCount, maxFriend);
			}
			else
			{
				text = string.Format("申請した\n{0}/{1}", requestToCount, maxFriend);
			}
			_requestToButton.OnText.text = text;
			_requestToButton.OffText.text = text;
		}

		/// <summary>
		/// 申請されたボタンテキストを更新
		/// </summary>
		private void UpdateRequestFromButtonText(int maxFriend)
		{
			GlobalData gdata = GlobalData.Instance;

			// 現在のフレンド申請数を加算
			int requestFromCount = GlobalData.Instance.FriendList.GetRequestFromCount();

			// 上限フレンドの確認
			string text;
			// Received requests are measured on their own against max_friend. For example, 30
			// received requests with max 30 turn the label red, whatever the friend count is.
			if (requestFromCount >= maxFriend)
			{
				text = string.Format("申請された\n<color=red>{0}/{1}</color>", requestFromCount, maxFriend);
			}
			else
			{
				text = string.Format("申請された\n{0}/{1}", requestFromCount, maxFriend);
			}
			_requestFromButton.OnText.text = text;
			_requestFromButton.OffText.text = text;
		}

		/// <summary>
		/// アイコンバッジ更新
		/// </summary>
		private void UpdateIconBadge(IconBadgeView iconBadgeView, FriendState friendState, string playerPrefsKey)
		{
			// PlayerPrefsチェック
			if (PlayerPrefs.HasKey(playerPrefsKey))
			{
				// A stored key means the tab was viewed with new items since the last friend load,
				// so the badge stays hidden whatever the count.
				iconBadgeView.gameObject.SetActive(false);
				return;
			}

			// 数字により表示非表示を切り替え
			GlobalData gdata = GlobalData.Instance;
			int count = gdata.FriendList.GetNewFlagCount(friendState);
			// A count of zero or less hides the badge. Otherwise the badge shows the count as a
			// plain number, such as "3".
			if (count > 0)
			{
				iconBadgeView.gameObject.SetActive(true);
				iconBadgeView.SetText(count.ToString());
			}
			else
			{
				iconBadgeView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// フッター情報バーのテキスト設定
		/// </summary>
		public void SetFooterInfoBarText()
		{
			// 選択中のタブによって文言を取得して設定する
			switch (SelectTabMode)
			{
				// Every TabMode value has a case, so the footer text is always replaced.
				case TabMode.Friend:
					_footerInfoBar.SetInfoText("フレンド一覧です。");
					break;
				case TabMode.RequestTo:
					_footerInfoBar.SetInfoText("フレンド申請したユーザー一覧です。");
					break;
				case TabMode.RequestFrom:
					_footerInfoBar.SetInfoText("フレンド申請されたユーザー一覧です。");
					break;
				case TabMode.Search:
					_footerInfoBar.SetInfoText("フレンド検索したユーザー一覧です。");
					break;
			}
		}

		/// <summary>
		/// キャラアイコン読み込み(同期)
		/// </summary>
		public Sprite LoadCharaIcon(int charaId)
		{
			// キャッシュを確認
			if (!_charaIconSprite.ContainsKey(charaId))
			{
				// キャッシュが無い場合はnullを入れておく
				_charaIconSprite.Add(charaId, null);

				// 読み込みを開始
				SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, (Sprite sourceSprite) =>
				{
					// 取得した画像をキャッシュに掘っ込む
					_charaIconSprite[charaId] = sourceSprite;
				});

				// The first call for a charaId stores null, starts the load and returns null.
				// Later calls find the entry, so a second load is never started. They return null
				// until the callback fills the cache, then the sprite. Example: the first call for
				// id 5 returns null and starts the load; after the callback stores the sprite, the
				// next call for 5 returns it. Callers must ask again to pick up the image.
				return null;
			}
			// This is null while the load is still pending.
			return _charaIconSprite[charaId];
		}

		/// <summary>
		/// フレンド詳細ウィンドウを表示
		/// </summary>
		public void ShowFriendDetailWindow(int viewId)
		{
			// フレンド詳細情報読み込みAPI
			StartCoroutine(RequestFriendLoadDetailAPI(viewId));
		}

		/// <summary>
		/// フレンド情報取得API読み込み
		/// </summary>
		private IEnumerator RequestFriendLoadAPI()
		{
			// 新着フラグ表示を更新するフレンドステートを記録
			List<int> updateNewFlagStateList = new List<int>();
			// Each key found means that tab was viewed with new items. The key is removed, and its
			// state number (1 friend, 2 sent, 3 received) is added to showNewFlagStates.
			if (PlayerPrefs.HasKey("FriendIconBadgeFriend"))
			{
				PlayerPrefs.DeleteKey("FriendIconBadgeFriend");
				updateNewFlagStateList.Add(1);	// フレンド
			}
			if (PlayerPrefs.HasKey("FriendIconBadgeRequestTo"))
			{
				PlayerPrefs.DeleteKey("FriendIconBadgeRequestTo");
				updateNewFlagStateList.Add(2);	// 申請した
			}
			if (PlayerPrefs.HasKey("FriendIconBadgeRequestFrom"))
			{
				PlayerPrefs.DeleteKey("FriendIconBadgeRequestFrom");
				updateNewFlagStateList.Add(3);	// 申請された
			}
			// With no keys, an empty array is sent. PlayerPrefs.Save runs only when at least one
			// key was deleted.
			int[] showNewFlagStates = new int[0];
			if (updateNewFlagStateList.Count > 0)
			{
				showNewFlagStates = updateNewFlagStateList.ToArray();
				PlayerPrefs.Save();
			}

			// リクエストデータ作成
			FriendLoadAPIRequest requestParam = new FriendLoadAPIRequest();
			requestParam.showNewFlagStates = showNewFlagStates;

			// APIリクエスト
			FriendLoadAPI api = new FriendLoadAPI();
			// The callback replaces the friend, friend-user and greet lists in GlobalData, which
			// every later ChangeContentsSelect call reads.
			api.Request(requestParam, (FriendLoadAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);
				gdata.UpdateGreetList(response.greets);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				// Start yields on this coroutine, so the list is built only after this loop sees
				// IsCompleted.
				yield return null;
			}
		}

		/// <summary>
		/// フレンド詳細情報読み込みAPI
		/// </summary>
		public IEnumerator RequestFriendLoadDetailAPI(int viewId)
		{
			// リクエストデータ作成
			FriendLoadDetailAPIRequest requestParam = new FriendLoadDetailAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendLoadDetailAPI api = new FriendLoadDetailAPI();
			// The detail window opens only from the callback; the coroutine itself only waits.
			api.Request(requestParam, (FriendLoadDetailAPIResponse response) =>
			{
				// 指定viewのフレンド情報取得
				Friend friend = new Friend(response.friend);

				// 指定viewのフレンド詳細情報取得
				FriendUserDetail friendUserDetail = new FriendUserDetail(response.friendUserDetail);

				// フレンド詳細ウィンドウを表示
				_friendDetailWindow.Show(friend, friendUserDetail);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド申請API
		/// </summary>
		public IEnumerator RequestFriendRequestAPI(int viewId)
		{
			// リクエストデータ作成
			FriendRequestAPIRequest requestParam = new FriendRequestAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendRequestAPI api = new FriendRequestAPI();
			// In the callback, the lists are replaced, the sent-requests key is removed so its
			// badge can show counts again, and the detail window closes. The current tab is then
			// rebuilt from the new lists before the result window appears.
			api.Request(requestParam, (FriendRequestAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);

				// フレンド申請したユーザーのアイコンの情報を削除
				PlayerPrefs.DeleteKey("FriendIconBadgeRequestTo");
				PlayerPrefs.Save();

				// フレンド詳細ウィンドウを閉じる
				_friendDetailWindow.Hide();

				// 一覧部分の表示を更新
				ChangeContentsSelect(SelectTabMode);

				// フレンド結果ウィンドウ表示
				_friendResultWindow.Show(response.result);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド承認API
		/// </summary>
		public IEnumerator RequestFriendAcceptAPI(int viewId)
		{
			// リクエストデータ作成
			FriendAcceptAPIRequest requestParam = new FriendAcceptAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendAcceptAPI api = new FriendAcceptAPI();
			// This follows the same sequence as RequestFriendRequestAPI, but it clears the Friend
			// tab key instead.
			api.Request(requestParam, (FriendAcceptAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);

				// フレンドリストのアイコンの情報を削除
				PlayerPrefs.DeleteKey("FriendIconBadgeFriend");
				PlayerPrefs.Save();

				// フレンド詳細ウィンドウを閉じる
				_friendDetailWindow.Hide();

				// 一覧部分の表示を更新
				ChangeContentsSelect(SelectTabMode);

				// フレンド結果ウィンドウ表示
				_friendResultWindow.Show(response.result);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド拒否API
		/// </summary>
		public IEnumerator RequestFriendRejectAPI(int viewId)
		{
			// リクエストデータ作成
			FriendRejectAPIRequest requestParam = new FriendRejectAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendRejectAPI api = new FriendRejectAPI();
			// This follows the same sequence as RequestFriendRequestAPI, but it clears the
			// received-requests key.
			api.Request(requestParam, (FriendRejectAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);

				// フレンド申請されたユーザーの情報を削除
				PlayerPrefs.DeleteKey("FriendIconBadgeRequestFrom");
				PlayerPrefs.Save();

				// フレンド詳細ウィンドウを閉じる
				_friendDetailWindow.Hide();

				// 一覧部分の表示を更新
				ChangeContentsSelect(SelectTabMode);

				// フレンド結果ウィンドウ表示
				_friendResultWindow.Show(response.result);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド申請取消API
		/// </summary>
		public IEnumerator RequestFriendRequestCancelAPI(int viewId)
		{
			// リクエストデータ作成
			FriendRequestCancelAPIRequest requestParam = new FriendRequestCancelAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendRequestCancelAPI api = new FriendRequestCancelAPI();
			// This follows the same sequence as RequestFriendRequestAPI and also clears the
			// sent-requests key.
			api.Request(requestParam, (FriendRequestCancelAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);

				// フレンド申請を取消したユーザーの情報を削除
				PlayerPrefs.DeleteKey("FriendIconBadgeRequestTo");
				PlayerPrefs.Save();

				// フレンド詳細ウィンドウを閉じる
				_friendDetailWindow.Hide();

				// 一覧部分の表示を更新
				ChangeContentsSelect(SelectTabMode);

				// フレンド結果ウィンドウ表示
				_friendResultWindow.Show(response.result);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド削除API
		/// </summary>
		public IEnumerator RequestFriendRemoveAPI(int viewId)
		{
			// リクエストデータ作成
			FriendRemoveAPIRequest requestParam = new FriendRemoveAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendRemoveAPI api = new FriendRemoveAPI();
			// This follows the same sequence as RequestFriendRequestAPI, but it clears the Friend
			// tab key.
			api.Request(requestParam, (FriendRemoveAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				gdata.UpdateFriendList(response.friends);
				gdata.UpdateFriendUserList(response.friendUsers);

				// フレンドのユーザーの情報を削除
				PlayerPrefs.DeleteKey("FriendIconBadgeFriend");
				PlayerPrefs.Save();

				// フレンド詳細ウィンドウを閉じる
				_friendDetailWindow.Hide();

				// 一覧部分の表示を更新
				ChangeContentsSelect(SelectTabMode);

				// フレンド結果ウィンドウ表示
				_friendResultWindow.Show(response.result);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド検索viewId指定API
		/// </summary>
		public IEnumerator RequestFriendSearchViewIdAPI(int viewId)
		{
			// リクエストデータ作成
			FriendSearchViewIdAPIRequest requestParam = new FriendSearchViewIdAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendSearchViewIdAPI api = new FriendSearchViewIdAPI();
			// When ret is 1, the detail window opens for the found user and the current tab is
			// left as it is. Any other ret clears the kept search result and switches to the
			// Search tab with a null list. The search window is hidden in both cases.
			api.Request(requestParam, (FriendSearchViewIdAPIResponse response) =>
			{
				// 検索OKの場合
				if (response.ret == 1)
				{
					// フレンド詳細ウィンドウを表示
					{
						// 指定viewのフレンド情報取得
						Friend friend = new Friend(response.friend);

						// 指定viewのフレンド詳細情報取得
						FriendUserDetail friendUserDetail = new FriendUserDetail(response.friendUserDetail);

						// フレンド詳細ウィンドウを表示
						_friendDetailWindow.Show(friend, friendUserDetail);
					}
				}
				// 検索NGの場合
				else
				{
					// 検索結果を初期化する
					_searchFriendUserList = null;

					// 表示更新
					ChangeContentsSelect(TabMode.Search);
				}

				// フレンド検索ウィンドウを閉じる
				_friendSearchWindow.Hide();
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンド検索charaId指定API
		/// </summary>
		public IEnumerator RequestFriendSearchCharaIdAPI(int charaId)
		{
			// リクエストデータ作成
			FriendSearchCharaIdAPIRequest requestParam = new FriendSearchCharaIdAPIRequest();
			requestParam.charaId = charaId;

			// APIリクエスト
			FriendSearchCharaIdAPI api = new FriendSearchCharaIdAPI();
			api.Request(requestParam, (FriendSearchCharaIdAPIResponse response) =>
			{
				// リスト表示処理で利用するフレンドユーザーリストを更新
				_searchFriendUserList = null;
				// The previous result is replaced wholesale, so the Search tab then lists only the
				// users from this response.
				_searchFriendUserList = new FriendUserList(response.friendUsers);

				// 一覧部分の表示を更新
				ChangeContentsSelect(TabMode.Search);

				// フレンド検索ウィンドウを閉じる
				_friendSearchWindow.Hide();
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンドあいさつ1回API
		/// </summary>
		public IEnumerator RequestFriendGreetAPI(int viewId)
		{
			// リクエストデータ作成
			FriendGreetAPIRequest requestParam = new FriendGreetAPIRequest();
			requestParam.viewId = viewId;

			// APIリクエスト
			FriendGreetAPI api = new FriendGreetAPI();
			api.Request(requestParam, (FriendGreetAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				{
					// Only this friend's greet is merged through UpdateResponse, while greet-all
					// replaces the whole greet list.
					gdata.UpdateUser(response.user);
					gdata.GreetList.UpdateResponse(response.greet);
				}

				// ユーザーCP更新
				_userCPView.Refresh();

				// コンテンツリスト切り替え(タブの表示切り替えをしているのは、ハート表示を変えるため)
				ChangeContentsSelect(TabMode.Friend);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}

		/// <summary>
		/// フレンドあいさつすべてAPI
		/// </summary>
		public IEnumerator RequestFriendGreetAllAPI()
		{
			// リクエストデータ作成
			FriendGreetAllAPIRequest requestParam = new FriendGreetAllAPIRequest();

			// APIリクエスト
			FriendGreetAllAPI api = new FriendGreetAllAPI();
			// The callback updates the user and the full greet list, refreshes CP and reselects
			// the Friend tab. Reselecting the tab also decides again whether the greet-all button
			// stays visible.
			api.Request(requestParam, (FriendGreetAllAPIResponse response) =>
			{
				GlobalData gdata = GlobalData.Instance;

				// グローバルデータ更新
				{
					gdata.UpdateUser(response.user);
					gdata.UpdateGreetList(response.greets);
				}

				// ユーザーCP更新
				_userCPView.Refresh();

				// コンテンツリスト切り替え(タブの表示切り替えをしているのは、ハート表示を変えるため)
				ChangeContentsSelect(TabMode.Friend);
			});

			// 完了まで待機
			while (!api.IsCompleted)
			{
				yield return null;
			}
		}
	}
}
