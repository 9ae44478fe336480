/*
 * Keeps one in-memory copy of the signed-in user's state as read-only properties. Each property is
 * replaced whole by a new domain object built from an API response. UpdateUserSignin, and
 * UpdateUserRegister (which turns its response into the sign-in shape), first call Cleanup and
 * then rebuild the user's data; the Update methods later swap single parts as other APIs answer.
 * Cleanup builds parts that sign-in does not fill, such as products, event maps, exchanges and
 * friends, from empty or null input so that they are not null before their own APIs answer. The
 * last news ID and the club-room flag can also live in PlayerPrefs across launches.
 */
using UnityEngine;
using Amazing;
using Allavo.Domain.AllavoMap;
using Allavo.Domain.Banner;
using Allavo.Domain.CG;
using Allavo.Domain.Challenge;
using Allavo.Domain.Chara;
using Allavo.Domain.Emblem;
using Allavo.Domain.Event;
using Allavo.Domain.EventMap;
using Allavo.Domain.Exchange;
using Allavo.Domain.Friend;
using Allavo.Domain.Item;
using Allavo.Domain.Migration;
using Allavo.Domain.Post;
using Allavo.Domain.Room;
using Allavo.Domain.Scenario;
using Allavo.Domain.Shop;
using Allavo.Domain.Skill;
using Allavo.Domain.SoccerGameEncounter;
using Allavo.Domain.Story;
using Allavo.Domain.Team;
using Allavo.Domain.Tutorial;
using Allavo.Domain.Voice;
using Allavo.Infrastructure.WebAPI.User;
using WebAPI = Allavo.Infrastructure.WebAPI;

namespace Allavo.Domain.Core
{
	/// <summary>
	/// ログイン中のユーザーのデータ。サインイン（新規登録）の結果で作られ、各APIの結果で更新される
	/// </summary>
	public class GlobalData : Singleton<GlobalData>
	{
		/// <summary>
		/// PlayerPrefs key for the club-room flag; Cleanup reads it, and it is written only when
		/// UpdateClubroomUpdateFlag is asked to save.
		/// </summary>
		private const string CLUBROOM_UPDATE_FLAG_KEY = "ClubroomUpdateFlag";
		/// <summary>
		/// PlayerPrefs key behind LastNewsId; it is written by UpdateLastNewsID and is not reset by
		/// Cleanup.
		/// </summary>
		private const string LAST_NEWS_ID_KEY = "LastNewsId";

		// ユーザー
		public User User { get; private set; }
		/// <summary>
		/// The User replaced by the latest UpdateUser; it is null after Cleanup and after sign-in
		/// until the first UpdateUser.
		/// </summary>
		public User PrevUser { get; private set; }
		public UserConfig UserConfig { get; private set; }
		public UserEmblem UserEmblem { get; private set; }
		/// <summary>
		/// Null unless the sign-in response carried migration data or UpdateUserMigration was
		/// called; ClearUserMigration sets it back to null.
		/// </summary>
		public UserMigration UserMigration { get; private set; }
		public UserSaveList UserSaveList { get; private set; }
		public UserTutorial UserTutorial { get; private set; }
		public int SettingMenuToSerial { get; private set; }

		// 通貨・ショップ
		public SStar SStar { get; private set; }
		public ProductList ProductList { get; private set; }
		public PurchaseLimit PurchaseLimit { get; private set; }
		public PurchaseCountList PurchaseCountList { get; private set; }
		/// <summary>
		/// False after Cleanup; SetIsDisplayTapjoy turns any non-zero int into true.
		/// </summary>
		public bool IsDisplayTapjoy { get; private set; }
		public RecoveryCPDaily RecoveryCPDaily { get; private set; }

		// キャラ・所持品
		public CharaList CharaList { get; private set; }
		public CostumeList CostumeList { get; private set; }
		public SkillList SkillList { get; private set; }
		public ItemList ItemList { get; private set; }
		public ItemCharaStatusList ItemCharaStatusList { get; private set; }
		public KeyItemList KeyItemList { get; private set; }
		public RecoveryItemList RecoveryItemList { get; private set; }
		public RoomItemList RoomItemList { get; private set; }
		public CharaAllavoList CharaAllavoList { get; private set; }
		public VoiceList VoiceList { get; private set; }
		public CGList CGList { get; private set; }
		public ScenarioList ScenarioList { get; private set; }

		// チーム
		public TeamList TeamList { get; private set; }
		public Allavo.Domain.Strategy.Strategy Strategy { get; private set; }

