/*
 * Wraps one mailbox post response and derives a RewardObject from its object type, id and count.
 * Both constructors end in the public Constructor method, which PostList also calls to swap a
 * newer response into an existing Post instance. Message turns each backslash-n pair in the stored
 * text into a real line break.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Post;



namespace Allavo.Domain.Post
{
    public class Post
    {
        public static int POST_MAX = 200;				// 保持できる数
        public static int POST_RECEIVE_MAX = 100;				// 一度に受け取れる数
        public static int POST_HISTORY_MAX = 200;				// 履歴保持数
        public static int POST_EXPIRED_DAY = 60;   // 受存在期限：60日

        private RewardObject _rewardObject;

        private PostResponse _post;

        public Post(PostResponse post)
        {
            Constructor(post);
        }

        /// <summary>
        /// Parses the raw string with SetFromStrResponse before wrapping it, the same route
        /// PostList takes.
        /// </summary>
        public Post(string response)
        {
            PostResponse post = new PostResponse();
            post.SetFromStrResponse(response);
            Constructor(post);
        }

        public int No { get { return _post.no; } }

        /// <summary>
        /// オブジェクト種別
        /// </summary>
        public int ObjectType { get { return _post.objectType; } }

        /// <summary>
        /// オブジェクトID
        /// </summary>
        public int ObjectId { get { return _post.objectId; } }

        /// <summary>
        /// オブジェクト数
        /// </summary>
        public int ObjectNum { get { return _post.objectNum; } }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get { return _post.message.Replace("\\n", "\n"); } }

        /// <summary>
        /// sstar購入スターフラグ
        /// </summary>
        public int IsPaySStarBuy { get { return _post.isPaySStarBuy; } }

        /// <summary>
        /// 破棄制限・確認フラグ
        /// </summary>
        public int IsRetentionLimit { get { return _post.isRetentionLimit; } }

        /// <summary>
        /// 配送予定時刻
        /// </summary>
        public long LimitTime { get { return _post.limitTime; } }

        public RewardObject RewardObject
        {
            get { return _rewardObject; }
        }


        /// <summary>
        /// _post must be set first, because the RewardObject is built from the ObjectType, ObjectId
        /// and ObjectNum getters, which read it. Calling this again rebuilds the reward for the new
        /// response.
        /// </summary>
        public void Constructor(PostResponse post)
        {
            _post = post;
            _rewardObject = new RewardObject(ObjectType, ObjectId, ObjectNum);
        }
    }
}
