/*
 * Shows and hides a room's item list window, and passes list loading, filtering and item changes
 * to a RoomItemListView. The CanvasGroup alpha also serves as the visible state. The window's
 * starting position is saved so HideWindow can undo the slide that FadeInWindow applies.
 */
using Allavo.Data.Master;
using Allavo.View.Room;
using System.Collections;
using UnityEngine;

namespace Allavo.View.Room {

	public class RoomItemView : MonoBehaviour {

        public bool IsCanShowItemList {
            get {
                return _itemListView.IsCanShowItemList;
            }
        }

        public bool IsShowItemList {
            get {
                // The exact comparison works because FadeInWindow ends by setting alpha to 1, so
                // this stays false for the whole fade.
                return _group.alpha == 1;
            }
        }

        [SerializeField]
        private CanvasGroup _group;
        [SerializeField]
		private RoomItemListView _itemListView;

        private bool _isSetEnd;
        private Vector2 _defaultPos = Vector2.zero;

        public void SetItemList(MonoBehaviour belong, Domain.Room.RoomLoad roomLoad) {
            // Only the first call starts the list load and records the resting position; later
            // calls return at once.
            if (_isSetEnd) {
                return;
            }
            _isSetEnd = true;

            belong.StartCoroutine(_itemListView.SetItemList(roomLoad));

            _defaultPos = transform.localPosition;
        }

        public void DisplayWindow(MasterRoomItem.INSTALL_TYPE installType = MasterRoomItem.INSTALL_TYPE.NONE) {

            _itemListView.UpdateDisplay(installType);
            // A window that is already fading in has an alpha above 0, so a repeat call refreshes
            // the list without starting a second fade.
            if (_group.alpha == 0) {
                StartCoroutine(FadeInWindow());
            }
        }

        public void HideWindow() {
            _group.alpha = 0;
            _group.blocksRaycasts = false;
            transform.localPosition = _defaultPos;
        }

        private IEnumerator FadeInWindow() {
            var pos = transform.localPosition;
            _defaultPos = pos;

            //	フェードイン
            var val = _group.alpha;
            for (int i = 0; i < 4; ++i) {
                val = val + 0.25f;
                if (val > 1) { val = 1; }

                // Each frame rises by 90 minus i*i*10, giving 90, 80, 50 and 0, so the window
                // climbs 220 units over four frames. From a hidden start, alpha goes 0.25, 0.5,
                // 0.75 and 1.
                float diff = i * i * 10;
                pos.y = pos.y + 90 - diff;
                transform.localPosition = pos;
				_group.alpha = val;
                //	待つ
                yield return null;
            }

			_group.alpha = 1;
			_group.blocksRaycasts = true;
		}

		public void InstallItem(int itemId) {
			_itemListView.UpdateItemList(itemId, -1);
		}

		public void DeleteItem(int itemId) {
			_itemListView.UpdateItemList(itemId, 1);
		}

		public RoomItemListLayoutView.ItemData GetItemData(int itemId) {
			return _itemListView.GetItemData(itemId);
		}
	}

}
