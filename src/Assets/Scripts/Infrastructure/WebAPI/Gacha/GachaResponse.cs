/*
 * Serializable per-user gacha state with reset, roll and daily roll counts, two long times and
 * nested box content hit records.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class GachaResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int gachaId;
        public long endTime;
        public int resetCount;
        public int rollCount;
        public int dailyRollCount;
        public long dailyUpdatedAt;
        public BoxGachaContentResponse[] boxGachaContentResponses;
    }
}
