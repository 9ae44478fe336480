/*
 * Shows one mailbox item. SetObject stores the post, hands its reward and retention flag to
 * ObjectDetail, attaches the post as the button's parameter along with the caller's callback, and
 * decides whether the item can be received. UpdatePostText then writes the message and deadline
 * from the stored post, so it must follow SetObject.
 */
namespace Allavo.View.Post
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Amazing.Unity;
    using Amazing;
    using Allavo.Core;
    using Allavo.Domain.Gadget;
    using Allavo.Domain.Post;
    using Allavo.Domain.Core;
    using Allavo.View.Gadget;
    using UniRx;
    using Allavo.Infrastructure.WebAPI.Post;

    public class PostDetailView : ViewMonoBehaviour
    {
        [SerializeField] GameObject _noReceiveObject;
        [SerializeField] Gadget.ObjectDetail _objectDetail;
        [SerializeField] Text _messageText;
        [SerializeField] Text _receiveLimitText;

        private Post _post;

        public ObjectDetail ObjectDetail { get { return _objectDetail; } }

        public void Initialize()
        {
            
        }

        public void SetObject(Post post, System.Action<ObjectDetail> callback)
        {
            _post = post;
            // IsRetentionLimit is passed on as a boolean, with any nonzero value meaning true.
            _objectDetail.SetObject(post.ObjectType, post.ObjectId, post.ObjectNum, post.IsRetentionLimit != 0);
            _objectDetail.SetParamObject<Post>(post);
            _objectDetail.InitListenerButton();
            _objectDetail.AddListenerButton(callback);

            SetReceive();
        }

        public void UpdatePostText()
        {
            DateTimeOffset dt = TimeUtil.ToDateTimeOffset(_post.LimitTime);
            string limitTimeString = dt.ToString("yyyy/MM/dd HH:mm") + "まで";
            _messageText.text = _post.Message;
            string receiveLimitString = limitTimeString;
            string limitCorlorString = "#FFC600";
            // Posts with a nonzero IsRetentionLimit show a fixed label in a different colour
            // instead of the formatted deadline.
            if (_post.IsRetentionLimit != 0)
            {
                receiveLimitString = "運営から";
                limitCorlorString = "#FFDC00";
            }
            _receiveLimitText.gameObject.SetActive(true);
            _receiveLimitText.text = string.Format("<color={0}>{1}</color>", limitCorlorString, receiveLimitString);
        }

        private void SetReceive()
        {
            // When IsUpperLimit reports true for the reward's amount, the receive button is
            // disabled and the no-receive marker shown, otherwise the reverse; the state is
            // rewritten on every SetObject.
            bool flag = _objectDetail.RewardObject.IsUpperLimit(_objectDetail.RewardObject.objectNum);

            if (flag == false)
            {
                _objectDetail.Button.enabled = true;
                _noReceiveObject.SetActive(false);
            }
            else
            {
                _objectDetail.Button.enabled = false;
                _noReceiveObject.SetActive(true);
            }
        }
    }
}
