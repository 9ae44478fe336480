/*
 * Serializable pair of user ids with a state, a flag and two long time fields, parsed by
 * JsonUtility.
 */
namespace Allavo.Infrastructure.WebAPI.Friend
{
    [System.Serializable]
    public class FriendResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int friendUserId;
        public int state;
        public int newFlag;
        public long createdAt;
        public long updatedAt;
    }
}
