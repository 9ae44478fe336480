/*
 * Holds shared game constants: age brackets, CP costs and recovery values, character ids, stat
 * caps, several id thresholds, error codes, and BGM and SE sound numbers, plus one color helper.
 * Most members are compile-time consts, but a few are mutable static fields that other code can
 * reassign at runtime. DefineColor.HexToColor turns a "#rrggbb" string into a Unity Color and
 * returns Color.clear when the string is not seven characters beginning with '#'. Apart from those
 * static fields nothing here holds state, so the order of members carries no meaning.
 */
using UnityEngine;

namespace Allavo.Core
{
  public static class Define
  {
    //////////////////
    /// <summary>不明【未設定】</summary>
    public const int AGE_TYPE_NONE = 0;
    /// <summary>１５歳以下</summary>
    public const int AGE_TYPE_15 = 1;
    /// <summary>１６歳～１９歳</summary>
    public const int AGE_TYPE_16_19 = 2;
    /// <summary>２０歳以上</summary>
    public const int AGE_TYPE_20 = 3;
    ///////////////////

    /// <summary>１からVSを押した時消費CP</summary>
    public const int PRACTICE_ONE_CONSUME_CP = 1;
    /// <summary>２からVSを押した時消費CP</summary>
    public const int PRACTICE_TWO_CONSUME_CP = 2;
    /// <summary>3からVSを押した時消費CP</summary>
    public const int PRACTICE_THREE_CONSUME_CP = 3;

    /// <summary>
    /// 汎用系
    /// </summary>
    ///////////////////
    public const int CP_RECOVERY_TIME = 300;  //CP回復秒数(5分)
    public const int SSTAR_RECOVERY_CP = 10;  //絆星取得時のCP回復量

    /// <summary>
    /// Unlike the const members around it, this and the other static fields below are ordinary
    /// mutable statics: they are read at run time rather than inlined into callers, can be
    /// reassigned anywhere, and cannot be used as case labels or attribute arguments.
    /// </summary>
    public static int OPENING_STORY_ID = 0;//オープニングのビジュアルノベル


    /// <summary>
    /// キャラID
    /// </summary>
    public const int CHARA_ID_YAIBA = 1;
    /// <summary>
    /// Character ids run 1 through 18 with no gaps across these groups; plain int constants get no
    /// duplicate check, so a new id must be compared against all of these by hand.
    /// </summary>
    public const int CHARA_ID_SHIINA = 2;
    public const int CHARA_ID_REI = 3;
    public const int CHARA_ID_HAYATO = 4;

    public const int CHARA_ID_RINYA = 5;
    public const int CHARA_ID_AIRA = 6;
    public const int CHARA_ID_NAGISA = 7;
    public const int CHARA_ID_ISANA = 8;
    public const int CHARA_ID_NAOYA = 9;

    public const int CHARA_ID_RYO = 10;
    public const int CHARA_ID_KURO = 11;
    public const int CHARA_ID_SYOGO = 12;
    public const int CHARA_ID_YUKI = 13;
    public const int CHARA_ID_TEO = 14;

    public const int CHARA_ID_NARU = 15;
    public const int CHARA_ID_HAZIME = 16;
    public const int CHARA_ID_ITARU = 17;
    public const int CHARA_ID_HANAO = 18;

    /// <summary>
    /// These caps are only numbers; any clamping to them happens where they are used, and the
    /// team-status and bond-point caps share the same value of 99999.
    /// </summary>
    public const int PARAM_CAP_STATUS = 9999;//ステータス上限
    public const int PARAM_CAP_TEAM_STATUS = 99999;//部ステ上限
    public const int PARAM_CAP_ALLAVO = 99999;//絆ポイント上限

    //プラクティスのサッカー部の人数
    public const int PRACTICE_MAX_MEMBER = 3;

    /// <summary>
    /// Kept as an "hh:mm:ss" string, so it must be parsed where it is used, and a badly formed
    /// value fails at that point rather than here.
    /// </summary>
    public static string DAILY_INTERVAL_TIME = "04:00:00";//デイリーボーナスなどの切り替えタイミング
    /// <summary>
    /// Every character-id constant above (1–18) lies below this value.
    /// </summary>
    public static int MOB_CHARACTER_START_ID = 10000;
    public static int MOB_CHARACTER_DEFAULT_STATUS = 10;

