/*
 * Builds the title and description strings for a map node from its space kind and its spaceEffect
 * string. The meaning of spaceEffect depends on the kind: a scenario id, a reward description
 * parsed by RewardObject, a key item id, or a number inserted into the text. GetSpaceKindTitle
 * serves both maps. GetSpaceKindDetailChara phrases the description for a character pair, and
 * GetSpaceKindDetailCostume phrases it for one character paired with the fixed 監督 text.
 */
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
	public static class AllavoMapDetail
    {
		/// <summary>
        /// クリック候補ページのタイトル表示を返す
        /// </summary>
        /// <returns></returns>
		public static string GetSpaceKindTitle(AllavoMapSpaceKind spaceKind, string spaceEffect)
        {
            // Filled by the cases that break out of the switch; KeyItem and unhandled kinds return
            // directly instead.
            string text = string.Empty;
            
			switch (spaceKind) {
            case AllavoMapSpaceKind.Scenario: {
                // spaceEffect must be an integer scenario id present in the scenario master,
                // because int.Parse throws on other text and the record's title is read directly.
                MasterScenarioRecord record = MasterDataManager.Instance.MasterScenario.Find(int.Parse(spaceEffect));
                // The episode shown is the last character of spaceEffect; for example, "10203"
                // gives episode 3.
                int episode = int.Parse(spaceEffect.Substring(spaceEffect.Length - 1, 1));
                text = string.Format("第{0}話「{1}」", episode, record.title);
                break;
            }
            case AllavoMapSpaceKind.Item: {
                // RewardObject parses spaceEffect itself; only the display name is used in the
                // title, and the amount appears in the detail text.
                RewardObject rewardObject = new RewardObject(spaceEffect);
                text = string.Format ("{0}プレゼント", rewardObject.GetObjectName ());
                break;
            }
            case AllavoMapSpaceKind.MaxLv: {
                // Level and status kinds use fixed titles, and the amount in spaceEffect appears
                // only in the detail text.
                text = "レベル上限開放";
                break;
            }
            case AllavoMapSpaceKind.StatusUpShoot: {
                text = "能力アップ(シュート)";
                break;
            }
            case AllavoMapSpaceKind.StatusUpDribble: {
                text = "能力アップ(ドリブル)";
                break;
            }
            case AllavoMapSpaceKind.StatusUpPass: {
                text = "能力アップ(パス)";
                break;
            }
            case AllavoMapSpaceKind.StatusUpDefense: {
                text = "能力アップ(ディフェンス)";
                break;
            }
            case AllavoMapSpaceKind.Voice: {
                text = "スペシャルボイス開放";
                break;
            }
            case AllavoMapSpaceKind.KeyItem: {
                int keyItemId = int.Parse(spaceEffect);
                MasterKeyItemRecord record = MasterDataManager.Instance.MasterKeyItem.Find(keyItemId);
                // Returns the key item's name directly, bypassing text.
                return record.name;
            }
            default: {
                // Unknown kinds produce an empty title.
                return string.Empty;
            }
            }
            return text;
        }
        
        /// <summary>
        /// プレイヤーノードの文章を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetSpaceKindDetailChara(AllavoMapSpaceKind spaceKind, string spaceEffect, int charaId, int targetCharaId)
        {
            string detailText = string.Empty;
            
            // Both characters are looked up before the switch even though Item and KeyItem do not
            // use them; the other kinds read Name from each result directly.
            MasterCharaRecord character = MasterDataManager.Instance.MasterChara.Find(charaId);
            MasterCharaRecord targetCharacter = MasterDataManager.Instance.MasterChara.Find(targetCharaId);
            
			switch (spaceKind)
            {
            case AllavoMapSpaceKind.Scenario:
            {
                detailText = string.Format("{0}と{1}のキズナシナリオを開放", character.Name, targetCharacter.Name);
                break;
            }
            case AllavoMapSpaceKind.Item:
            {
                // spaceEffectはどのアイテムを解放するかの情報が含まれている
                RewardObject rewardObject = new RewardObject(spaceEffect);
                // Both the name and the amount come from the RewardObject parsed from spaceEffect.
                detailText = string.Format("{0}を{1}プレゼント", rewardObject.GetObjectName(), rewardObject.GetObjectNum());
                break;
            }
            case AllavoMapSpaceKind.MaxLv:
            {
                // spaceEffect is inserted as-is as the new level cap, so "80" reads as level 80;
                // the status kinds below insert it the same way after a plus sign.
                detailText = string.Format("{0}と{1}のレベルを{2}まで開放", character.Name, targetCharacter.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpShoot:
            {
                detailText = string.Format("{0}と{1}のシュート値を+{2}アップ", character.Name, targetCharacter.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpDribble:
            {
                detailText = string.Format("{0}と{1}のドリブル値を+{2}アップ", character.Name, targetCharacter.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpPass:
            {
                detailText = string.Format("{0}と{1}のパス値を+{2}アップ", character.Name, targetCharacter.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpDefense:
            {
                detailText = string.Format("{0}と{1}のディフェンス値を+{2}アップ", character.Name, targetCharacter.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.Voice:
            {
                detailText = string.Format("{0}と{1}の専用パス演出ボイスを開放", character.Name, targetCharacter.Name);
                break;
            }
            case AllavoMapSpaceKind.KeyItem:
            {
                // spaceEffectはどのアイテムを解放するかの情報が含まれている
                int keyItemId = int.Parse(spaceEffect);
                // The key item's description becomes the whole text; spaceEffect must parse as an
                // integer id.
                MasterKeyItemRecord record = MasterDataManager.Instance.MasterKeyItem.Find(keyItemId);
                detailText = record.description;
                break;
            }
            default:
            {
                // Unlisted kinds leave the empty string.
                break;
            }
            }
            
            return detailText;
        }
        
        /// <summary>
        /// コスチュームノードの文章を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetSpaceKindDetailCostume(AllavoMapSpaceKind spaceKind, string spaceEffect, int charaId)
        {
            string detailText = string.Empty;
            
            // Only one character is looked up; in the scenario text the other party is the fixed
            // 監督 text.
            MasterCharaRecord character = MasterDataManager.Instance.MasterChara.Find(charaId);

			switch (spaceKind)
            {
            case AllavoMapSpaceKind.Scenario:
            {
                detailText = string.Format("{0}と{1}とのキズナシナリオを開放", character.Name, "監督");
                break;
            }
            case AllavoMapSpaceKind.Item:
            {
                // spaceEffectはどのアイテムを解放するかの情報が含まれている
                RewardObject rewardObject = new RewardObject(spaceEffect);
                detailText = string.Format("{0}を{1}プレゼント", rewardObject.GetObjectName(), rewardObject.GetObjectNum());
                break;
            }
            case AllavoMapSpaceKind.MaxLv:
            {
                // Same format rules as the pair version, but only this character is named.
                detailText = string.Format("{0}のレベルを{1}まで開放", character.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpShoot:
            {
                detailText = string.Format("{0}のシュート値を+{1}アップ", character.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpDribble:
            {
                detailText = string.Format("{0}のドリブル値を+{1}アップ", character.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpPass:
            {
                detailText = string.Format("{0}のパス値を+{1}アップ", character.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.StatusUpDefense:
            {
                detailText = string.Format("{0}のディフェンス値を+{1}アップ", character.Name, spaceEffect);
                break;
            }
            case AllavoMapSpaceKind.Voice:
            {
                // The voice text differs from the pair version's and describes a top-page voice
                // for this one character.
                detailText = string.Format("{0}のトップページ用スペシャルボイスを開放", character.Name);
                break;
            }
            case AllavoMapSpaceKind.KeyItem:
            {
                // spaceEffectはどのアイテムを解放するかの情報が含まれている
                int keyItemId = int.Parse(spaceEffect);
                // The key item's description replaces the generated text, as in the pair version.
                MasterKeyItemRecord record = MasterDataManager.Instance.MasterKeyItem.Find(keyItemId);
                detailText = record.description;
                break;
            }
            default:
            {
                break;
            }
            }
            
            // Returns the empty string for unlisted kinds.
            return detailText;
        }
    }
}
