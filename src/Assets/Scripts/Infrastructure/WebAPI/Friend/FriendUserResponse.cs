/*
 * Serializable user summary of ids, name, rank, a character id and a long update time, parsed by
 * JsonUtility.
 */
namespace Allavo.Infrastructure.WebAPI.Friend
{
    [System.Serializable]
    public class FriendUserResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int viewId;
        public string name;
        public int rank;
        public int clubroomCharaId;
        public long updatedAt;
    }
}
