/*
 * Edits the furniture and interior of one room. SelectRoom loads the floor, wall and window
 * sprites, then each placed item in turn. Each item goes through LoadItemObject: its load
 * callbacks fill the shared _create* fields, and CreateObject reads them, so the loads must run
 * one after another. Placed views are kept in _entryObjectInfoList, with _selectIndex marking the
 * selected entry and _upAreaParentIndex marking the parent while up-area editing. While a check is
 * active, AnimationLateUpdate runs the placement tests on each call, and the button handlers use
 * Backup, Revert or removal to commit or undo an edit. Saved objects that are deleted wait in a
 * backup list until SaveObjects destroys them or RestorationDeleteObjectsSaved restores them.
 */
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Room;
using Allavo.Infrastructure.WebAPI.Room;
using Allavo.Scene;
using Allavo.View.SdCharaRoom;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.Room.Object
{
    public class RoomObjectManager : MonoBehaviour
    {
        [SerializeField] private RoomScene _scene = null;
        /// <summary>
        /// Capacity limit. IsEntryCapacityOver compares against it, and it sets the initial
        /// capacity of both lists. SetMaxObjectNum can change it at run time.
        /// </summary>
        [SerializeField] private int _maxObjectNum = 20;

        /// <summary>
        /// 配置場所表示のテクスチャを使用するマテリアル
        /// </summary>
        private Material _selectObjecHitAreaMaterial = null;
        /// <summary>
        /// 配置場所表示のテクスチャの色
        /// </summary>
        private Color _selectObjecHitAreaMaterialColor = Color.clear;

        /// <summary>
        /// 配置オブジェクトの情報リスト ※アップエリアオブジェクトを含める
        /// </summary>
        [SerializeField] private List<EntryObjectInfo> _entryObjectInfoList = null;
        /// <summary>
        /// オブジェクトを編集する際にバックアップしておく用の削除したオブジェクト情報リスト
        /// </summary>
        [SerializeField] private List<EntryObjectInfo> _deleteBuckupObjectInfoList = null;
        /// <summary>
        /// 編集中のオブジェクトの Index ※アップエリアオブジェクトの編集中は -1 で未選択を意味する
        /// </summary>
        private int _selectIndex = -1;

        /// <summary>
        /// アップエリアリストの親オブジェクトindex ※編集中のアップエリアオブジェクトのindex
        /// </summary>
        private int _upAreaParentIndex = -1;

        /// <summary>
        /// 調整位置を表示する SelectObjectInstallInfo クラスのマネージャ
        /// </summary>
        [SerializeField] private SelectObjectInstallInfo _installInfo = null;
        /// <summary>
        /// 配置情報に不当がないかどうかを取得
        /// </summary>
        public bool IsOnArea { get { return _arrangementCheckData.IsOnArea; } }
        /// <summary>
        /// 壁上に配置しているかどうかを取得
        /// </summary>
        public bool IsOnWall { get { return _arrangementCheckData.IsOnWall; } }
        /// <summary>
        /// 別のオブジェクトの上に配置しているかどうかを取得
        /// </summary>
        public bool IsOnObj { get { return _arrangementCheckData.IsOnObj; } }
        /// <summary>
        /// 配置可能どうかを取得
        /// </summary>
        public bool IsCanInstall { get { return !IsOnWall && !IsOnObj && IsOnArea; } }
        /// <summary>
        /// 配置場所表示のテクスチャを使用するマテリアルを取得
        /// </summary>
        public Material HitAreaMaterial { get { return _selectObjecHitAreaMaterial; } }
        /// <summary>
        /// SelectObjectInstallInfo クラスのマネージャを取得
        /// </summary>
        public SelectObjectInstallInfo InstallInfo { get { return _installInfo; } }

        /// <summary>
        /// 編集する部屋をロードする時用データ
        /// </summary>
        private RoomLoadData _selectRoomLoadData = null;
        /// <summary>
        /// 編集する部屋をロードする時用データを取得
        /// </summary>
        private RoomLoadData SelectRoomLoadData { get { return _selectRoomLoadData; } }

        /// <summary>
        /// 配置する際のオブジェクトのアイテムID
        /// </summary>
        private int _createObjectItemId = 0;
        /// <summary>
        /// 配置する際のオブジェクトのシリアルID
        /// </summary>
        private int _createObjectSerialId = 0;
        /// <summary>
        /// 配置する際のオブジェクトの親のシリアルID
        /// </summary>
        private int _createObjectParentSerialId = 0;
        /// <summary>
        /// 配置する際のオブジェクトのメインテクスチャ
        /// </summary>
        private Texture2D _createObjectMainTexture = null;
        /// <summary>
        /// 配置する際のオブジェクトの反転テクスチャ
        /// </summary>
        private Texture2D _createObjectReverseTexture = null;
        /// <summary>
        /// 配置する際のオブジェクトデータ
        /// </summary>
        private RoomLoadPlaceData _createPlaceData = null;
        /// <summary>
        /// 配置できるオブジェクトの情報
        /// </summary>
        private EntryInteriorInfo _interiorInfo = null;
        /// <summary>
        /// 新規配置する際に生成したオブジェクトかどうか
        /// </summary>
        private bool _isNewEntryObject = false;

        /// <summary>
        /// 配置する際のアイテムマスタデータ
        /// </summary>
        private MasterRoomItemRecord _createItemRecord = null;

        /// <summary>
        /// インテリアコントローラー
        /// </summary>
        [SerializeField] private RoomInteriorController _interiorController = null;
        /// <summary>
        /// プレビュー用のインテリアコントローラー
        /// </summary>
        [SerializeField] private RoomInteriorController _interiorControllerPreview = null;
        /// <summary>
        /// 調整用のビュー
        /// </summary>
        [SerializeField] private ObjectAdjustmentView _adjustmentView = null;
        /// <summary>
        /// 部屋の配置可能エリアなどを計算したデータを保持しているマネージャ
        /// </summary>
        [SerializeField] private RoomSpaceDataManager _spaceDataManager = null;
        /// <summary>
        /// 部屋の配置可能エリアなどを計算したデータを保持しているマネージャを取得
        /// </summary>
        public RoomSpaceDataManager SpaceDataManager { get { return _spaceDataManager; } }

        /// <summary>
        /// アップエリアを追加する際のデータ
        /// </summary>
        private ArrangementCheckData _arrangementCheckData = null;

        /// <summary>
        /// アップエリアを編集中かどうか
        /// </summary>
        public bool IsUpAreaEdit
        {
            // -1 means no up-area parent. Any other value is an index into _entryObjectInfoList,
            // and while it is set AnimationLateUpdate runs ArrangementCheckUpArea instead of
            // ArrangementCheck.
            get { return _upAreaParentIndex != -1; }
        }

        /// <summary>
        /// _arrangementCheckData only exists after Start. The IsOnArea/IsOnWall/IsOnObj properties
        /// and AnimationLateUpdate dereference it, so they must not run earlier.
        /// </summary>
        private void Start()
        {
            _adjustmentView.Setup(_maxObjectNum);
            // One instance is reused for every check. StartArrangementCheck and
            // StopArrangementCheck only retarget it; they do not replace it.
            _arrangementCheckData = new ArrangementCheckData();
        }

        public void SetText()
        {
            // Does not call InstantiateList, so it needs the list to exist already, either from
            // serialization or from an earlier lazy creation.
            _adjustmentView.SetInstallObjectNum(_entryObjectInfoList.Count);

        }

        private void InstantiateList()
        {
            // Both lists are created together, and only when the entry list is null. The capacity
            // is just an initial size, so the lists can still grow past _maxObjectNum, for example
            // through RestorationDeleteObjectsSaved.
            if (_entryObjectInfoList == null)
            {
                _entryObjectInfoList = new List<EntryObjectInfo>(_maxObjectNum);
                _deleteBuckupObjectInfoList = new List<EntryObjectInfo>(_maxObjectNum);
            }
        }

        /// <summary>
        /// 配置可能数をセットする
        /// </summary>
        /// <param name="max"></param>
        public void SetMaxObjectNum( int max ) {

            // Lowering the limit does not remove entries already placed; it only blocks further
            // EntryObject calls.
            _maxObjectNum = max;
            // Re-runs Setup so the adjustment view shows the new maximum, as Start does with the
            // initial value.
            _adjustmentView.Setup(_maxObjectNum);
        }

        /// <summary>
        /// 配置可能数を超えてないか
        /// </summary>
        /// <returns></returns>
        public bool IsEntryCapacityOver()
        {
            InstantiateList();

            // Uses >=, so with a limit of 20 the 20th entry is still accepted and the 21st is
            // refused: EntryObject returns false before changing any state.
            if (_entryObjectInfoList.Count >= _maxObjectNum)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 配置可能エリア表示用のポイントがアクティブか
        /// </summary>
        /// <returns></returns>
        public bool IsActivePointArea()
        {
            return _spaceDataManager.IsActivePointArea();
        }

        /// <summary>
        /// 配置可能エリア表示用のポイントリストをアップデートする
        /// </summary>
        public void UpdateSpaceData()
        {
            _spaceDataManager.UpdateData();
        }

        /// <summary>
        /// 配置してあるオブジェクトへの選択解除
        /// </summary>
        private void SelectCancel()
        {
            // Does nothing when no object is selected. Otherwise it stops the active check, which
            // also hides the install info.
            if (_selectIndex == -1)
            {
                return;
            }

            StopArrangementCheck();

            _selectIndex = -1;
        }

        /// <summary>
        /// 部屋を選択（編集する部屋の情報をセット）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IEnumerator SelectRoom(RoomLoadData data)
        {
            // The hit-area material is created once and then shared by every object view through
            // HitAreaMaterial. Working on a copy lets later colour changes stay off the loaded
            // asset itself.
            if (_selectObjecHitAreaMaterial == null)
            {
                Material mate = (Material)Resources.Load("Materials/CreateMesh");
                _selectObjecHitAreaMaterial = new Material(mate);
                // A clear colour has alpha 0, so the hit area stays invisible until
                // DisplayObjectHitArea raises the alpha.
                _selectObjecHitAreaMaterialColor = Color.clear;
                _selectObjecHitAreaMaterial.color = _selectObjecHitAreaMaterialColor;
            }

            _selectRoomLoadData = data;

            // Must be built before LoadInteriorItem, which reads the floor, wall and window ids
            // from _interiorInfo.
            _interiorInfo = new EntryInteriorInfo(_selectRoomLoadData);

            // Yielding the enumerator makes this coroutine wait until all three interior sprites
            // have loaded before any items are created.
            yield return LoadInteriorItem(true, true, true);

            List<RoomLoadPlaceData> placeList = _selectRoomLoadData.RoomPlaceList;
            int placeNum = placeList.Count;
            // Each entry is stored in the shared _createPlaceData field before LoadItemObject
            // runs. Waiting for each load to finish keeps the next entry from overwriting that
            // field while CreateObject still needs it.
            for (int i = 0; i < placeNum; i++)
            {
                _createPlaceData = placeList[i];
                yield return LoadItemObject();
            }

            // Recomputes the placement-area data once, after every item is placed.
            UpdateSpaceData();
        }

        /// <summary>
        /// インテリアロード
        /// </summary>
        /// <param name="isFloor"></param>
        /// <param name="isWall"></param>
        /// <param name="isWindow"></param>
        /// <returns></returns>
        private IEnumerator LoadInteriorItem(bool isFloor = true, bool isWall = true, bool isWindow = true) {

            // The flags let RevertInterior reload only the parts that changed. Each sprite goes to
            // both the room controller and the preview controller, so the two start out identical.
            if (isFloor) {
                yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_interiorInfo.FloorRoomItemId, (Sprite sprite) => {
                    _interiorController.SetFloorImage(_interiorInfo.FloorRoomItemId, sprite);
                    _interiorControllerPreview.SetFloorImage(_interiorInfo.FloorRoomItemId, sprite);
                }, false);
            }

            if (isWall) {
                yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_interiorInfo.WallRoomItemId, (Sprite sprite) => {
                    _interiorController.SetWallImage(_interiorInfo.WallRoomItemId, sprite);
                    _interiorControllerPreview.SetWallImage(_interiorInfo.WallRoomItemId, sprite);
                }, false);
            }

            if (isWindow) {
                yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_interiorInfo.WindowRoomItemId, (Sprite sprite) => {
                    _interiorController.SetWindowImage(_interiorInfo.WindowRoomItemId, sprite);
                    _interiorControllerPreview.SetWindowImage(_interiorInfo.WindowRoomItemId, sprite);
                }, false);
            }
        }

        /// <summary>
        /// オブジェクトロード
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadItemObject()
        {
            // Both textures are cleared first. An item whose ReverseType is 0 skips the reverse
            // load, so without this reset it would inherit the previous item's reverse texture.
            _createObjectMainTexture = null;
            _createObjectReverseTexture = null;

            // Entries with a RoomItemId of 0 or less are skipped and create nothing.
            if (_createPlaceData.RoomItemId > 0)
            {
                _createObjectItemId = _createPlaceData.RoomItemId;
                _createObjectSerialId = _createPlaceData.SerialId;
                _createObjectParentSerialId = _createPlaceData.ParentSerialId;
                // The master record, item id and serial ids are stored in fields because
                // CreateObject, run later as a load callback, takes no arguments for them.
                _createItemRecord = MasterDataManager.Instance.MasterRoomItem.Find(_createObjectItemId);

                if (_createItemRecord.ReverseType != 0)
                {
                    // The reverse sprite is loaded first, with the last argument true; the main
                    // sprite and the prefab use false.
                    yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_createObjectItemId, GetLoadReverseTexture, true);
                }

                yield return RoomAssetManager.Instance.LoadAsset<Sprite>(_createObjectItemId, GetLoadMainTexture, false);

                // The prefab is loaded last because CreateObject applies both textures that the
                // earlier callbacks stored.
                yield return RoomAssetManager.Instance.LoadAsset<GameObject>(_createObjectItemId, CreateObject, false);
            }
        }

        /// <summary>
        /// ロードしたテクスチャをメインに使うようにする
        /// </summary>
        /// <param name="sprite"></param>
        private void GetLoadMainTexture(Sprite sprite)
        {
            _createObjectMainTexture = sprite.texture;
        }

        /// <summary>
        /// ロードしたテクスチャを反転時に使うようにする
        /// </summary>
        /// <param name="sprite"></param>
        private void GetLoadReverseTexture(Sprite sprite)
        {
            _createObjectReverseTexture = sprite.texture;
        }

        /// <summary>
        /// オブジェクト生成
        /// </summary>
        /// <param name="obj"></param>
        private void CreateObject(GameObject obj)
        {
            RoomObjectView view = obj.GetComponent<RoomObjectView>();

            // Instantiates a copy under this manager's transform; the loaded prefab is left as it
            // was, and only the copy is initialised and placed.
            RoomObjectView copyView = Instantiate(view, transform);

            copyView.Init(_createObjectItemId, _createItemRecord.Name, _createItemRecord.Description, _createItemRecord.SurfaceType, _createItemRecord.InstallBaseType, _createItemRecord.InstallType, _createItemRecord.ReverseType, _createObjectSerialId, _createObjectParentSerialId);

            copyView.SetMainTexture(_createObjectMainTexture);
            copyView.SetReverseTexture(_createObjectReverseTexture);
            // The copy starts out showing the main texture. ChangeReverse below may switch it.
            copyView.ChangeTexture(_createObjectMainTexture);
            copyView.SetHitAreaMaterial(HitAreaMaterial);

            GameObject copyObject = copyView.gameObject;
            copyObject.transform.localScale = new Vector3(2, 2, 2);
            // Stored coordinates are integers scaled by 10000. For example, X = 12345 becomes
            // 1.2345 world units, and SaveObjects multiplies by 10000 to write them back. Z starts
            // at 0, and RefreshPos then recalculates the position.
            copyObject.transform.position = new Vector3(_createPlaceData.X * 0.0001f, _createPlaceData.Y * 0.0001f, 0);
            copyView.RefreshPos();

            // Any Dir other than Normal flips the object once after creation.
            if (_createPlaceData.Dir != (int)RoomObjectView.ReverseMode.Normal)
            {
                copyView.ChangeReverse();
            }

            copyObject.SetActive(true);
            copyView.SetObjectModeNormal();

            // Registered as saved, so deleting it later moves it to the backup list instead of
            // destroying it. No arrangement check runs because the position comes from stored
            // data. EntryObject leaves _selectIndex pointing at this new entry.
            EntryObject(copyView, true, false);
            // EntryObject has just set the new-object flag, and loaded objects are not new, so it
            // is cleared here.
            _isNewEntryObject = false;

            // Cleared so that a later CreateObject cannot reuse this item's master record.
            _createItemRecord = null;
        }

        /// <summary>
        /// オブジェクトビューを配置
        /// </summary>
        /// <param name="entryView">登録するオブジェクトビュー</param>
        /// <param name="isEntrySave">部屋に保存状態でのオブジェクトかどうか、保存状態で登録時では配置し直した際には削除予定リストに追加される</param>
        /// <param name="isArrangementCheck">配置チェックが必要かどうか</param>
        /// <returns></returns>
        public bool EntryObject(RoomObjectView entryView, bool isEntrySave = false, bool isArrangementCheck = true)
        {
            if (IsEntryCapacityOver())
            {
                return false;
            }

            // Read by DisplayAdjustmentView, which passes it to the adjustment view. The install,
            // cancel and delete handlers clear it again.
            _isNewEntryObject = true;

            EntryObjectInfo info = new EntryObjectInfo(entryView, isEntrySave);
            _entryObjectInfoList.Add(info);
            // The added entry becomes the selection, and StartArrangementCheck below depends on
            // that: DisplayAdjustmentView reads _selectIndex.
            _selectIndex = _entryObjectInfoList.Count - 1;

            // A serial id of 0 means none has been assigned yet. The list count is used instead,
            // so the third entry gets 3.
            if (_entryObjectInfoList[_selectIndex].view.ObjectInfo.SerialId == 0)
            {
                _entryObjectInfoList[_selectIndex].view.SetSerialId(_entryObjectInfoList.Count);
            }

            // When the check is requested, StartArrangementCheck is called with its default, which
            // also opens the adjustment view for this entry.
            if (isArrangementCheck)
            {
                StartArrangementCheck(_entryObjectInfoList[_selectIndex].view);
            }

            _adjustmentView.SetInstallObjectNum(_entryObjectInfoList.Count);

            return true;
        }

        /// <summary>
        /// オブジェクトを選択状態にする
        /// </summary>
        /// <param name="objectView"></param>
        /// <param name="isArrangementDisplayView">調整用の UI を表示するかどうか</param>
        public void SelectObject(RoomObjectView objectView, bool isArrangementDisplayView = true)
        {
            // Finds the entry by reference. A view that is not in the list changes nothing, and
            // the selection stays as it was.
            int max = _entryObjectInfoList.Count;
            for (int i = 0; i < max; i++)
            {
                if (_entryObjectInfoList[i].view == objectView)
                {
                    // Selecting an existing object is never a new entry, so the flag is cleared
                    // before the check opens the adjustment view.
                    _isNewEntryObject = false;
                    _selectIndex = i;
                    _entryObjectInfoList[i].view.SetObjectModeSelect();
                    StartArrangementCheck(_entryObjectInfoList[i].view, isArrangementDisplayView);
                    break;
                }
            }
        }

        /// <summary>
        /// アップエリア親オブジェクトからViewを取得
        /// </summary>
        /// <returns></returns>
        public RoomObjectView GetUpAreaParentObjectView()
        {
            // Returns null when no up-area parent is set; otherwise it indexes the list directly.
            if (_upAreaParentIndex == -1)
            {
                return null;
            }

            return _entryObjectInfoList[_upAreaParentIndex].view;
        }

        /// <summary>
        /// 選択されているオブジェクトからViewを取得
        /// </summary>
        /// <returns></returns>
        public RoomObjectView GetSelectObjectView()
        {
            if (_selectIndex == -1)
            {
                return null;
            }

            return _entryObjectInfoList[_selectIndex].view;
        }

        /// <summary>
        /// 選択対象のオブジェクトのシリアルID
        /// </summary>
        /// <returns>選択対象が存在しない場合は -1</returns>
        public int GetSelectObjectSerialId() {

            // Returns -1 when nothing is selected, the same sentinel used by
            // GetSelectObjectItemId.
            if (_selectIndex == -1) {
                return -1;
            }

            return _entryObjectInfoList[_selectIndex].view.ObjectInfo.SerialId;
        }

        /// <summary>
        /// 選択中のオブジェクトの選択解除
        /// </summary>
        public void CancelSelectObject()
        {
            if (_selectIndex == -1)
            {
                return;
            }

            // Deselecting commits the object where it currently stands: OnButtonInstall backs it
            // up and stops the check.
            OnButtonInstall();
        }

        /// <summary>
        /// 選択しているオブジェクトを破棄する
        /// </summary>
        /// <param name="index"></param>
        private void DeleteSelectObject(int index = -1)
        {
            // The default -1 means the current selection. If nothing is selected either, the
            // method returns without change.
            if (index == -1)
            {
                index = _selectIndex;
            }

            if (index == -1)
            {
                return;
            }

            // A saved object is moved to the backup list and Delete() is called on it, without
            // destroying it, so RestorationDeleteObjectsSaved can bring it back. An unsaved object
            // is destroyed outright.
            if (_entryObjectInfoList[index].isSave)
            {
                _deleteBuckupObjectInfoList.Add(_entryObjectInfoList[index]);
                _entryObjectInfoList[index].Delete();
            }
            else
            {
                Destroy(_entryObjectInfoList[index].view.gameObject);
            }

            // Removal shifts every later entry down by one index, and the count shown in the
            // adjustment view is refreshed to match.
            _entryObjectInfoList.RemoveAt(index);
            _adjustmentView.SetInstallObjectNum(_entryObjectInfoList.Count);

            // The selection is cleared only when the removed entry was the selected one.
            if (index == _selectIndex)
            {
                _selectIndex = -1;
            }
        }

        /// <summary>
        /// 選択中のオブジェクトのアイテムIDを取得
        /// </summary>
        /// <returns></returns>
        public int GetSelectObjectItemId()
        {
            if (_selectIndex != -1)
            {
                return _entryObjectInfoList[_selectIndex].view.ObjectInfo.ItemId;
            }
            return -1;
        }

        /// <summary>
        /// delete true : オブジェクトを復元できるように保存状態で配置しているものは削除予定リストに移動する
        /// </summary>
        /// <param name="isCanRecover">保存状態で配置しているものは削除予定リストに移動するかどうか</param>
        /// <param name="deleteCallBack">削除するアイテムID</param>
        public void DeleteEntryObjectAll(bool isCanRecover, Action<int> deleteCallBack = null)
        {
            // The item id is read before the view may be destroyed, because the callback receives
            // it after each entry has been handled.
            int max = _entryObjectInfoList.Count;
            for (int i = 0; i < max; i++)
            {
                int itemId = _entryObjectInfoList[i].view.ObjectInfo.ItemId;

                // With isCanRecover false, saved objects are destroyed as well, so
                // RestorationDeleteObjectsSaved cannot bring them back.
                if (isCanRecover)
                {
                    if (_entryObjectInfoList[i].isSave)
                    {
                        _deleteBuckupObjectInfoList.Add( _entryObjectInfoList[i] );
                        _entryObjectInfoList[i].Delete();
                    }
                    else
                    {
                        Destroy(_entryObjectInfoList[i].view.gameObject);
                    }
                }
                else
                {
                    Destroy(_entryObjectInfoList[i].view.gameObject);
                }

                if (deleteCallBack != null)
                {
                    deleteCallBack(itemId);
                }
            }

            // The list is cleared before SelectCancel runs. SelectCancel only checks _selectIndex,
            // so it still stops the active check.
            _entryObjectInfoList.Clear();
            _adjustmentView.SetInstallObjectNum(_entryObjectInfoList.Count);

            SelectCancel();
        }

        /// <summary>
        /// 対象オブジェクトの床ID, 壁ID, 窓IDをプレビュー用のインテリアコントローラーから、インテリア用のインテリアコントローラーへ上書きさせる
        /// </summary>
        public void SetInteriorFromPreviewToRoom()
        {

            // Each part is copied from the preview controller to the room controller, keeping the
            // item id and the sprite together.
            int floorItemId = _interiorControllerPreview.FloorItemId;
            Sprite floorTex = _interiorControllerPreview.GetFloorImage();
            _interiorController.SetFloorImage(floorItemId, floorTex);

            int wallItemId = _interiorControllerPreview.WallItemId;
            Sprite wallTex = _interiorControllerPreview.GetWallImage();
            _interiorController.SetWallImage(wallItemId, wallTex);

            int windowItemId = _interiorControllerPreview.WindowItemId;
            Sprite windowTex = _interiorControllerPreview.GetWindowImage();
            _interiorController.SetWindowImage(windowItemId, windowTex);

            // The background id is written as 1 regardless of the current BgId, so a change here
            // can make RevertInterior see a background difference.
            int bgId = 1;

            // Only this direction updates _interiorInfo, and SaveObjects sends the values held
            // there.
            _interiorInfo.SetInteriorInfo(floorItemId, wallItemId, windowItemId, bgId);
        }

        /// <summary>
        /// 対象オブジェクトの床ID, 壁ID, 窓IDをインテリア用のインテリアコントローラーから、プレビュー用のインテリアコントローラーへ上書きさせる
        /// </summary>
        public void SetInteriorFromRoomToPreview()
        {

            // The reverse copy changes only the preview controller. _interiorInfo already
            // describes the room side and is left untouched.
            int floorItemId = _interiorController.FloorItemId;
            Sprite floorTex = _interiorController.GetFloorImage();
            _interiorControllerPreview.SetFloorImage(floorItemId, floorTex);

            int wallItemId = _interiorController.WallItemId;
            Sprite wallTex = _interiorController.GetWallImage();
            _interiorControllerPreview.SetWallImage(wallItemId, wallTex);

            int windowItemId = _interiorController.WindowItemId;
            Sprite windowTex = _interiorController.GetWindowImage();
            _interiorControllerPreview.SetWindowImage(windowItemId, windowTex);
        }

        /// <summary>
        /// 対象オブジェクトの UI モードを切り替える
        /// </summary>
        /// <param name="mode"></param>
        private void SetObjectMode(RoomObjectView.ObjectMode mode)
        {
            // Creates the lists when needed, so a mode can be set before any room is loaded; with
            // an empty list nothing happens.
            InstantiateList();
            int max = _entryObjectInfoList.Count;
            for (int i = 0; i < max; i++)
            {
                // The same mode is applied to every entry. A mode value not listed here leaves the
                // views unchanged.
                switch (mode)
                {
                    case RoomObjectView.ObjectMode.Hide:
                        _entryObjectInfoList[i].view.SetObjectModeHide();
                        break;
                    case RoomObjectView.ObjectMode.Select:
                        _entryObjectInfoList[i].view.SetObjectModeSelect();
                        break;
                    case RoomObjectView.ObjectMode.Normal:
                        _entryObjectInfoList[i].view.SetObjectModeNormal();
                        break;
                    case RoomObjectView.ObjectMode.Edit:
                        _entryObjectInfoList[i].view.SetObjectModeEdit();
                        break;
                    case RoomObjectView.ObjectMode.UpAreaParent:
                        _entryObjectInfoList[i].view.SetObjectModeUpAreaParent();
                        break;
                }
            }
        }

        /// <summary>
        /// オブジェクト UI モードを変更して、床と壁の UI 要素を非表示にする
        /// </summary>
        public void SetObjectModeCharaSelect()
        {
            // The selection is cancelled first, so no check keeps running on a hidden object.
            SelectCancel();
            SetObjectMode(RoomObjectView.ObjectMode.Hide);
            _interiorController.Hide();
        }

        /// <summary>
        /// オブジェクト UI モードを通常時にして、配置場所の UI を消し、床と壁の UI を表示する
        /// </summary>
        public void SetObjectModeNormal()
        {
            SelectCancel();
            // Also stops the hit-area colour coroutine, and checks for a null material, so this is
            // fine to call before SelectRoom has created it.
            HideObjectHitArea();

            SetObjectMode(RoomObjectView.ObjectMode.Normal);
            _interiorController.Display();
        }

        /// <summary>
        /// オブジェクト UI モードを編集中にして、配置場所の UI を表示する
        /// </summary>
        public void SetObjectModeEdit()
        {
            SelectCancel();

            // Sets red at alpha 0.35, but DisplayObjectHitArea immediately changes the alpha to
            // 0.45 and then animates the green channel.
            _selectObjecHitAreaMaterialColor = new Color(1, 0.0f, 0.0f, 0.35f);
            // DisplayObjectHitArea has no null check, so SelectRoom must already have created the
            // material.
            DisplayObjectHitArea();
            SetObjectMode(RoomObjectView.ObjectMode.Edit);
        }

        public void SetObjectModeSelect() {

            // Unlike the other mode setters, it leaves the selection, the check and the interior
            // display as they are.
            SetObjectMode(RoomObjectView.ObjectMode.Select);
        }

        /// <summary>
        /// オブジェクト UI モードをアップエリア編集中にして、 UI を表示する
        /// </summary>
        public void SetObjectModeUpArea()
        {
            SetObjectMode(RoomObjectView.ObjectMode.UpAreaParent);
        }

        /// <summary>
        /// 調整用の UI を表示する
        /// </summary>
        public void DisplayAdjustmentView()
        {
            // _selectIndex must point to a valid entry; with -1 the list indexer throws.
            RoomObjectView view = _entryObjectInfoList[_selectIndex].view;

            view.SetObjectModeAdjustment();
            _adjustmentView.SetInstallObjectNum(_entryObjectInfoList.Count);
            // The new-object flag tells the adjustment view whether the object was just added or
            // already existed.
            _adjustmentView.Display(view, _isNewEntryObject);
        }

        /// <summary>
        /// 調整用の UI を非表示にする
        /// </summary>
        public void HideAdjustmentView()
        {
            _adjustmentView.Hide();
        }

        /// <summary>
        /// 配置場所の UI を表示する
        /// </summary>
        public void DisplayObjectHitArea()
        {
            // Raising the alpha from 0 makes the hit area visible. The coroutine then changes only
            // the green channel.
            _selectObjecHitAreaMaterialColor.a = 0.45f;
            _selectObjecHitAreaMaterial.color = _selectObjecHitAreaMaterialColor;

            // Only the latest handle is kept. A second call before HideObjectHitArea starts
            // another coroutine and overwrites the handle to the first.
            _ChangeObjectHitAreaColorCoroutine = StartCoroutine(_ChangeObjectHitAreaColor());
        }

        /// <summary>
        /// 配置場所の UI を非表示にする
        /// </summary>
        public void HideObjectHitArea()
        {
            // The material exists only after SelectRoom, so hiding before that is a no-op.
            if (_selectObjecHitAreaMaterial == null)
            {
                return;
            }

            _selectObjecHitAreaMaterialColor.a = 0;
            _selectObjecHitAreaMaterial.color = _selectObjecHitAreaMaterialColor;

            // Stopping the colour coroutine here keeps it from writing to the material while the
            // hit area is hidden.
            if (_ChangeObjectHitAreaColorCoroutine != null)
            {
                StopCoroutine(_ChangeObjectHitAreaColorCoroutine);
                _ChangeObjectHitAreaColorCoroutine = null;
            }
        }

        /// <summary>
        /// Handle for the colour animation, so HideObjectHitArea can stop it.
        /// </summary>
        private Coroutine _ChangeObjectHitAreaColorCoroutine = null;

        private IEnumerator _ChangeObjectHitAreaColor()
        {
            // Loops until it is stopped. Each yield null waits one frame.
            while (true)
            {
                float diffGreen = 0.01f;
                float green = 0f;
                // The step grows by 15% each frame: 0.01, 0.0115, 0.0132 and so on. Green reaches
                // 1 after about 20 frames, ending near 1.02.
                for (; green < 1; green += diffGreen, diffGreen *= 1.15f)
                {
                    _selectObjecHitAreaMaterialColor.g = green;
                    _selectObjecHitAreaMaterial.color = _selectObjecHitAreaMaterialColor;
                    yield return null;
                }
                // Holds the peak colour for 6 frames.
                for (int i = 0; i < 6; i++)
                {
                    yield return null;
                }

                diffGreen = 0.01f;
                // The step grows only 3% per frame, so the fall from about 1.02 to 0 takes about
                // 48 frames, slower than the rise.
                for (; green > 0; green -= diffGreen, diffGreen *= 1.03f)
                {
                    _selectObjecHitAreaMaterialColor.g = green;
                    _selectObjecHitAreaMaterial.color = _selectObjecHitAreaMaterialColor;
                    yield return null;
                }
                // Holds for 10 frames before the cycle restarts with green set back to 0.
                for (int i = 0; i < 10; i++)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// ゲームオブジェクトの座標計算を直接行わず、最後に行う
        /// キャラの位置も同時に反映(キャラのz軸の設定)
        /// </summary>
        public void AnimationLateUpdate()
        {
            // Before any room is loaded the list is null and nothing runs. When the list exists,
            // Start must already have run, because _arrangementCheckData is dereferenced below.
            if (_entryObjectInfoList == null)
            {
                return;
            }

            int max = _entryObjectInfoList.Count;
            // For each entry, in order: refresh the position, set depth limits against the entries
            // after it (SetObjectPosZ), then run the view's own late update.
            for (var i = 0; i < max; i++)
            {
                _entryObjectInfoList[i].view.RefreshPos();
                SetObjectPosZ( i );
                _entryObjectInfoList[i].view.AnimationLateUpdate();
            }

            // Runs only between StartArrangementCheck and StopArrangementCheck. While an up-area
            // parent is set, the up-area test replaces the normal one.
            if (_arrangementCheckData.isArrangementCheck)
            {
                if (!IsUpAreaEdit)
                {
                    ArrangementCheck();
                }
                else
                {
                    ArrangementCheckUpArea();
                }
            }
        }

        /// <summary>
        /// 配置チェックを開始
        /// </summary>
        /// <param name="objectView"></param>
        public void StartArrangementCheck(RoomObjectView objectView, bool isDisplayView = true)
        {
            // Retargets the shared check data to this view.
            _arrangementCheckData.Start(objectView);

            // Showing the view goes through DisplayAdjustmentView, which needs _selectIndex to
            // point to a valid entry.
            if (isDisplayView)
            {
                DisplayAdjustmentView();
            }
        }

        /// <summary>
        /// 配置チェックを停止
        /// </summary>
        public void StopArrangementCheck(bool isInstallInfoHide = true)
        {
            _arrangementCheckData.Stop();

            // Passing false keeps the install info visible; OnCancelInstall and the up-area
            // handlers use this.
            if (isInstallInfoHide)
            {
                _installInfo.Hide();
            }
        }

        /// <summary>
        /// オブジェクトを配置しようとしたときに、そこに出来るかどうかの判定
        /// </summary>
        private void ArrangementCheck()
        {
            RoomObjectView objectView = _arrangementCheckData.objectView;
            int overlapAreaPointMask = _arrangementCheckData.overlapAreaPointMask;
            int overlapWallPointMask = _arrangementCheckData.overlapWallPointMask;
            int overlapDiffWallPointMask = _arrangementCheckData.overlapDiffWallPointMask;
            bool isFloorObject = _arrangementCheckData.isFloorObject;
            Collider2D[] colliders = _arrangementCheckData.collider2DArray;

            // If the target view is null, the check stops itself and hides the install info.
            if (objectView == null)
            {
                _installInfo.Hide();
                _arrangementCheckData.Stop();
                return;
            }

            // When the reverse state has just changed, the new state is recorded and the method
            // returns without updating any flags or UI. The previous result stays shown for that
            // call, and the check resumes on the next one.
            if (objectView.IsReverse != _arrangementCheckData.CheckReverse)
            {
                _arrangementCheckData.CheckReverse = objectView.IsReverse;
                return;
            }
            else
            {
                Collider2D[] areaColliders = objectView.ObjectInfo.ColliderController.ColliderArray;
                int areaColliderCount = areaColliders.Length;
                var isWall = false;
                var areaCollisionCount = 0;
                var isSame = false;

                for (int i = 0; i < areaColliderCount; ++i)
                {
                    // Only objects that are not floor objects run this test. It probes the
                    // object's transform position, not a collider, against the diff-wall mask, so
                    // every iteration gives the same answer.
                    if (!isFloorObject)
                    {
                        // The shared result buffer is cleared before the non-allocating query.
                        colliders[0] = null;
                        var sameCount = Physics2D.OverlapPointNonAlloc(objectView.transform.position, colliders, overlapDiffWallPointMask);
                        isSame = (sameCount != 0);
                    }

                    // The first collider that touches the wall mask ends the loop. The area count
                    // is then partial, so IsOnArea also turns false.
                    isWall = areaColliders[i].IsTouchingLayers(overlapWallPointMask);
                    if (isWall)
                    {
                        break;
                    }

                    var isArea = areaColliders[i].IsTouchingLayers(overlapAreaPointMask);
                    if (isArea)
                    {
                        ++areaCollisionCount;
                    }
                }

                // The object is on the area only when every one of its colliders touches the area
                // mask. With 3 colliders and 2 touching, IsOnArea is false. With no colliders, 0
                // == 0 makes it true.
                if (areaCollisionCount == areaColliderCount)
                {
                    _arrangementCheckData.IsOnArea = true;
                }
                else
                {
                    _arrangementCheckData.IsOnArea = false;
                }

                // Both flags come from the same wall test, so touching a wall also counts as being
                // on an object, and either one makes IsCanInstall false.
                if (!isWall)
                {
                    _arrangementCheckData.IsOnWall = false;
                    _arrangementCheckData.IsOnObj = false;
                }
                else
                {
                    _arrangementCheckData.IsOnWall = true;
                    _arrangementCheckData.IsOnObj = true;
                }

                // ReverseWall is called whenever the pivot lies on the diff-wall mask, after the
                // other flags have been set.
                if (isSame)
                {
                    _arrangementCheckData.ReverseWall();
                }
            }

            // The install info and the adjustment view are both refreshed from the new flags. The
            // view also gets the current object count.
            _installInfo.DisplayUpdate(_arrangementCheckData.IsOnArea, _arrangementCheckData.IsOnObj, isFloorObject);
            _adjustmentView.UpdateDisplay(IsCanInstall, _entryObjectInfoList.Count);
        }

        /// <summary>
        /// アップエリアリストの当たり判定を作成
        /// </summary>
        private void ArrangementCheckUpArea()
        {
            RoomObjectView objectView = _arrangementCheckData.objectView;
            bool isFloorObject = _arrangementCheckData.isFloorObject;
            int overlapUpAreaPointMask = _arrangementCheckData._overlapUpAreaPointMask;
            Collider2D[] colliders = _arrangementCheckData.collider2DArray;

            if (objectView == null)
            {
                _installInfo.Hide();
                _arrangementCheckData.Stop();
                return;
            }

            // Every collider is cast to PolygonCollider2D and only its first path is used, so each
            // collider must be a polygon with at least one path.
            Collider2D[] areaColliders = objectView.ObjectInfo.ColliderController.ColliderArray;
            int areaColliderCount = areaColliders.Length;
            int areaCollisionCount = 0;
            for (int i = 0; i < areaColliderCount; ++i)
            {
                PolygonCollider2D pathCollider = areaColliders[i] as PolygonCollider2D;
                Vector2[] points = pathCollider.GetPath(0);

                int pointCount = 0;
                for (int p = 0; p < points.Length; p++)
                {
                    // Path points are scaled by 0.02 and moved by the collider transform's
                    // position; rotation and scale are not applied. For example, point (50, -25)
                    // with the transform at (1, 2) becomes (2, 1.5).
                    Vector2 point = (points[p] * 0.02f) + (Vector2)pathCollider.transform.position;
                    colliders[0] = null;
                    var isArea = Physics2D.OverlapPointNonAlloc(point, colliders, overlapUpAreaPointMask);
                    pointCount += (isArea == 0) ? 0 : 1;
                }

                // A collider counts only when all of its path points overlap the up-area mask. The
                // object is on the area only when every collider counts.
                if (pointCount == points.Length)
                {
                    areaCollisionCount++;
                }
            }

            if (areaCollisionCount == areaColliderCount)
            {
                _arrangementCheckData.IsOnArea = true;
            }
            else
            {
                _arrangementCheckData.IsOnArea = false;
            }

            // IsOnWall and IsOnObj are not recalculated here; they keep their last values and
            // still feed IsCanInstall.
            _installInfo.DisplayUpdate(_arrangementCheckData.IsOnArea, _arrangementCheckData.IsOnObj, isFloorObject);
            _adjustmentView.UpdateDisplay(IsCanInstall, _entryObjectInfoList.Count);
        }

        /// <summary>
        /// キャラクター位置をセット
        /// </summary>
        /// <param name="sdCharaView"></param>
        public void SetCharaPosZ( SdCharaView sdCharaView ) {

            // Limits are reset first, so only objects matched in this pass constrain the
            // character.
            sdCharaView.ResetLimitPos();

            Vector3 charaPivotPos = sdCharaView.GetPivotPos();

            int count = _entryObjectInfoList.Count;
            for ( int count_index = 0; count_index < count; count_index++ ) {

                var loopView = _entryObjectInfoList[ count_index ].view;

                // Carpets and up-area children never limit the character's depth.
                if ( loopView.ObjectInfo.InstallBaseType == ( int )RoomObjectView.InstallBaseType.Carpet ) {

                    continue;
                }

                if ( loopView.IsUpAreaChaild ) {

                    continue;
                }

                // The front and back points span a box. Passing them as Vector2 drops z, so the
                // box test uses x and y only.
                Vector3 pos1 = loopView.ObjectInfo.PosFront.position;
                Vector3 pos2 = loopView.ObjectInfo.PosBack.position;

                bool isInCharaPos = IsInCharaPos( charaPivotPos, pos1, pos2 );
                if ( isInCharaPos ) {

                    var dis1 = Amazing.MathUtility.getDistance2D( charaPivotPos, pos1 );
                    var dis2 = Amazing.MathUtility.getDistance2D( charaPivotPos, pos2 );

                    // Nearer the front point with z at or beyond the front's z, the object's z
                    // becomes a front limit. Otherwise, with z at or before the back's z, it
                    // becomes a back limit. A character that meets neither condition gets no limit
                    // from this object.
                    if ( dis1 < dis2 ){

                        if( charaPivotPos.z >= pos1.z ) {

                            sdCharaView.SetLimitFrontPos( loopView.transform.position.z );
                        }
                    }
                    else {

                        if ( charaPivotPos.z <= pos2.z ) {

                            sdCharaView.SetLimitBackPos( loopView.transform.position.z );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// キャラクター位置がボックス内に入っているか
        /// </summary>
        /// <param name="CharaPos"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private bool IsInCharaPos( Vector2 CharaPos, Vector2 p1, Vector2 p2 ) {

            // Builds an axis-aligned box from the two corner points, whatever their order.
            float p1_min_x = Mathf.Min( p1.x, p2.x );
            float p1_max_x = Mathf.Max( p1.x, p2.x );
            float p1_max_y = Mathf.Max( p1.y, p2.y );
            float p1_min_y = Mathf.Min( p1.y, p2.y );

            bool ret = false;

            // The pivot counts as inside if it lies in the box or if shifting its x by +0.6 or
            // -0.6 puts it inside, with the same y range. For a box with x from 1 to 2, a pivot at
            // x = 0.5 matches because 0.5 + 0.6 = 1.1.
            if ( CharaPos.x >= p1_min_x && CharaPos.x <= p1_max_x && CharaPos.y >= p1_min_y && CharaPos.y <= p1_max_y ) {

                ret = true;
            }
            else if ( CharaPos.x + 0.6f >= p1_min_x && CharaPos.x + 0.6f <= p1_max_x && CharaPos.y >= p1_min_y && CharaPos.y <= p1_max_y ) {

                ret = true;
            }
            else if ( CharaPos.x - 0.6f >= p1_min_x && CharaPos.x - 0.6f <= p1_max_x && CharaPos.y >= p1_min_y && CharaPos.y <= p1_max_y ) {

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// オブジェクトのz軸を設定する
        /// </summary>
        /// <param name="index"></param>
        public void SetObjectPosZ( int index ) {

            var max = _entryObjectInfoList.Count;

            // The last entry is skipped. Any other entry is compared only with itself and with the
            // entries after it, so each pair is handled from the earlier entry's side.
            if ( index < max - 1 )  //末尾はチェックしない
            {
                RoomObjectView firstView = _entryObjectInfoList[ index ].view;

                Vector3 pos = firstView.transform.position;
                Vector3 pos1 = firstView.ObjectInfo.PosFront.position;
                Vector3 pos2 = firstView.ObjectInfo.PosBack.position;

                // A carpet never receives depth limits, although its position values have already
                // been read.
                if ( firstView.ObjectInfo.InstallBaseType == ( int )RoomObjectView.InstallBaseType.Carpet ) {

                    return;
                }

                for ( int d = index; d < max; d++ ) {

                    RoomObjectView diffView = _entryObjectInfoList[ d ].view;

                    if ( diffView.ObjectInfo.InstallBaseType == ( int )RoomObjectView.InstallBaseType.Carpet ) {

                        continue;
                    }

                    // Up-area children are skipped as the other side of a comparison; only
                    // diffView's up-area status is tested.
                    if ( diffView.IsUpAreaChaild ) {

                        continue;
                    }

                    Vector3 tpos1 = diffView.ObjectInfo.PosFront.position;
                    Vector3 tpos2 = diffView.ObjectInfo.PosBack.position;

                    bool isInBox = IsInBox( pos1, pos2, tpos1, tpos2 );
                    if ( isInBox ) {

                        var dis1 = Amazing.MathUtility.getDistance2D( pos, tpos1 );
                        var dis2 = Amazing.MathUtility.getDistance2D( pos, tpos2 );

                        // The same rule as SetCharaPosZ. Nearer the other object's front point
                        // with z at or beyond it sets a front limit; otherwise, with z at or
                        // before the back point's z, it sets a back limit.
                        if ( dis1 < dis2 ) {

                            if( pos.z >= tpos1.z ) {

                                firstView.SetLimitFrontPos( diffView.transform.position.z );
                            }
                        }
                        else {

                            if ( pos.z <= tpos2.z ) {

                                firstView.SetLimitBackPos( diffView.transform.position.z );
                            }
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// ボックスが重なるかどうか
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        private bool IsInBox( Vector2 p1, Vector2 p2, Vector2 t1, Vector2 t2 )
        {
            // Both boxes are normalised to min/max so corner order does not matter.
            float p1_min_x = Mathf.Min( p1.x, p2.x );
            float p1_max_x = Mathf.Max( p1.x, p2.x );
            float p1_max_y = Mathf.Max( p1.y, p2.y );
            float p1_min_y = Mathf.Min( p1.y, p2.y );

            float t1_min_x = Mathf.Min( t1.x, t2.x );
            float t1_max_x = Mathf.Max( t1.x, t2.x );
            float t1_max_y = Mathf.Max( t1.y, t2.y );
            float t1_min_y = Mathf.Min( t1.y, t2.y );

            bool ret = false;

            // The test is inclusive, so boxes whose edges only touch count as overlapping. For
            // example, x ranges 0–1 and 1–2 overlap.
            if ( p1_min_x <= t1_max_x && t1_min_x <= p1_max_x && p1_max_y >= t1_min_y && t1_max_y >= p1_min_y ) {

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// インストールボタンを押す際の調整画面での挙動
        /// </summary>
        public void OnCancelInstall()
        {
            // Does nothing without a selection.
            if (_selectIndex == -1)
            {
                return;
            }

            // A valid placement is committed like OnButtonInstall but leaves the install info
            // visible. An invalid one is reverted through OnButtonCancel.
            if (IsCanInstall)
            {
                _entryObjectInfoList[_selectIndex].Backup();

                StopArrangementCheck(false);
                _adjustmentView.OnButtonInstall();
                _isNewEntryObject = false;
            }
            else
            {
                OnButtonCancel();
            }
        }

        /// <summary>
        /// インストールボタンを押した際の編集画面での挙動
        /// </summary>
       public void OnButtonInstall()
        {
            // There is no -1 guard, so a selection must exist; CancelSelectObject checks for one
            // before calling this. Backup stores the current state as the point that Revert
            // returns to.
            _entryObjectInfoList[_selectIndex].Backup();

            StopArrangementCheck();
            _adjustmentView.OnButtonInstall();
            _isNewEntryObject = false;
        }

        /// <summary>
        /// インストールボタンを押してドロワーに戻す際の編集画面での挙動
        /// </summary>
        public void OnButtonInstallAndItem()
        {
            // Same as OnButtonInstall, except the adjustment view takes its install-and-item path.
            _entryObjectInfoList[_selectIndex].Backup();

            StopArrangementCheck();
            _adjustmentView.OnButtonInstallAndItem();
            _isNewEntryObject = false;
        }

        /// <summary>
        /// アップエリア追加のインストールボタンを押した際の編集画面での挙動
        /// </summary>
        public void OnButtonUpAreaInstall()
        {
            if (_selectIndex == -1)
            {
                return;
            }

            // The selected object is committed first, then becomes the up-area parent.
            _entryObjectInfoList[_selectIndex].Backup();

            StopArrangementCheck(false);
            _adjustmentView.Hide();
            _installInfo.Hide();
            _isNewEntryObject = false;

            _upAreaParentIndex = _selectIndex;
            // Clearing the selection before SetObjectModeNormal means its SelectCancel does
            // nothing more.
            _selectIndex = -1;

            SetObjectModeNormal();

            // Set after SetObjectModeNormal, which puts every view in normal mode, so the parent
            // keeps its own mode.
            _entryObjectInfoList[_upAreaParentIndex].view.SetObjectModeUpAreaParent();
        }

        /// <summary>
        /// アップエリア追加の編集終了を押した際の編集画面での挙動
        /// </summary>
        public void OnButtonEndUpAreaEdit()
        {
            // Needs a valid selection, because it indexes the list directly.
            _entryObjectInfoList[_selectIndex].Backup();

            StopArrangementCheck(false);
            _adjustmentView.Hide();
            _installInfo.Hide();
            _isNewEntryObject = false;

            _selectIndex = -1;
            // Both indices are cleared, so AnimationLateUpdate goes back to the normal check.
            // SetObjectModeEdit restarts the hit-area display.
            _upAreaParentIndex = -1;

            SetObjectModeEdit();
        }

        /// <summary>
        /// キャンセルボタンを押した際の編集画面での挙動
        /// </summary>
        public void OnButtonCancel()
        {
            // If the adjustment view is not showing, the object is put back into edit mode before
            // it is reverted.
            if (!_adjustmentView.IsDisplay)
            {
                _entryObjectInfoList[_selectIndex].view.SetObjectModeEdit();
            }

            // Revert returns the entry to its last Backup, which the install handlers refresh.
            _entryObjectInfoList[_selectIndex].Revert();

            StopArrangementCheck();
            _adjustmentView.OnButtonCancel();
            _isNewEntryObject = false;
        }

        /// <summary>
        /// 削除ボタンを押した際の編集画面での挙動
        /// </summary>
       public void OnButtonDelete()
        {
            // The check is stopped before the delete, so no further check runs against a view that
            // is being removed.
            StopArrangementCheck();
            _adjustmentView.OnButtonDelete();
            DeleteSelectObject();
            _isNewEntryObject = false;
        }

        /// <summary>
        /// 保存状態に戻す場合のインテリアの情報を戻す
        /// </summary>
        public void RevertInterior()
        {
            bool isFloor = false;
            bool isWall = false;
            bool isWindow = false;
            bool isBg = false;

            // The differences are worked out before Revert() so that only the changed parts are
            // reloaded. If only the background differs, LoadInteriorItem runs with all three flags
            // false and loads nothing.
            if (_interiorInfo.FloorRoomItemId != _interiorInfo.BaseFloorRoomItemId)
            {
                isFloor = true;
            }

            if (_interiorInfo.WallRoomItemId != _interiorInfo.BaseWallRoomItemId)
            {
                isWall = true;
            }

            if (_interiorInfo.WindowRoomItemId != _interiorInfo.BaseWindowRoomItemId)
            {
                isWindow = true;
            }

            if (_interiorInfo.BgId != _interiorInfo.BaseBgId)
            {
                isBg = true;
            }

            _interiorInfo.Revert();

            if (isFloor || isWall || isWindow || isBg)
            {
                // Started as a separate coroutine, so the sprites are replaced after this method
                // returns.
                StartCoroutine(LoadInteriorItem(isFloor, isWall, isWindow));
            }
        }

        /// <summary>
        /// 保存していない配置オブジェクトを破棄し、保存状態の配置オブジェクトは少し移動させた座標に戻す
        /// </summary>
        public void DiscardObjectsNotSaved( Action<int> deleteCallback )
        {
            var max = _entryObjectInfoList.Count;

            for ( var i = 0; i < max; i++ ) {

                // The callback is called without a null check, so it must be supplied. It gets the
                // item id of each unsaved entry before that entry is destroyed.
                if ( !_entryObjectInfoList[ i ].isSave ) {

                    deleteCallback( _entryObjectInfoList[ i ].view.ObjectInfo.ItemId );

                    Destroy( _entryObjectInfoList[ i ].view.gameObject );

                    // After RemoveAt the next entry moves down into slot i, so i and max are both
                    // decremented. With [A saved, B unsaved, C], B is removed at i = 1 and C is
                    // then checked at i = 1.
                    _entryObjectInfoList.RemoveAt( i );
                    i--;
                    max--;
                }
                else {

                    // Saved entries stay in the list and are returned to their stored origin by
                    // RevertOrigin().
                    _entryObjectInfoList[ i ].RevertOrigin();
                }
            }
        }

        /// <summary>
        /// 保存しているのに削除予定にしていた配置オブジェクトを復元する
        /// </summary>
        public void RestorationDeleteObjectsSaved( Action<int> restorationCallback ) {

            var max = _deleteBuckupObjectInfoList.Count;

            for ( var i = 0; i < max; i++ ) {

                // The callback must be non-null. It gets each restored item id.
                restorationCallback( _deleteBuckupObjectInfoList[ i ].view.ObjectInfo.ItemId );

                _deleteBuckupObjectInfoList[ i ].Restoratio();
                // Restored entries are appended to the end of the list, so the list order changes,
                // and the capacity limit is not checked.
                _entryObjectInfoList.Add( _deleteBuckupObjectInfoList[ i ] );
            }

            _deleteBuckupObjectInfoList.Clear();

            _adjustmentView.SetInstallObjectNum( _entryObjectInfoList.Count );
        }

        /// <summary>
        /// インテリアと配置オブジェクトの保存
        /// </summary>
        public void SaveObjects()
        {
            int userId = GlobalData.Instance.User.UserId;
            // Only the room's own user saves. For anyone else the method returns before any
            // request is built, and the backup list is left as it is.
            if (userId != _selectRoomLoadData.UserId)
            {
                return;
            }

            int roomId = _selectRoomLoadData.RoomId;
            int charaId = _selectRoomLoadData.CharaId;

            RoomUpdateAPIRequest request = new RoomUpdateAPIRequest();

            request.room = new RoomRequest();
            request.room.userId = userId;
            request.room.roomId = roomId;
            request.room.charaId = charaId;
            request.room.roomName = _selectRoomLoadData.RoomName;
            request.room.floorRoomItemId = _interiorInfo.FloorRoomItemId;
            request.room.wallRoomItemId = _interiorInfo.WallRoomItemId;
            request.room.windowRoomItemId = _interiorInfo.WindowRoomItemId;
            request.room.bgId = _interiorInfo.BgId;

            int placeNum = _entryObjectInfoList.Count;
            request.roomPlaces = new RoomPlaceRequest[placeNum];
            for (int i = 0; i < placeNum; i++)
            {
                RoomPlaceRequest place = new RoomPlaceRequest();
                EntryObjectInfo info = _entryObjectInfoList[i];

                place.userId = userId;
                place.roomId = roomId;
                // Serial ids are renumbered from list position, 1 to n, no matter what SerialId
                // each view holds.
                place.serialId = i + 1;
                place.surfaceType = info.view.ObjectInfo.SurfaceType;
                // The inverse of the scale in CreateObject: 1.2345 world units is sent as 12345.
                place.x = info.view.Position.x * 10000;
                place.y = info.view.Position.y * 10000;
                place.dir = info.view.IsReverse ? (int)RoomObjectView.ReverseMode.Reverse : (int)RoomObjectView.ReverseMode.Normal;
                place.roomItemId = info.view.ObjectInfo.ItemId;
                place.parentSerialId = info.view.ObjectInfo.ParentSerialId;
                // A non-zero parent serial is replaced by the list position + 1 of the entry whose
                // current SerialId matches it. A parent at index 4 with serial 9 is sent as 5. If
                // nothing matches, the stored value is sent unchanged.
                for (int p = 0; p < placeNum; p++)
                {
                    if (place.parentSerialId != 0 && _entryObjectInfoList[p].view.ObjectInfo.SerialId == info.view.ObjectInfo.ParentSerialId)
                    {
                        place.parentSerialId = p + 1;
                        break;
                    }
                }

                request.roomPlaces[i] = place;
            }

            RoomUpdateAPI api = new RoomUpdateAPI();
            // Entries and the interior are marked as saved only in the response callback, and the
            // scene then receives the response.
            api.Request(request, (response) => {

                int max = _entryObjectInfoList.Count;
                for (var i = 0; i < max; i++)
                {
                    _entryObjectInfoList[i].Save();
                }

                // インテリアの保存
                _interiorInfo.Save();

                _scene.UpdateRoomLoad(response);
            });

            // アイテムを初期化
            int deleteMax = _deleteBuckupObjectInfoList.Count;
            for (int i = 0; i < deleteMax; i++)
            {
                Destroy(_deleteBuckupObjectInfoList[i].view.gameObject);
            }
            _deleteBuckupObjectInfoList.Clear();
        }
    }
}
