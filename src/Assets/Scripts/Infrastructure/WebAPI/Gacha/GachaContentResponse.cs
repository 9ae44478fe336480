/*
 * Serializable content record of an object type, id, count and flag, with a nested array of Core
 * reward objects.
 */
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class GachaContentResponse : Allavo.Domain.Core.JsonModel
    {
        public int objectType;
        public int objectId;
        public int objectNum;
        public int newFlag;
        public RewardObjectResponse[] duplicateRewardObjectResponses;
    }
}
