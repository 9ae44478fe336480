/*
 * Serializable per-gacha record with a daily string and single and multi roll counts.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class GachaPayDailyResponse : Allavo.Domain.Core.JsonModel
    {
        public int gachaId;
        public string daily;
        public int singleRollCount;
        public int multiRollCount;
    }
}
