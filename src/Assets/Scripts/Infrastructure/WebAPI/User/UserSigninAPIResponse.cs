/*
 * Receives the full sign-in reply through JsonUtility, which fills each public field from the JSON
 * key of the same name. The field set matches UserRegisterAPIResponse except for two extra keys,
 * migration and su_key, and one key spelled differently, clubroomFooterBarTexts. Keys absent from
 * the reply leave fields at their defaults.
 */
using System;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Infrastructure.WebAPI.User;
using Allavo.Infrastructure.WebAPI.Story;
using Allavo.Infrastructure.WebAPI.Chara;
using Allavo.Infrastructure.WebAPI.Item;
using Allavo.Infrastructure.WebAPI.Emblem;

namespace Allavo.Infrastructure.WebAPI.User
{
	/**
	 * UserSigninAPIのレスポンスクラス。
	 * フィールド変数名はそのままJSONのKEY名になります。
	 */
	[Serializable]
	public class UserSigninAPIResponse : JsonModel
	{
		public UserResponse user;
		/// <summary>
		/// The key and iv strings arrive here, inside the userAuth object.
		/// </summary>
		public UserAuthResponse userAuth;
		public UserConfigResponse userConfig;
		public UserEmblemResponse userEmblem;

		/// <summary>
		/// Written in full because the WebAPI Core namespace is not imported; only
		/// Allavo.Domain.Core is.
		/// </summary>
		public Allavo.Infrastructure.WebAPI.Core.SStarResponse sstar;

		public CharaResponse[] charas;
		public TeamResponse[] teams;

		/// <summary>
		/// This field is a List, like allavoMapCharaStatuses. JsonUtility fills it from a JSON
		/// array just as it fills the array fields.
		/// </summary>
		public System.Collections.Generic.List<Allavo.Infrastructure.WebAPI.Story.StoryResponse> storys;
		public StoryChapterKeyResponse[] storyChapterKeys;
		public ItemResponse[] items;
		public ItemCharaStatusResponse[] itemCharaStatuses;
		public EmblemResponse[] emblems;
		public string[] posts;

		/// <summary>
		/// None of the Challenge, AllavoMap, Banner, Event, Shop or Migration namespaces is
		/// imported here, so their types are written in full.
		/// </summary>
		public Allavo.Infrastructure.WebAPI.Challenge.ChallengeResponse[] challenges;
		// 保有コスチューム
		public string[] costumes;
		// キズナレベル
		public CharaAllavoResponse[] charaKizunas;

		public Allavo.Infrastructure.WebAPI.AllavoMap.AllavoMapCharaResponse[] allavoMapCharas;
		public Allavo.Infrastructure.WebAPI.AllavoMap.AllavoMapCostumeResponse[] allavoMapCostumes;
		public System.Collections.Generic.List<Allavo.Infrastructure.WebAPI.AllavoMap.AllavoMapCharaStatusResponse> allavoMapCharaStatuses;
		//シナリオ
		public string[] scenarios;
		//　解放されたCGのナンバーリング一覧
		public int[] cgs;

		public Allavo.Infrastructure.WebAPI.Banner.MasterBannerResponse[] masterBanners;
		public Allavo.Infrastructure.WebAPI.Event.MasterEventResponse[] masterEvents;
		public Allavo.Infrastructure.WebAPI.Event.MasterSkillSpecialResponse[] masterSkillSpecials;

		/// <summary>
		/// The same TutorialResponse that tutorial/update returns, carrying only progress.
		/// </summary>
		public Allavo.Infrastructure.WebAPI.Tutorial.TutorialResponse tutorial;

		public Allavo.Infrastructure.WebAPI.Shop.PurchaseLimitResponse purchaseLimit;
		public Allavo.Infrastructure.WebAPI.Shop.PurchaseCountResponse[] purchaseCounts;
		/// <summary>
		/// Present only in the sign-in reply. It parses the migration key into a MigrationResponse.
		/// </summary>
		public Allavo.Infrastructure.WebAPI.Migration.MigrationResponse migration;
		// ユーザーが視聴できるボイスのid一覧
		public int[] voiceIds;
		// ログインボーナスが次に出る時間
		public long loginBonusNextTime;

		//マイルームの炉端での一回端末で遊んだ時に発生するメニューのID
		public int settingMenuToSerial;
		//今日の攻略コメントの表示状態
		public string[] clubroomFooterBarTexts;
		//必殺技のid一覧
		public string[] skills;
		//消耗アイテムの所持数
		public Allavo.Infrastructure.WebAPI.Item.RecoveryItemResponse[] recoveryItems;
		public Allavo.Infrastructure.WebAPI.Item.KeyItemResponse[] keyItems;
		//ルーム用アイテム
		public Allavo.Infrastructure.WebAPI.Room.RoomItemResponse[] roomItems;
		//戦術パラメータ
		public Allavo.Infrastructure.WebAPI.Strategy.StrategyResponse strategy;
		//戦術パフォーマンス
		public Allavo.Infrastructure.WebAPI.SoccerGameEncounter.SoccerGameEncounterResponse[] encounters;
		//ゲームの定義
		public Allavo.Infrastructure.WebAPI.Core.GameDefineResponse gameDefine;
		//グローバルメニュー
		public string globalMenuResponse;
		//回復CP
		public Allavo.Infrastructure.WebAPI.Core.RecoveryCPDailyResponse recoveryCPDailyResponse;
		//交換ポイント
		public int exchangePoint;
		//退避データ
		public UserSaveResponse[] userSaveResponses;

		/// <summary>
		/// A string read from the su_key key. UserRegisterAPIResponse has no such field.
		/// </summary>
		public string su_key;

	}
}
