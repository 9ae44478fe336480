/*
 * Serializable master definition of one gacha as JsonUtility parses it: costs, limits, paid roll
 * settings, text and asset path strings, a time window, and three nested content arrays for box,
 * select and retry contents.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class MasterGachaResponse : Allavo.Domain.Core.JsonModel
    {
        public int gachaId;
        public int gachaType;
        public int gachaTypeId;
        public string name;
        public string tabName;
        public string description;
        public int consumeType;
        public int consumeNum;
        public int multiRollCount;
        public int dailyLimitCount;
        public int totalLimitCount;
        public int payGroupId;
        public int paySingleConsumeNum;
        public int paySingleDailyLimit;
        public int payMultiConsumeNum;
        public int payMultiDailyLimit;
        /// <summary>
        /// Delivered as a single string; nothing here splits or parses it.
        /// </summary>
        public string omake;
        public string bannerPath;
        public string helpPath;
        /// <summary>
        /// Held as long, so values beyond the int range still parse.
        /// </summary>
        public long startTime;
        public long endTime;
        public int sort;
        public int extraMultiConfirm;
        public string extraGachaAddText;
        public string extraAddButtonText;
        public string extraAddButtonPath;
        public MasterBoxGachaContentResponse[] masterBoxGachaContentResponses;
        public MasterSelectGachaContentResponse[] masterSelectGachaContentResponses;
        public MasterGachaContentResponse[] masterRetryGachaContentResponses;
    }
}
