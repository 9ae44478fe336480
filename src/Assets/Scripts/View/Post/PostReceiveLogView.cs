/*
 * Fills one row of the receive history: it stores the PostHistory and writes the reward name, the
 * message and the receive time into the row's texts.
 */
using Amazing;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Post
{
    public class PostReceiveLogView : ViewMonoBehaviour
    {
        [SerializeField]
        private Text _nameText = null;
        [SerializeField]
        private Text _messageText = null;
        [SerializeField]
        private Text _receiveTimeText = null;
        public Domain.Post.PostHistory PostHistory {
            get;
            private set;
        }


        /// <summary>
        /// 受取り履歴の内容をセット
        /// </summary>
        public void SetReceiveLogData(MonoBehaviour monoBehaviour, Domain.Post.PostHistory postHistory)
        {
            PostHistory = postHistory;

            // The name is built from the object type, id, count and the IsPaySStarBuy flag
            // together.
            _nameText.text = RewardObject.getObjectNameText( PostHistory.ObjectType, PostHistory.ObjectId, PostHistory.ObjectNum, PostHistory.IsPaySStarBuy );
            _messageText.text = PostHistory.Message;
            // The receive time is converted by TimeUtil and shown as year/month/day and
            // hours:minutes.
            _receiveTimeText.text = TimeUtil.ToDateTimeOffset(PostHistory.ReceiveTime).ToString("yyyy/MM/dd HH:mm");
        }
    }
}
