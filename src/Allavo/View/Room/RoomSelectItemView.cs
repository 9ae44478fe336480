/*
 * Carries an item picked from the list while the player drags it into the room. SelectItem places
 * this view, starts an asynchronous prefab load and starts a per-frame loop. Once CreateObject has
 * built the RoomObjectView under the RoomObjectManager, each frame moves it to the touch point,
 * and the manager runs its arrangement check on it. HandOverItem ends the loop, then either
 * registers the object with the manager or destroys it, and hides this view.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.View.Room.Object;
using System.Collections;
using UnityEngine;

namespace Allavo.View.Room {
	public class RoomSelectItemView : ViewMonoBehaviour {

		[SerializeField]
		private RoomObjectManager _roomObjectManager;

		private Transform _selectObjectParent;
		/// <summary>
		/// Resolved lazily and cached, so the manager's transform is looked up only on the first
		/// object creation.
		/// </summary>
		private Transform SelectObjectParent {
			get {
				if (_selectObjectParent == null) {
					_selectObjectParent = _roomObjectManager.transform;
				}
				return _selectObjectParent;
			}
		}

		private RoomItemListLayoutView.ItemData _selectItemData;
		private Texture2D _itemTexture;
		private Texture2D _itemReverseTexture;

		public void SelectItem(Vector3 pos, Texture2D texture, Texture2D reverseTexture, RoomItemListLayoutView.ItemData itemData) {
			
			//	対象の表示位置を変更
			this.transform.position = pos;
			Vector3 localPos = this.transform.localPosition;
			// Depth follows height: a local y of 0.5 gives a z of 5000 and a y of -0.2 gives
			// -2000, so items placed lower get a smaller z.
			localPos.z = Mathf.FloorToInt(localPos.y * 10000);
			this.transform.localPosition = localPos;
			//	オブジェクトのテクスチャ差し替え
			_itemTexture = texture;
			_itemReverseTexture = reverseTexture;
			_selectItemData = itemData;
			//	オブジェクト追加
			this.gameObject.SetActive(true);

			StartCoroutine(LoadItemObject(itemData));

            // Cleared before the loop starts so that a flag left over from a previous hand-over
            // does not end the new drag at once.
            _isHandOver = false;
            StartCoroutine(UpdateSelectItem());
		}

		private IEnumerator LoadItemObject(RoomItemListLayoutView.ItemData itemData) {

			//============================================
			//		オブジェクトの作成
			//============================================
			if (itemData.itemId > 0) {
				// CreateObject runs as the load callback. An itemId of 0 or less loads nothing,
				// which leaves the drag loop with no object to move.
				yield return SingletonMonoBehaviour<RoomAssetManager>.Instance.LoadAsset<GameObject>(itemData.itemId, CreateObject, false);
			}
		}

		private void CreateObject(GameObject obj) {
			RoomObjectView view = obj.GetComponent<RoomObjectView>();
            // The loaded asset serves as a template, and the copy is parented under the room
            // object manager.
            _selectObjectView = Instantiate(view, SelectObjectParent);
            _selectObjectView.Init(
                _selectItemData.itemId   ,
                _selectItemData.itemName   ,
                _selectItemData.description,
                _selectItemData.surfaceType,
                _selectItemData.installBaseType,
                _selectItemData.installType,
                _selectItemData.reverseType,
                0,
                0
            );
			_selectObjectView.SetMainTexture(_itemTexture);
			_selectObjectView.SetReverseTexture(_itemReverseTexture);
			// Starts with the main texture showing; the reverse texture is only registered here.
			_selectObjectView.ChangeTexture(_itemTexture);
			_selectObjectView.SetHitAreaMaterial(_roomObjectManager.HitAreaMaterial);
			if(_roomObjectManager.IsUpAreaEdit) {
				_selectObjectView.SetUpAreaParent(_roomObjectManager.GetUpAreaParentObjectView());
			}

			var gameObj = _selectObjectView.gameObject;

			gameObj.transform.localPosition = Vector3.zero;
			// The copy is placed at the parent's origin and drawn at double scale.
			gameObj.transform.localScale = new Vector3(2, 2, 2);

			gameObj.SetActive(true);
			//	オブジェクトモードに変更
			_selectObjectView.SetObjectModeSelect();
		}

		public bool HandOverItem() {
			_isHandOver = true;

			// Read before the object is entered or destroyed, and returned to the caller as the
			// result.
			bool pos = _roomObjectManager.IsOnArea;
			if (_selectObjectView != null) {
				// The manager's install check decides the outcome: an object that can be installed
				// goes to EntryObject, and any other is destroyed.
				if ( _roomObjectManager.IsCanInstall ) {
					_roomObjectManager.EntryObject(_selectObjectView, false, true);
				} else {
					//	オブジェクト削除
					GameObject.Destroy(_selectObjectView.gameObject);
				}
			}
			_selectObjectView = null;
			this.gameObject.SetActive(false);

			_selectItemData = null;
			_selectSdCharaIndex = -1;

			return pos;
		}

		private bool _isHandOver;
		private IEnumerator UpdateSelectItem() {
			
			OnStartSearch();

			while (true) {
				// HandOverItem sets this flag, so the loop ends on its next frame.
				if (_isHandOver) {
					break;
				}

				OnDrag();

				yield return null;
			}
		}

		private int _selectSdCharaIndex = -1;
		private int _selectSdCharaId = -1;
		private RoomObjectView _selectObjectView;

		//**********************************
		//		インターフェースメソッド
		//**********************************
		//	選択時
		public void OnStartSearch() {
			// The arrangement check needs the instance, which exists only after the asset load
			// finishes, so it waits in its own coroutine that polls once per frame.
			StartCoroutine(WaitStartArrangementCheck());
            Singleton<AudioManager>.Instance.PlaySE(AudioManager.SE.PUT_ON);
        }

		public void OnDrag() {
            // Frames before the asynchronous load completes are skipped.
            if (_selectObjectView == null) {
                return;
            }
            Vector2 pos = SingletonMonoBehaviour<TouchManager>.Instance.GetTouchPosition();
            // The touch position arrives in screen space and is mapped through the main camera
            // into world space before it is passed on.
            pos = Camera.main.ScreenToWorldPoint(pos);
            _selectObjectView.SetTouchPos(pos);
        }

        private IEnumerator WaitStartArrangementCheck() {
            //	生成待機
            while (_selectObjectView == null) {
                yield return null;
            }
            _roomObjectManager.StartArrangementCheck(_selectObjectView, false);
        }

        private void LateUpdate() {
            // Lets the selected object run its animation step after all Update calls in each
            // frame.
            if (_selectObjectView != null) {
                _selectObjectView.AnimationLateUpdate();
            }
        }
    }

}
