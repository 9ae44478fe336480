/*
 * Provides static checks and display texts for the unlock conditions of map nodes. Each Check
 * method treats a condition value of 0 as no condition. Otherwise it compares the player's current
 * state held in GlobalData against the required value: the Allavo value of a pair, cleared
 * stories, unlocked scenarios, and a costume's Allavo value and duplicate count. The record
 * overloads also treat CommingSoonValue as never met. The Get...DetailText methods look up names
 * in MasterDataManager and format the Japanese condition sentences shown to the player.
 */
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Scenario;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Infrastructure.WebAPI.Story;

namespace Allavo.Domain.AllavoMap
{
    public static class AllavoMapCondition
    {
        /// <summary>
        /// Marks a condition in a costume master record as not yet available; the record-based
        /// checks return false for it before any lookup.
        /// </summary>
        public const int CommingSoonValue = -1;
        
        /// <summary>
        /// キズナ条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckAllavoChara(int charaId, int targetCharaId, int conditionAllavo)
        {
            // A requirement of 0 means no condition, so GlobalData is not consulted.
            if(conditionAllavo == 0)
            {
                return true;
            }
            
            bool result = false;
            
            // 現在のキズナ値を取得
            int allavo = GlobalData.Instance.CharaAllavoList.GetAllavo(charaId, targetCharaId);
            
            // The condition is met once the current value reaches the requirement; for example, a
            // requirement of 50 is met by 50 but not by 49.
            if(allavo >= conditionAllavo)
            {
                result = true;
            }
            
            return result;
        }
        
        /// <summary>
        /// ストーリー条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckStory(int storyId)
        {
            // Story id 0 means no story condition.
            if(storyId == 0)
            {
                return true;
            }
            
            bool result = false;
            
            bool isClear = GlobalData.Instance.StoryUser.IsClearStory(storyId);
            if(isClear)
            {
                result = true;
            }
            
            return result;
        }
        
        /// <summary>
        /// ストーリー条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckStory(MasterAllavoMapCostumeRecord record)
        {
            // 0 passes and CommingSoonValue fails before CheckStory(int) is reached, since that
            // overload would otherwise ask whether story -1 is cleared.
            if(record.unlock_condition_story == 0)
            {
                return true;
            }
            if(record.unlock_condition_story == AllavoMapCondition.CommingSoonValue)
            {
                return false;
            }
            return CheckStory(record.unlock_condition_story);
        }
        
        /// <summary>
        /// シナリオ条件を満たしているかの確認
        /// </summary>
        /// <param name="scenarioId"></param>
        /// <returns></returns>
        public static bool  CheckScenario(int scenarioId)
        {
            // Scenario id 0 means no condition; any other id is met exactly when the scenario list
            // reports it unlocked.
            if(scenarioId == 0)
            {
                return true;
            }
            
            bool result = GlobalData.Instance.ScenarioList.IsUnlockScenario(scenarioId);
            return result;
        }
        
        /// <summary>
        /// 衣装キズナ条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckAllavoCostume(int costumeId, int allavo)
        {
            bool result = false;

            // Precondition: the costume id must be in GlobalData's costume list, because the
            // returned costume is used directly.
            Costume costume = GlobalData.Instance.CostumeList.GetCostume(costumeId);
            // Met when the costume's value is at least the required one, so equality passes.
            if(costume.Allavo >= allavo)
            {
                result = true;
            }
            
            return result;
        }
        
        /// <summary>
        /// 衣装キズナ条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckAllavoCostume(MasterAllavoMapCostumeRecord record)
        {
            // 0 skips the check and CommingSoonValue fails it; any other value is compared with
            // the value of the record's target costume.
            if(record.unlock_condition_allavo == 0)
            {
                return true;
            }
            if(record.unlock_condition_allavo == AllavoMapCondition.CommingSoonValue)
            {
                return false;
            }
            return CheckAllavoCostume(record.target_costume_id, record.unlock_condition_allavo);
        }
        
        /// <summary>
        /// 衣装重複値条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckCostumeDuplicate(int costumeId, int costumeDuplicate)
        {
            bool result = false;

            Costume costume = GlobalData.Instance.CostumeList.GetCostume(costumeId);
            // Met when the duplicate count reaches the requirement; for example, a requirement of
            // 3 is met by a count of 3 or more.
            if(costume.DuplicateCount >= costumeDuplicate)
            {
                result = true;
            }
            
            return result;
        }
        
