/*
 * Serializable greet record of two user ids and a long update time.
 */
namespace Allavo.Infrastructure.WebAPI.Friend
{
    [System.Serializable]
    public class GreetResponse : Allavo.Domain.Core.JsonModel
    {
        public int userId;
        public int friendUserId;
        public long updatedAt;
    }
}