		// ストーリー・ADV
		public StoryUser StoryUser { get; private set; }
		public StoryChapterKey StoryChapterKey { get; private set; }
		/// <summary>
		/// Not filled by sign-in; Cleanup makes a fresh Adv, so each sign-in starts with a new one.
		/// </summary>
		public Adv Adv { get; private set; }

		// キズナマップ
		public AllavoMapCharaList AllavoMapCharaList { get; private set; }
		public AllavoMapCostumeList AllavoMapCostumeList { get; private set; }
		public AllavoMapCharaStatusList AllavoMapCharaStatusList { get; private set; }

		// イベント・交換・エンカウント
		public MasterEventList MasterEventList { get; private set; }
		public EventMapList EventMapList { get; private set; }
		public EventMapPoint EventMapPoint { get; private set; }
		public ExchangePoint ExchangePoint { get; private set; }
		public ExchangeNumList ExchangeNumList { get; private set; }
		public MasterExchangeList MasterExchangeList { get; private set; }
		public MasterExchangeTabList MasterExchangeTabList { get; private set; }
		public MasterSkillSpecialList MasterSkillSpecialList { get; private set; }
		public EncounterList EncounterList { get; private set; }

		// フレンド・エンブレム
		public FriendList FriendList { get; private set; }
		public FriendUserList FriendUserList { get; private set; }
		public GreetList GreetList { get; private set; }
		public EmblemList EmblemList { get; private set; }

		// ホーム・メニュー
		public GlobalMenu GlobalMenu { get; private set; }
		public MasterBannerList MasterBannerList { get; private set; }
		public FooterBarTextList ClubroomFooterBarTextList { get; private set; }
		public ChallengeList ChallengeList { get; private set; }
		public PostList PostList { get; private set; }
		public PostHistoryList PostHistoryList { get; private set; }
		public GameDefine GameDefine { get; private set; }
		public string CheckedSchemeId { get; private set; }
		public long LoginBonusNextTime { get; private set; }
		/// <summary>
		/// Cleanup loads this from PlayerPrefs (default 1), and sign-in then sets it to 1 in any
		/// case.
		/// </summary>
		public int ClubroomUpdateFlag { get; private set; }

		// お知らせは端末に保存して既読を引き継ぐ
		public int LastNewsId { get { return PlayerPrefs.GetInt(LAST_NEWS_ID_KEY, 0); } }

		/// <summary>
		/// Running Cleanup here gives the placeholder parts their empty values from construction.
		/// </summary>
		private GlobalData() {
			Cleanup();
		}

		/// <summary>
		/// 新規登録の結果で初期化する（サインインと同じ内容が届く）
		/// </summary>
		public void UpdateUserRegister(UserRegisterAPIResponse response) {
			// The JsonUtility round trip copies every field whose name and type match into a
			// sign-in response; fields that exist on only one side are dropped.
			var signin = JsonUtility.FromJson<UserSigninAPIResponse>(JsonUtility.ToJson(response));
			// The register response names this field clubroomFooterBarText, and sign-in names it
			// clubroomFooterBarTexts, so the JSON copy misses it and it is set by hand.
			signin.clubroomFooterBarTexts = response.clubroomFooterBarText;
			UpdateUserSignin(signin);
		}