        /// <summary>
        /// 衣装重複値条件を満たしているかの確認
        /// </summary>
        /// <returns></returns>
        public static bool CheckCostumeDuplicate(MasterAllavoMapCostumeRecord record)
        {
            // Uses the same 0 / CommingSoonValue handling as the other record checks, then
            // compares the duplicate count of the record's target costume.
            if(record.unlock_condition_costume == 0)
            {
                return true;
            }
            if(record.unlock_condition_costume == AllavoMapCondition.CommingSoonValue)
            {
                return false;
            }
            return CheckCostumeDuplicate(record.target_costume_id, record.unlock_condition_costume);
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：キズナ
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="targetCharaId"></param>
        /// <param name="conditionAllavo"></param>
        /// <returns></returns>
        public static string GetAllavoDetailText(int charaId, int targetCharaId, int conditionAllavo)
        {
			// Name is read from both results directly, so both ids must exist in the chara master.
			MasterCharaRecord character = MasterDataManager.Instance.MasterChara.Find(charaId);
			MasterCharaRecord targetCharacter = MasterDataManager.Instance.MasterChara.Find(targetCharaId);
            string detailText = string.Format("{0}と{1}のキズナ値が{2}以上", character.Name, targetCharacter.Name, conditionAllavo);
            return detailText;
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：ストーリー
        /// </summary>
        /// <param name="storyId"></param>
        /// <returns></returns>
        public static string GetStoryDetailText(int storyId)
        {
            // The story id's decimal digits are split: the first digit is the part and the next
            // two the chapter. For example, 203 gives part 2, chapter 3, and 1025 gives part 1,
            // chapter 2 with the last digit unused. Ids with fewer than three digits make
            // Substring throw.
            string scenarioId = storyId.ToString();
            int unit = int.Parse(scenarioId.Substring(0, 1));
            int chapter = int.Parse(scenarioId.Substring(1, 2));
            string detailText = string.Format("メインストーリー第{0}部第{1}章をクリア", unit, chapter);
            return detailText;
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：キズもん
        /// </summary>
        /// <param name="intScenarioId"></param>
        /// <returns></returns>
        public static string GetScenarioDetailText(int intScenarioId)
        {
            // The chara, target chara and episode shown are read from a ScenarioId built from the
            // integer id.
            ScenarioId scenarioId = new ScenarioId(intScenarioId);
            
			MasterCharaRecord character = MasterDataManager.Instance.MasterChara.Find(scenarioId.CharaId);
			MasterCharaRecord targetCharacter = MasterDataManager.Instance.MasterChara.Find(scenarioId.TargetCharaId);
            string detailText = string.Format("{0}と{1}のキズナシナリオ第{2}話を開放", character.Name, targetCharacter.Name, scenarioId.Episode);
            return detailText;
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：衣装キズナ
        /// </summary>
        /// <returns></returns>
        public static string GetAllavoCostumeDetailText(int charaId, int allavo)
        {
			MasterCharaRecord character = MasterDataManager.Instance.MasterChara.Find(charaId);
            // The second name is the fixed text 監督 rather than a master lookup, unlike
            // GetAllavoDetailText, which names two characters.
            string detailtText = string.Format("{0}と{1}のキズナ値が{2}以上", character.Name, "監督", allavo);
            
            return detailtText;
        }
        
        /// <summary>
        /// Variant that names the costume from the costume master instead of a character, with the
        /// fixed 監督 text in front.
        /// </summary>
        public static string GetAllavoCostumeDetailText2(int costumeId, int allavo)
        {
			MasterCostumeRecord costume = MasterDataManager.Instance.MasterCostume.Find(costumeId);
            string detailText = string.Format("監督とのキズナ値({0})が{1}以上", costume.name, allavo);

            return detailText;
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：衣装重複値
        /// </summary>
        /// <returns></returns>
        public static string GetCostumeDuplicateDetailText(int costumeId, int costumeDuplicate)
        {
			MasterCostumeRecord costume = MasterDataManager.Instance.MasterCostume.Find(costumeId);
            // The duplicate requirement is inserted as the stage count in the sentence.
            string detailText = string.Format("{0}を{1}段階に強化", costume.name, costumeDuplicate);
            return detailText;
        }
        
        /// <summary>
        /// キズナマップ詳細文章生成：衣装重複値
        /// </summary>
        /// <returns></returns>
        public static string GetCostumeDuplicateDetailText(MasterAllavoMapCostumeRecord record)
        {
            // Unlike the record checks, this passes unlock_condition_costume on unchanged, so 0 or
            // CommingSoonValue would appear as the stage count.
            return GetCostumeDuplicateDetailText(record.target_costume_id, record.unlock_condition_costume);
        }
    }
}
