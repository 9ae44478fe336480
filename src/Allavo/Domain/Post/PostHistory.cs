/*
 * Read-only wrapper over one receipt history response, and every property reads the currently
 * stored response. The public Constructor lets PostHistoryList point an existing instance at a
 * newer response, so references held elsewhere see the update.
 */
using Allavo.Infrastructure.WebAPI.Post;



namespace Allavo.Domain.Post
{
    public class PostHistory
    {
        private PostHistoryResponse _postHistory;

        public PostHistory(PostHistoryResponse postHistory)
        {
            Constructor(postHistory);
        }

        public int UserId { get { return _postHistory.userId; } }

        public int HistoryId { get { return _postHistory.historyId; } }

        public int ObjectType { get { return _postHistory.objectType; } }

        public int ObjectId { get { return _postHistory.objectId; } }

        public int ObjectNum { get { return _postHistory.objectNum; } }

        public string Message { get { return _postHistory.message; } }

        public int IsPaySStarBuy { get { return _postHistory.isPaySStarBuy; } }

        public long PostTime { get { return _postHistory.postTime; } }

        public long ReceiveTime { get { return _postHistory.receiveTime; } }

        /// <summary>
        /// Only swaps the stored response. Unlike Post.Constructor, it derives nothing else from
        /// it.
        /// </summary>
        public void Constructor(PostHistoryResponse postHistory)
        {
            _postHistory = postHistory;
        }
    }
}
