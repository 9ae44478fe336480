/*
 * Decodes a numeric scenario id into fields by reading it as a zero-padded ten-digit string. The
 * first two digits pick the type, and the other eight are split differently for each type. Only
 * the fields of the chosen layout are set; the rest stay 0, and an unknown type sets none of them.
 * GetId returns the id exactly as passed in.
 */
namespace Allavo.Domain.Scenario
{
    public class ScenarioId
    {
        private int _scenarioId = -1;

        /// <summary>
        /// Values start at 1 and count up to match the two leading digits of an id, so MAIN_STORY
        /// is 1 and GENERAL_COMMENT is 5.
        /// </summary>
        public enum ScenarioType
        {
            MAIN_STORY = 1,
            KIZUNAMAP_CHARA,
            KIZUNAMAP_COSTUME,
            EVENT,
            GENERAL_COMMENT
        };

        public static class Type
        {
            public const int MC_GENERAL_COMMENT = (int)ScenarioType.GENERAL_COMMENT;
        }

        public ScenarioId(int scenarioId)
        {
            _scenarioId = scenarioId;

            // D10 pads with leading zeros, so 101020301 becomes "0101020301" and the fixed
            // Substring offsets below always land on the same digits for non-negative ids.
            string scenarioTypeString = string.Format("{0:D10}", scenarioId);

            // For "0101020301" this gives type 1. A negative id formats as "-000000001", whose
            // first two characters parse to 0 and fall through to default.
            ScnearioType = int.Parse(scenarioTypeString.Substring(0, 2));
            switch (ScnearioType)
            {
                // Main story layout: digits 2-3 are the part, 4-5 the chapter, 6-7 the episode and
                // 8-9 the half, so "0101020301" gives part 1, chapter 2, episode 3, half 1.
                case (int)ScenarioType.MAIN_STORY:
                    Part = int.Parse(scenarioTypeString.Substring(2, 2));
                    Chapter = int.Parse(scenarioTypeString.Substring(4, 2));
                    Episode = int.Parse(scenarioTypeString.Substring(6, 2));
                    Half = int.Parse(scenarioTypeString.Substring(8, 2));
                    break;
                // Digits 4-5 are not read in this layout.
                case (int)ScenarioType.KIZUNAMAP_CHARA:
                    CharaId = int.Parse(scenarioTypeString.Substring(2, 2));
                    TargetCharaId = int.Parse(scenarioTypeString.Substring(6, 2));
                    Episode = int.Parse(scenarioTypeString.Substring(8, 2));
                    break;
                case (int)ScenarioType.KIZUNAMAP_COSTUME:
                    // The six-digit costume id covers digits 2-7. CharaId is then taken from a
                    // Chara.CostumeId built from it, not from the id's own digits.
                    CostumeId = int.Parse(scenarioTypeString.Substring(2, 6));
                    Episode = int.Parse(scenarioTypeString.Substring(8, 2));
                    Chara.CostumeId calcCostumeId = new Chara.CostumeId(CostumeId);
                    CharaId = calcCostumeId.CharaId;
                    break;
                case (int)ScenarioType.EVENT:
                    // Event layout: a four-digit event id, then a two-digit chara id, then a
                    // two-digit episode.
                    EventId = int.Parse(scenarioTypeString.Substring(2, 4));
                    CharaId = int.Parse(scenarioTypeString.Substring(6, 2));
                    Episode = int.Parse(scenarioTypeString.Substring(8, 2));
                    break;
                case (int)ScenarioType.GENERAL_COMMENT:
                    CharaId = int.Parse(scenarioTypeString.Substring(2, 2));
                    PromotionType = int.Parse(scenarioTypeString.Substring(4, 2));
                    // This layout gives the episode four digits, so episodes up to 9999 fit.
                    Episode = int.Parse(scenarioTypeString.Substring(6, 4));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// シナリオ種別.
        /// </summary>
        public int ScnearioType { get; private set; }

        /// <summary>
        /// キャラのID.
        /// </summary>
        public int CharaId { get; private set; }

        /// <summary>
        /// 相手のキャラのID.
        /// </summary>
        public int TargetCharaId { get; private set; }

        /// <summary>
        /// 話数.
        /// </summary>
        public int Episode { get; private set; }

        /// <summary>
        /// 分冊.
        /// </summary>
        public int Part { get; private set; }

        /// <summary>
        /// 章.
        /// </summary>
        public int Chapter { get; private set; }

        public int Half { get; private set; }

        /// <summary>
        /// コスチュームID.
        /// </summary>
        public int CostumeId { get; private set; }

        /// <summary>
        /// イベントID.
        /// </summary>
        public int EventId { get; private set; }

        /// <summary>
        /// 宣伝のタイプ.
        /// </summary>
        public int PromotionType { get; private set; }

        public int GetId()
        {
            return _scenarioId;
        }
    }
}