    public static int OPENING_ADV_ID = 100010100;
    public static int EVENT_STORY_ID = 1000000;

    /// <summary>
    /// Set above MOB_CHARACTER_START_ID and still well inside the int range (max 2,147,483,647), so
    /// ids counted upward from here do not overflow until after about two billion.
    /// </summary>
    public static int MANGA_KEEPER_CHARACTER_START_ID = 100000000;

    /// <summary>
    /// エラー発生時のコード番号
    /// </summary>
    public enum ERROR_CODE
    {
      /// <summary>
      /// Codes are explicit and run 10000001 through 10000042 with no gaps; asset-bundle codes come
      /// in pairs, with the "_NULL" code one above its load code. A member added without an
      /// initializer takes the previous value plus one, so appending after the last one gives
      /// 10000043.
      /// </summary>
      ASSET_BUNDLE_LOAD = 10000001,
      ASSET_BUNDLE_LOAD_NULL = 10000002,
      ADV_ASSET_BUNDLE_LOAD = 10000003,
      ADV_ASSET_BUNDLE_LOAD_NULL = 10000004,
      BANNER_ASSET_BUNDLE_LOAD = 10000005,
      BANNER_ASSET_BUNDLE_LOAD_NULL = 10000006,
      BG_ASSET_BUNDLE_LOAD = 10000007,
      BG_ASSET_BUNDLE_LOAD_NULL = 10000008,
      CG_ASSET_BUNDLE_LOAD = 10000009,
      CG_ASSET_BUNDLE_LOAD_NULL = 10000010,
      CHARA_ASSET_BUNDLE_LOAD = 10000011,
      CHARA_ASSET_BUNDLE_LOAD_NULL = 10000012,
      ITEM_ASSET_BUNDLE_LOAD = 10000013,
      ITEM_ASSET_BUNDLE_LOAD_NULL = 10000014,
      MANGA_ASSET_BUNDLE_LOAD = 10000015,
      MANGA_ASSET_BUNDLE_LOAD_NULL = 10000016,
      SD_ASSET_BUNDLE_LOAD = 10000017,
      SD_ASSET_BUNDLE_LOAD_NULL = 10000018,
      SD_PRACTICE_ASSET_BUNDLE_LOAD = 10000019,
      SD_PRACTICE_ASSET_BUNDLE_LOAD_NULL = 10000020,
      SOCCER_CONFIRM_STRATEGY_NULL = 10000021,
      WINDOW_INITIALIZE_FALSE = 10000022,
      STRATEGY_GLOBAL_NULL = 10000023,
      STRATEGY_GLOBAL_DATA_NULL = 10000024,
      STRATEGY_MASTER_DATA_NULL = 10000025,
      STRATEGY_NAME_SHOOT_NULL = 10000026,
      STRATEGY_PARAM_SHOOT_NULL = 10000027,
      STRATEGY_NAME_DRIBBLE_NULL = 10000028,
      STRATEGY_PARAM_DRIBBLE_NULL = 10000029,
      STRATEGY_NAME_PASS_NULL = 10000030,
      STRATEGY_PARAM_PASS_NULL = 10000031,
      STRATEGY_NAME_DEFENSE_NULL = 10000032,
      STRATEGY_PARAM_DEFENSE_NULL = 10000033,
      STRATEGY_MASTER_SHOOT_RECORD_NULL = 10000034,
      STRATEGY_MASTER_DRIBBLE_RECORD_NULL = 10000035,
      STRATEGY_MASTER_PASS_RECORD_NULL = 10000036,
      STRATEGY_MASTER_DEFENSE_RECORD_NULL = 10000037,
      STRATEGY_POPUP_OPEN_ERROR_CLOSE_BUTTON = 10000038,
      STRATEGY_POPUP_OPEN_ERROR_SET_TEXT = 10000039,
      STARTEGY_POPUP_OPEN_ERROR_UPDATING = 10000040,
      COLLECTION_ROOM_ASSET_BUNDLE_LOAD      = 10000041,
      COLLECTION_ROOM_ASSET_BUNDLE_LOAD_NULL = 10000042,
    }

