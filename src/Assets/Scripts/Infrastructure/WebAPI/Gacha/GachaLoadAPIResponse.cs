/*
 * Serializable gacha/load reply holding three arrays: master gacha, per-gacha and daily pay
 * records.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class GachaLoadAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public MasterGachaResponse[] masterGachaResponses;
        public GachaResponse[] gachaResponses;
        public GachaPayDailyResponse[] gachaPayDailyResponses;
    }
}
