/*
 * Collects string constants that serve as storage keys, grouped by topic. The groups cover ids and
 * crypt values, match text choices, purchase state, scenario and match results, settings, tutorial
 * flags and friend-icon state. The value string, not the constant name, is the stored key. Every
 * value but one equals its constant's name, and no two values repeat.
 */
namespace Allavo
{
	public class PlayerPrefsKey
	{
		/// <summary>
		/// Changing any value here makes entries saved under the old string unreachable through the
		/// new one. Renaming a constant alone changes nothing stored.
		/// </summary>
		public const string UserId							= "UserId";                                 // ユーザーＩＤ
		public const string ViewId							= "ViewId";                                 // 表示IＤ
		/// <summary>
		/// Only the key names live here. Nothing in this class holds or produces the crypt values
		/// themselves.
		/// </summary>
		public const string CryptKey						= "CryptKey";                               // 暗号化キー
		public const string CryptIV							= "CryptIV";                                // 暗号化ＩＶ


        // ===================================================
        // 新対戦演出関連
        // ===================================================
        public const string SoccerMangaTextTargetCommon = "SoccerMangaTextTargetCommon";                     // ハイラ用ボールになにかと言うCPUチームが持っているかを判断するKEY
        public const string SoccerMangaTextVariationMain = "SoccerMangaTextVariationMain";                    //ハイラ用plused＋のテキスト決定
        public const string SoccerMangaTextVariationOther = "SoccerMangaTextVariationOther";                     //ハイラ用遺伝子の違いだなのテキスト決定
        public const string AgeType = "AgeType";

        // ===================================================
        // 購入処理関連
        // ===================================================
        public const string PURCHASE_RECEIPT                = "PURCHASE_RECEIPT";                       // 購入レシート
        public const string PURCHASE_PRODUCT_ID             = "PURCHASE_PRODUCT_ID";                    // 購入商品id
        public const string PURCHASE_STORE_PRODUCT_ID       = "PURCHASE_STORE_PRODUCT_ID";              // 購入storeの商品id
        public const string READING_SCENARIO_ID             = "READING_SCENARIO_ID" ;                   // 台詞が再生されたシナリオID

        /// <summary>
        /// Separate from MINI_GAME_SOCCER_RESULT_ID. The two hold independent entries because their
        /// strings differ.
        /// </summary>
        public const string GAME_SOCCER_RESULT_ID			= "GAME_SOCCER_RESULT_ID";					// サッカー結果画面番号
		public const string GAME_SOCCER_STRATEGY			= "GAME_SOCCER_STRATEGY";					// 戦術

        public const string MAIN_STORY_SCENARIO_READ        = "MAIN_STORY_SCENARIO_READ";               // メインストーリー用のシナリオ読了
        public const string MINI_GAME_SOCCER_RESULT_ID      = "MINI_GAME_SOCCER_RESULT_ID";                 // リトライマッチ用のデータ
        public const string SHOW_TEAM_EDIT_TIPS             = "SHOW_TEAM_EDIT_TIPS";                    //　編成画面に入った時にtipsを出した時を一度しか出さないために見た判定をもたせる
		/// <summary>
		/// The constant is SHOW_LOSED_PRACTICE_GUID, but its stored string is
		/// SHOW_LOSSED_PRACTICE_GUID. Lookups must go through the constant, and the string must
		/// stay as it is to keep reading earlier saves.
		/// </summary>
		public const string SHOW_LOSED_PRACTICE_GUID        = "SHOW_LOSSED_PRACTICE_GUID";              //　サッカーに勝てなくている時のみ、練習ガイドを出す用
		//ゲーム設定
		public const string BGM_VOLUME						= "BGM_VOLUME";								// BGM音量
		/// <summary>
		/// These settings keys are upper-case strings, while the config request and reply use field
		/// names such as seVolume. The two are different strings and do not share entries.
		/// </summary>
		public const string SE_VOLUME						= "SE_VOLUME";                              // SE音量
		public const string VOICE_VOLUME					= "VOICE_VOLUME";                           // voice音量
        public const string IS_NOTIFICATION                 = "IS_NOTIFICATION";                        // 通知オンオフ

		public const string ShowStoreReview					= "ShowStoreReview";						// ストアレビューを表示するか.
		public const string POSSESSION_CHARA_LIST                   = "POSSESSION_CHARA_LIST";                      //　試合に参加してて所持しているキャラリスト    

		public const string PRACTICE_CHARA_LIST            = "PRACTICE_CHARA_LIST";                        //　チーム編集画面で練習したいキャラをStringに
		
		public const string ShowTutorialAfterUserName = "ShowTutorialAfterUserName";        // チュートリアルマッチ後のユーザー登録終了後に表示するかどうか 
		public const string ChallengeCheckUnixTime = "ChallengeCheckUnixTime";	            // チャレンジ状態の日付更新時間のUnixTime.
		public const string ShowTutorialMainStoryInduction = "ShowTutorialMainStoryInduction";  // チュートリアル終了後のユーザー登録終了後にメインストーリーへの誘導チュートリアルを表示するかどうか

		// フレンドアイコンチェック状態
		public const string FriendIconBadgeFriend = "FriendIconBadgeFriend";                // フレンドタブアイコンチェック状態
		/// <summary>
		/// The three friend-icon keys differ only by suffix, so each tab's state is stored under
		/// its own entry.
		/// </summary>
		public const string FriendIconBadgeRequestTo = "FriendIconBadgeRequestTo";          // 送信要請タブアイコンチェック状態
		public const string FriendIconBadgeRequestFrom = "FriendIconBadgeRequestFrom";      // 受信タブアイコンチェック状態
		//エンブレムのロード状態
		public const string EmblemLoaded					= "EmblemLoaded";
	}
}