		/// <summary>
		/// サインインの結果で初期化する
		/// </summary>
		public void UpdateUserSignin(UserSigninAPIResponse response) {
			// Clearing first drops the previous user's data, including PrevUser, and resets the
			// placeholder parts before the new ones are built.
			Cleanup();
			User = new User(response.user);
			UserConfig = new UserConfig(response.userConfig);
			UserEmblem = new UserEmblem(response.userEmblem);
			UserSaveList = new UserSaveList(response.userSaveResponses);
			UserTutorial = new UserTutorial(response.tutorial);
			// When the response has no migration data, UserMigration stays null from Cleanup.
			if (response.migration != null) {
				UserMigration = new UserMigration(response.migration);
			}
			SettingMenuToSerial = response.settingMenuToSerial;
			UpdateSStar(response.sstar);
			PurchaseLimit = new PurchaseLimit(response.purchaseLimit);
			PurchaseCountList = new PurchaseCountList(response.purchaseCounts);
			// Reads .daily, so the response must carry recoveryCPDailyResponse.
			RecoveryCPDaily = new RecoveryCPDaily(response.recoveryCPDailyResponse.daily);

			// キャラはコスチューム・ステータスを参照するので後に作る
			CostumeList = new CostumeList(response.costumes);
			SkillList = new SkillList(response.skills);
			AllavoMapCharaStatusList = new AllavoMapCharaStatusList(response.allavoMapCharaStatuses);
			ItemCharaStatusList = new ItemCharaStatusList(response.itemCharaStatuses);
			CharaList = new CharaList(response.charas);
			CharaAllavoList = new CharaAllavoList(response.charaKizunas);
			ItemList = new ItemList(response.items);
			KeyItemList = new KeyItemList(response.keyItems);
			RecoveryItemList = new RecoveryItemList(response.recoveryItems);
			RoomItemList = new RoomItemList(response.roomItems);
			VoiceList = new VoiceList(response.voiceIds);
			CGList = new CGList(response.cgs);
			ScenarioList = new ScenarioList(response.scenarios);
			TeamList = new TeamList(response.teams);
			UpdateStrategy(response.strategy);

			StoryUser = new StoryUser(response.storys);
			StoryChapterKey = new StoryChapterKey(response.storyChapterKeys);
			AllavoMapCharaList = new AllavoMapCharaList(response.allavoMapCharas);
			AllavoMapCostumeList = new AllavoMapCostumeList(response.allavoMapCostumes);
			MasterEventList = new MasterEventList(response.masterEvents);
			MasterSkillSpecialList = new MasterSkillSpecialList(response.masterSkillSpecials);
			EncounterList = new EncounterList(response.encounters);
			UpdateExchangePoint(response.exchangePoint);
			EmblemList = new EmblemList(response.emblems);

			// Replaces the menu that Cleanup built from null.
			GlobalMenu = new GlobalMenu(response.globalMenuResponse);
			MasterBannerList = new MasterBannerList(response.masterBanners);
			ClubroomFooterBarTextList = new FooterBarTextList(response.clubroomFooterBarTexts);
			ChallengeList = new ChallengeList(response.challenges);
			PostList = new PostList(response.posts);
			UpdateGameDefine(response.gameDefine);
			LoginBonusNextTime = response.loginBonusNextTime;
			// ログイン後の最初のクラブルームで情報を取り直す
			ClubroomUpdateFlag = 1;
		}

		/// <summary>
		/// ログイン情報を破棄する
		/// </summary>
		public void Cleanup() {
			// User goes to null here, so any read of User between Cleanup and the next sign-in
			// sees null.
			User = null;
			PrevUser = null;
			UserMigration = null;
			UserTutorial = null;
			Adv = new Adv();
			PostHistoryList = new PostHistoryList(null);
			ProductList = new ProductList(new WebAPI.Shop.ProductResponse[0]);
			EventMapList = new EventMapList(new WebAPI.EventMap.EventMapResponse[0]);
			EventMapPoint = new EventMapPoint(0, 0);
			ExchangeNumList = new ExchangeNumList(null);
			MasterExchangeList = new MasterExchangeList(null);
			MasterExchangeTabList = new MasterExchangeTabList(null);
			FriendList = new FriendList((WebAPI.Friend.FriendResponse[])null);
			FriendUserList = new FriendUserList((WebAPI.Friend.FriendUserResponse[])null);
			GreetList = new GreetList(null);
			GlobalMenu = new GlobalMenu(null);
			IsDisplayTapjoy = false;
			CheckedSchemeId = null;
			// Restores a value saved by UpdateClubroomUpdateFlag(flag, true), or 1 when nothing
			// was saved.
			ClubroomUpdateFlag = PlayerPrefs.GetInt(CLUBROOM_UPDATE_FLAG_KEY, 1);
		}

		public void UpdateUser(WebAPI.User.UserResponse response) {
			// Only the one previous user is kept; each call overwrites PrevUser.
			PrevUser = User;
			User = new User(response);
		}

		public void UpdateUserEmblem(UserEmblemResponse response) {
			UserEmblem = new UserEmblem(response);
		}

		public void UpdateUserMigration(WebAPI.Migration.MigrationResponse response) {
			UserMigration = new UserMigration(response);
		}

		public void ClearUserMigration() {
			UserMigration = null;
		}

		public void UpdateUserTutorial(WebAPI.Tutorial.TutorialResponse response) {
			UserTutorial = new UserTutorial(response);
		}

		public void UpdateSStar(WebAPI.Core.SStarResponse response) {
			// Free and paid SStar are stored together in one new SStar.
			SStar = new SStar(response.freeSStar, response.paySStar);
		}

