/*
 * Serializable record of a gacha content index, a hit count and two long times.
 */
namespace Allavo.Infrastructure.WebAPI.Gacha
{
    [System.Serializable]
    public class BoxGachaContentResponse : Allavo.Domain.Core.JsonModel
    {
        public int gachaId;
        public int contentIndex;
        public int hitCount;
        public long createdAt;
        /// <summary>
        /// JsonUtility uses this exact spelling as the JSON key.
        /// </summary>
        public long udpatedAt;
    }
}
