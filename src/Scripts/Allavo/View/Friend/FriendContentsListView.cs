/*
 * Lists friend users in a scroll view. Initialize wires the ScrollManager callbacks and stores the
 * scene, so it must run before CreateContents. CreateContents replaces the items with a new list
 * and scrolls back to the top. Clicking an item asks the scene to show that user's detail window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Allavo.Domain.Gadget;
using Allavo.Domain.Friend;
using Allavo.Scene;

namespace Allavo.View.Friend
{
    public class FriendContentsListView : ViewMonoBehaviour
    {
        [SerializeField] ScrollManager _contentsScrollManager;
        [SerializeField] GameObject _contentsNoneObject;

        FriendScene _scene;

        FriendState _friendState;

        List<FriendUser> _friendUserList;

        public void Initialize(FriendScene scene)
        {
            _scene = scene;
            _contentsScrollManager.Initialize(13, 2, InitContents, null);
            _contentsScrollManager.SetUpdateCallback(UpdateContent);
        }

        public void CreateContents(FriendState friendState, List<FriendUser> friendUserList)
        {
            _friendState = friendState;
            _contentsScrollManager.ClearObject();
            _contentsNoneObject.SetActive(false);
            _contentsScrollManager.gameObject.SetActive(true);

            _friendUserList = friendUserList;
            // Only a null list shows the empty marker; an empty list leaves the scroll view shown
            // with no items.
            if (friendUserList == null)
            {
                _contentsNoneObject.SetActive(true);
                _contentsScrollManager.ClearObject();
            }
            else
            {
                for (int i = 0; i < friendUserList.Count; ++i)
                {
                    _contentsScrollManager.AddObject(friendUserList[i], false);
                }

                // All items are added before the update callback runs over them; the view is then
                // reset to the top and started.
                _contentsScrollManager.CallUpdateCallbackAll();

                _contentsScrollManager.SetScrollPos(0.0f);
                _contentsScrollManager.StartScroll();
            }
        }

        private void OnClickContents(FriendUser friendUser)
        {
            // The user's ViewId is what the scene receives to open the detail window.
            _scene.ShowFriendDetailWindow(friendUser.ViewId);
        }

        private void InitContents(GameObject obj)
        {
            var view = obj.GetComponent<FriendContentsView>();
            view.Initialize(_scene, _contentsScrollManager);
        }

        private void UpdateContent(GameObject obj, object objParam)
        {
            var view = obj.GetComponent<FriendContentsView>();
            var user = (FriendUser)objParam;
            view.UpdateData(user);
            // Each update rebinds the item's click to OnClickContents for the user it now shows.
            view.SetListenerButton(OnClickContents);
        }

        public void CallContentsUpdateCallbackAll()
        {
            // Refreshes every item from its current data without rebuilding the list.
            _contentsScrollManager.CallUpdateCallbackAll();
        }
    }
}