		public void UpdateProductList(WebAPI.Shop.ProductResponse[] responses) {
			ProductList = new ProductList(responses);
		}

		public void UpdateRecoveryCPDaily(WebAPI.Core.RecoveryCPDailyResponse response) {
			RecoveryCPDaily = new RecoveryCPDaily(response.daily);
		}

		public void UpdatePurchaseLimit(WebAPI.Shop.PurchaseLimitResponse response) {
			PurchaseLimit = new PurchaseLimit(response);
		}

		public void SetIsDisplayTapjoy(int isDisplayTapjoy) {
			// Example: 0 gives false; 1 or 2 gives true.
			IsDisplayTapjoy = isDisplayTapjoy != 0;
		}

		public void UpdateRoomItemList(WebAPI.Room.RoomItemResponse[] responses) {
			RoomItemList = new RoomItemList(responses);
		}

		public void UpdateTeams(WebAPI.Team.TeamResponse[] responses) {
			TeamList = new TeamList(responses);
		}

		public void UpdateStrategy(WebAPI.Strategy.StrategyResponse response) {
			Strategy = new Allavo.Domain.Strategy.Strategy(response);
		}

		public void UpdateGameDefine(WebAPI.Core.GameDefineResponse response) {
			GameDefine = new GameDefine(response);
		}

		public void UpdateEventMapList(WebAPI.EventMap.EventMapResponse[] responses) {
			EventMapList = new EventMapList(responses);
		}

		/// <summary>
		/// The event ID is stored together with the points; Cleanup's placeholder uses 0 for both.
		/// </summary>
		public void UpdateEventMapPoint(int eventId, int emp) {
			EventMapPoint = new EventMapPoint(eventId, emp);
		}

		public void UpdateExchangePoint(int point) {
			ExchangePoint = new ExchangePoint(point);
		}

		public void UpdateExchangeNumList(WebAPI.Exchange.ExchangeNumResponse[] responses) {
			ExchangeNumList = new ExchangeNumList(responses);
		}

		public void UpdateMasterExchangeList(WebAPI.Exchange.MasterExchangeResponse[] responses) {
			MasterExchangeList = new MasterExchangeList(responses);
		}

		public void UpdateMasterExchangeTabList(WebAPI.Exchange.MasterExchangeTabResponse[] responses) {
			MasterExchangeTabList = new MasterExchangeTabList(responses);
		}

		public void UpdateFriendList(WebAPI.Friend.FriendResponse[] responses) {
			FriendList = new FriendList(responses);
		}

		public void UpdateFriendUserList(WebAPI.Friend.FriendUserResponse[] responses) {
			FriendUserList = new FriendUserList(responses);
		}

		public void UpdateGreetList(WebAPI.Friend.GreetResponse[] responses) {
			GreetList = new GreetList(responses);
		}

		public void UpdateEmblemList(WebAPI.Emblem.EmblemResponse[] responses) {
			EmblemList = new EmblemList(responses);
		}

		public void UpdateChallenges(WebAPI.Challenge.ChallengeResponse[] responses) {
			ChallengeList = new ChallengeList(responses);
		}

		public void UpdateLoginBonusNextTime(long loginBonusNextTime) {
			LoginBonusNextTime = loginBonusNextTime;
		}

		public void SetCheckedSchemeId(string schemeId) {
			CheckedSchemeId = schemeId;
		}

		public void UpdateLastNewsID(int newsId) {
			// There is no field behind this; LastNewsId reads the saved value back right away.
			PlayerPrefs.SetInt(LAST_NEWS_ID_KEY, newsId);
		}

		// isSave が true なら端末にも保存して次回起動に引き継ぐ
		public void UpdateClubroomUpdateFlag(int flag, bool isSave) {
			// Example: (0, false) changes only this session's value, and the next Cleanup restores
			// the saved one; (0, true) also makes 0 the value that Cleanup loads.
			ClubroomUpdateFlag = flag;
			if (isSave) {
				PlayerPrefs.SetInt(CLUBROOM_UPDATE_FLAG_KEY, flag);
			}
		}

		/// <summary>
		/// 新キズナマップか（新マップのマスターが配信されていれば新マップ）
		/// </summary>
		public bool IsNewAllavoMap() {
			// Decided by a file on the device, not by server data: true once
			// m_allavo_map_chara2.tsv exists under MasterDataPath.
			return Singleton<LocalFileManager>.Instance.isFile(MasterDataManager.MasterDataPath + "m_allavo_map_chara2.tsv");
		}
	}
}