    /// <summary>
    /// A new Color is built on every get; since Color is a struct, each caller gets its own copy,
    /// and changing it leaves the property unaffected. Alpha 1 makes it fully opaque.
    /// </summary>
    public static Color COLOR_PARAM_UP { get { return new Color(0.8862745f, 0.39215687f, 0.39215687f, 1f); } }
  }

  /// <summary>
  /// Sound numbers for BGM; the sequence skips 7 and 8, and nothing stops two names from sharing a
  /// number.
  /// </summary>
  public class DefineBGM
  {
    public const int TITLE = 1;
    public const int MAIN = 2;
    public const int SORROW = 3;
    public const int COMICAL = 4;
    public const int TENSION = 5;
    public const int RESOLVE = 6;
    public const int GAME_MOB = 9;
    public const int GAME_RIVAL = 10;
    public const int RESULT = 11;
    public const int ALLAVO_MAP = 12;
    public const int PRACTICE_GAME = 13;
  }

  /// <summary>
  /// Sound numbers for SE; the sequence skips 16, 21, 22 and 36. Entries with similar comments,
  /// such as CATCHING (26) and SD_CATCHING (57), or SHOOT, SD_SHOOT and SD_SHOOT2, are separate
  /// numbers.
  /// </summary>
  public class DefineSE
  {
    public const int CONFIRM = 1;         //ボタンタップ（決定）
    public const int CANCEL = 2;          //ボタンタップ（キャンセル）
    public const int INPUT = 3;           //文字入力
    public const int GAUGE_UP = 4;        //好感度アップ
    public const int LEVEL_UP = 5;        //レベルアップ
    public const int SCROLL = 6;          //ページスクロール
    public const int DIALOG = 7;          //ダイアログ表示
    public const int SD_CATCH = 8;        //相手の間合いへの移行
    public const int SD_LANDING = 9;      //サッカーモーション（着地）
    public const int DRIBBLE = 10;        //サッカーモーション（ドリブル）
    public const int SHOOT = 11;          //サッカーモーション（シュート）
    public const int LIFTING = 12;        //サッカーモーション（リフト）
    public const int GIFT_GIVING = 13;    //プレゼントモーション
    public const int NUM_SELECTION = 14;  //ナンプレ入力
    public const int SPECIAL_ALLAVO_GET = 15; //特殊絆ゲット
    public const int START_CUTIN = 17;    //バトル開始
    public const int NORMAL_CUTIN = 18;   //戦技発動
    public const int MOB_CUTIN = 19;      //対戦相手が攻撃モーションに入った時
    public const int RIVAL_CUTIN = 20;    //ライバルが攻撃モーションに入った時
    public const int GOALNET_SHAKE = 23;  //ネットを揺らす音
    public const int PUNCHING = 24;       //殴る音
    public const int SLIDING = 25;        //スライディング
    public const int CATCHING = 26;       //キャッチ
    public const int TRAP_FOOT = 27;      //トラップ（足）
    public const int TRAP_CHEST = 28;     //トラップ（胸）
    public const int KICK = 29;           //キック
    public const int AUDIENCE_CALL = 30;  //ギャラリー
    public const int END_WHISTLE = 31;    //ホイッスル
    public const int COSTUME_WAZA_INVOKE_CUTIN = 32;  //衣装シュート発動　カットイン時
    public const int COSTUME_WAZA_INVOKE_ROAR = 33;   //衣装シュート発動　カットイン前
    public const int SCENARIO_RELEASE = 34;           //単発シナリオ登場時
    public const int ADV_TITLE = 35;      //アドベンチャーパート（タイトル）
    public const int EMOTION_SORROW = 37;     //心情把握(悲しい)
    public const int EMOTION_SURPRISE = 38;   //心情把握(驚き)
    public const int EMOTION_INSPIRATION = 39;//心情把握(感情制御（気持ちを動かす）)
    public const int MAP_RELEASE = 40;        //新エリア登場
    public const int BUY_TOKEN = 41;          //ガチャトークン購入
    public const int GACHA_LIGHT = 42;        //カプセル１
    public const int GACHA_POP = 43;          //カプセル２
    public const int GACHA_FANFARE = 44;      //カプセル３
    public const int GACHA_RARE_GET = 45;     //カプセルRARE以上
    public const int GREETING_ITEM_GET = 46;  //プレゼントボックス
    public const int PAGE_TRANSITION = 47;    //ミニゲームからフィールドに戻る
    public const int CP_RECOVERY = 48;        //CP回復
    public const int LOGIN_BONUS = 49;        //ログインボーナス
    public const int SOCCER_WIN = 50;         //メッセージTips（WIN）
    public const int SOCCER_LOSE = 51;        //メッセージTips（LOSE）
    public const int SD_TALK_1 = 52;          //プラクティス（お喋り１）
    public const int SD_TALK_2 = 53;          //プラクティス（お喋り２）
    public const int SD_TALK_3 = 54;          //プラクティス（お喋り３）
    public const int SD_TALK_4 = 55;          //プラクティス（お喋り４）
    public const int SD_TALK_5 = 56;          //プラクティス（お喋り５）
    public const int SD_CATCHING = 57;        //キャッチ
    public const int SD_RELEASE = 58;         //リリース
    public const int SD_PARAMETER = 59;       //パラメーターUP
    public const int SD_DISCUSSION = 60;      //作戦タイム
    public const int ICON_SET = 61;           //アイコン発生（作戦、得点前を含む）
    public const int ICON_MOVE = 62;          //アイコンスライド移動（←から持ってくるやつ）
    public const int ICON_REMOVE = 63;        //アイコン消す
    public const int SD_SHOOT = 64;           //プラクティス用シュート
    public const int PRACTICE_WHISTLE = 65;   //プラクティス用ホイッスル
    public const int LOGIN_BONUS_FALL = 66;   //ログインボーナスボックス
    public const int SD_RUN = 67;             //プラクティス用走る
    public const int SD_SHOOT2 = 68;          //プラクティス用シュート
    public const int SD_KICK = 69;            //キック
    public const int SOCCER_WIN_LIGHT = 70;   //SDバトルクリア時
    public const int SOCCER_LOSE_LIGHT = 71;  //SDバトル敗北時
    public const int SD_DRIBBLE = 72;         //ドリブル（プラクティスモード用）
    public const int SD_RUN_2 = 73;           //走る2（プラクティスモード用）
    public const int GET_POST = 74;           //おてがみゲット
    public const int LV_UP_CUTIN = 75;        //レベルアップカットイン
    public const int CHARA_ALLAVO_UP = 76;      //キャラ絆ポイント上昇
    public const int CHARA_ALLAVO_DISPLAY = 77; //キャラ絆ポイント表示
    public const int GACHA_BUS = 78;          //ガチャバスの音
    public const int GACHA_THROW = 79;        //カプセル投入
    public const int GACHA_LAND = 80;         //カプセル着地
    public const int SOCCER_STRATEGY = 81;    //戦略カットイン(記者会見)
    public const int SOCCER_SCORE_MOVE = 82;  //スコアパネルスライド
  }

  /// <summary>
  /// 色の定数
  /// </summary>
  public static class DefineColor
  {
    /// <summary>
    /// HexをColorに変換
    /// </summary>
    /// <param name="colorHex"> #adc0f3</param>
    /// <returns></returns>
    public static Color HexToColor(string colorHex)
    {
      // 例： #adc0f3
      if (colorHex.Length != 7 || colorHex.Substring(0, 1) != "#") return Color.clear;

      // Only a seven-character string starting with '#' reaches this point. A null argument
      // already threw at the Length check, and non-hex characters such as "#zz0000" make int.Parse
      // throw a FormatException. Each two-character pair is read as base 16: "#adc0f3" gives r =
      // 0xad = 173, g = 0xc0 = 192 and b = 0xf3 = 243.
      int r = int.Parse(colorHex.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
      int g = int.Parse(colorHex.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
      int b = int.Parse(colorHex.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
      // Dividing by 255f maps 0–255 onto Unity's 0–1 range, so 173 becomes about 0.678. The
      // three-argument constructor leaves alpha at 1, so even "#000000" yields (0,0,0,1), which is
      // distinct from the Color.clear (0,0,0,0) failure result.
      Color color = new Color(r / 255f, g / 255f, b / 255f);
      return color;
    }
  }
}
