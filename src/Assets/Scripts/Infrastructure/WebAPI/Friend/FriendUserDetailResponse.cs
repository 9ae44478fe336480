/*
 * Serializable user record with the same six fields as FriendUserResponse plus costumeId, allavo
 * and emblemId, filled by JsonUtility.
 */
namespace Allavo.Infrastructure.WebAPI.Friend
{
    [System.Serializable]
    public class FriendUserDetailResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int viewId;
        public string name;
        public int rank;
        public int clubroomCharaId;
        public long updatedAt;
        public int costumeId;
        public int allavo;
        public int emblemId;
    }
}
