/*
 * Runs the room screen. Start shows the loading overlay, builds the global menu and waits for
 * shared boot initialization. It then starts the room-load API call, BGM load and SD asset bundle
 * load together and keeps the overlay up until all of them report finished. Only then are the
 * view, character selection and TouchManager wired up, and LateUpdate routes touches by RoomView
 * mode into tap, edit, item, inertial scroll and pinch-zoom handlers that move or resize the main
 * orthographic camera. Public methods bring SD characters in, replace room data, zoom in and play
 * sound effects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Amazing.Unity;
using Amazing.Audio;
using Allavo.Core;
using Allavo.Domain.Room;
using Allavo.View.Room;
using Allavo.View.Common;
using Allavo.Infrastructure.WebAPI.Room;
using Allavo.View.SdCharaRoom;
using Allavo.Domain.Core;
using AssetBundles;

namespace Allavo.Scene
{
    public class RoomScene : SceneBase
    {
        #region 定数

        /// <summary>SDキャラアセットバンドル接頭字</summary>
        const string SD_CHARA_ASSETBUNDLE_NAME = "00001";

        /// <summary>荷物とコミュニティに設定できる最大のSD数</summary>
        const int SD_MAX_DISPLAY_NUM = 2;

        #endregion

        #region フィールド
        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private Camera _uiCamera;
        [SerializeField]
        private Transform _globalMenuButtonParent;
        [SerializeField]
        private Transform _globalMenuParent;
        [SerializeField]
        private UserCPView _userCPView;
        [SerializeField]
        private UserSStarView _userSStarView;
        [SerializeField]
        private FooterInfoBar _footerInfoBar;
        [SerializeField]
        private Image _bgImage;
        [SerializeField]
        private RoomView _view;
        [SerializeField]
        private SdCharaView _ownerSdCharaView;
        [SerializeField]
        private SdCharaView _customerSdCharaView;
        [SerializeField]
        private RoomCharaSelectController _charaSelectController;
        [SerializeField]
        private SdCharaSerifView _sdCharaSerifView;

        /// <summary>
        /// Created from a Resources prefab in Start; the null check there means an existing
        /// instance is reused instead of instantiating another.
        /// </summary>
        private GlobalMenuView _globalMenuView;
        private TouchManager _touchManager;
        private Vector2 _touchPos = Vector2.zero;     // タッチ処理で使うWorld座標
        private Vector2 _touchScrollPos = Vector2.zero;     // タッチスクロール処理に使う座標
        private Vector2 _touchUiPos = Vector2.zero;       // タッチ処理で使うWorld座標
        /// <summary>
        /// Stays null until the SD animation bundle loads; Update and LateUpdate skip their work
        /// while it is null.
        /// </summary>
        private SdCharaController _controller;
        /// <summary>
        /// True while a pinch is active or its post-release decay is still being applied.
        /// </summary>
        private bool _isMultiTouchPinch = false;
        private int _loadCharaTextureCnt;
        /// <summary>
        /// Set by LoadAssetBundleScene and the first condition WaitAllDataLoadEnd waits on.
        /// </summary>
        private bool _isAssetBundleLoadEnd;
        /// <summary>
        /// Marks that the current touch began while scrolling was allowed; Moved events without it
        /// are ignored, and any rejected frame clears it.
        /// </summary>
        private bool _isTouchScrollBegen = false;     // タッチスクロールが始まった
        private bool _isTouchScrollDrag = false;      // タッチスクロールが始まった
        /// <summary>
        /// Overwritten with the scene camera's size in Start; drag speed is scaled by current size
        /// over this value so the scroll step grows when zoomed out and shrinks when zoomed in.
        /// </summary>
        private float _baseCameraSize = 5f;             // タッチスクロールでカメラ移動した場合のCamera.orthgraphicSizeのベース値
        private float _pinchSpeed = 0f;               // ピンチ移動量
        private bool _isScrollInertia = false;          // スクロール慣性が動作しているか
        /// <summary>
        /// Last drag step in world units; after release it is multiplied by 0.68 per frame and
        /// subtracted from the camera position.
        /// </summary>
        private Vector2 _scrollInertiaVec = Vector2.zero;         // スクロール慣性ベクトル
        private RoomLoad _roomLoad;
        /// <summary>
        /// Set by PlaySe and cleared in the next Update, so at most one SE starts between
        /// consecutive Update calls.
        /// </summary>
        private bool _isPlaySe;
        /// <summary>
        /// Template taken from the shared SD animation prefab; every character entry is built from
        /// it plus a per-character texture.
        /// </summary>
        private Script_SpriteStudio_Root _baseSpriteStudioRoot;
        #endregion

        #region プロパティ
        /// <summary>
        /// ルームデータ
        /// </summary>
        public RoomLoad GetRoomLoad
        {
            get { return _roomLoad; }
        }
        #endregion

        #region 初期化処理
        /// <summary>
        /// 破棄時に呼ばれます
        /// </summary>
        private void OnDestroy()
        {
            // The TouchManager is only created at the end of WaitAllDataLoadEnd, so it is null if
            // the scene is destroyed earlier; otherwise the layer mask disabled during loading is
            // restored here.
            if (_touchManager != null)
            {
                _touchManager.EnableLayerMask();
            }
        }

        /// <summary>
        /// シーン遷移したら呼ばれます
        /// </summary>
        IEnumerator Start()
        {
            // カメラの初期値を保持しておく
            // ※カメラサイズ変更時にスクロールスピードを微調整するため
            _baseCameraSize = _mainCamera.orthographicSize;

            // ローディング開始の表示
            SingletonMonoBehaviour<Loading>.Instance.Show(0f);

            // The menu button is reparented to _globalMenuButtonParent, separating it from the
            // menu instantiated under _globalMenuParent, which is what SetActiveGlobalMenu
            // toggles.
            if (_globalMenuView == null)
            {
                // グローバルメニューを生成
                var prefabRes = Resources.Load<GameObject>("Prefabs/Common/GlobalMenu");
                _globalMenuView = UIUtil.Instantiate<GlobalMenuView>(prefabRes, _globalMenuParent, false);
                _globalMenuView.Initialize();
                _globalMenuView.MenuButton.transform.SetParent(_globalMenuButtonParent);
            }

            // 共通処理の初期化を待つ
            yield return Initialize();

            // viewの初期化
            _view.LoadData();

            // ルームBGM再生
            var criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
            // Started without waiting; WaitAllDataLoadEnd later polls
            // CriAudioAssetManager.IsLoaded before hiding the loading overlay.
            StartCoroutine(criAssetManager.LoadBGM(2, true, null));

            //ルームユーザーデータ通信枠
            RequestRoomLoadAPI();

            // キャラクター用アセットの読み込み
            StartCoroutine(LoadAssetBundleScene());

            // すべてのデータのロード終了を待つ
            yield return WaitAllDataLoadEnd();
        }

        #region イベントハンドラ
        /// <summary>
        /// ルームデータロードAPI呼出し
        /// </summary>
        public void RequestRoomLoadAPI()
        {
            var request = new RoomLoadAPIRequest();

            // The response callback creates _roomLoad, and WaitAllDataLoadEnd treats a non-null
            // _roomLoad as the signal that room data has arrived.
            new RoomLoadAPI().Request(request, (response) =>
            {
                _roomLoad = (new RoomLoad(response));
                // ユーザールームアイテムリストを更新
                GlobalData.Instance.UpdateRoomItemList(response.roomItems);
                _roomLoad.ShowDebugData();
            });
        }

        #endregion

        /// <summary>
        /// シーンで使われてるのデータのロードをアセットバンドルで行う
        /// </summary>
        private IEnumerator LoadAssetBundleScene()
        {
            // The SD animation prefab must come first, because both the SdCharaController and the
            // SpriteStudio root template are made from it; if it is missing the method stops here.
            GameObject sdAsset = null;
            string sdGrp = "sd-animation-00001.unity3d";
            // Yielding on the loader waits for the load to finish, including any error dialog it
            // shows.
            yield return LoadSdAssetAsync<GameObject, string>(sdGrp, SD_CHARA_ASSETBUNDLE_NAME, sdGrp,
                (asset, path) =>
                {
                    sdAsset = asset;
                });

            // SDプレハブ
            if (sdAsset != null)
            {
                // SDキャラのコントローラ
                _controller = new SdCharaController(_view.ObjectManager, _sdCharaSerifView, SD_MAX_DISPLAY_NUM);
                _baseSpriteStudioRoot = sdAsset.GetComponent<Script_SpriteStudio_Root>();
            }
            else
            {
                yield break;
            }

            // 背景の読み込み
            int roomBgId = SingletonMonoBehaviour<BgAssetManager>.Instance.GetBgId(BgBaseId.AllavoMap, BgTimeZoneId.Noon);
            // The background is requested but not awaited; its sprite is assigned whenever that
            // load completes, which can be after loading is reported done.
            StartCoroutine(SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(roomBgId,
                sprite =>
                {
                    _bgImage.sprite = sprite;
                }));

            yield return null;

            // Marks bundle loading complete one frame after the background request starts.
            _isAssetBundleLoadEnd = true;
        }


        /// <summary>
        /// View初期化処理の終了待ち
        /// </summary>
        private IEnumerator WaitAllDataLoadEnd()
        {
            // Four conditions are polled one frame at a time, in order: SD bundle, view data, room
            // API response, audio. The setup below relies on all of them, e.g. _view.Init needs
            // _controller and LoadCharaSelectData needs _roomLoad.
            while (_isAssetBundleLoadEnd == false)
            {
                yield return null;// シーンで使われてるのデータのロード終了を待つ
            }

            while (_view.IsLoadEnd == false)
            {
                yield return null;// viewの初期化終了を待つ
            }

            while (_roomLoad == null)
            {
                yield return null;// ルームデータのロードを待つ
            }

            //Audioのロードを待つ
            var criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;
            while (criAssetManager.IsLoaded() == false)
            {
                yield return null;
            }

            // フッターの初期化
            _footerInfoBar.Initialize(SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName());

            // ユーザー初期化
            _userCPView.Refresh();              //UserCP
            _userSStarView.Refresh();           //UserSStar

            //CP回復WindowをCPボタンの隣にセット
            _userCPView.SetCPRecoveryPopUpWindowView(_globalMenuParent.parent);

            //viewの内容を最新の情報に更新
            _view.Init(_controller);
            _charaSelectController.LoadCharaSelectData(_roomLoad);

            // タッチ管理クラス
            _touchManager = SingletonMonoBehaviour<TouchManager>.CreateInstance();
            // Creating the TouchManager last means LateUpdate ignores input until setup has
            // finished.
            _touchManager.DisbleLayerMask();

            // マルチタッチを有効に
            Input.multiTouchEnabled = true;

            // ローディングの非表示
            SingletonMonoBehaviour<Loading>.Instance.Hide(0.5f);
        }
        #endregion

        #region Update処理
        /// <summary>
        /// 毎フレームコールされます
        /// </summary>
        private void Update()
        {
            // SDアクション最新情報を取得
            if (_controller != null)
            {
                // Skipped until the SD bundle has created the controller.
                _controller.ActionUpdate();
            }

            // Clearing the flag each frame lets PlaySe play again next frame, limiting SEs to one
            // per frame.
            if(_isPlaySe)
            {
                _isPlaySe = false;
            }
        }

        /// <summary>
        /// LateUpdate用の処理
        /// </summary>
        private void LateUpdate()
        {
            // Nothing runs before the controller exists, which covers the loading phase before
            // LoadAssetBundleScene finishes.
            if (_controller == null)
            {
                return;
            }

            // SD and room-object animation late updates are skipped in View mode.
            if (_view.Mode != RoomView.RoomMode.View)
            {
                // SDアニメーションLateUpdate
                _controller.AnimationLateUpdate();
                _view.ObjectManager.AnimationLateUpdate();
            }

            // ルームのTouch操作を受け付けない状態なら処理しない
            if (_view.IsDisbleTouch == true)
                return;

            if (_touchManager != null)
            {
                // Both touch states are read once per frame and shared by the mode handler and the
                // scroll and pinch handlers below.
                TouchInfo touchInfo = _touchManager.GetTouchInfo();
                MultiTouchInfo multiTouchInfo = _touchManager.GetMultiTouchInfo();

                switch (_view.Mode)
                {
                    //通常表示中
                    case RoomView.RoomMode.Normal:
                        // Normal mode also receives the multi-touch state so that a pinch can
                        // cancel a pending tap.
                        LateUpdateNormalMode(touchInfo, multiTouchInfo);
                        break;

                    //編集中
                    case RoomView.RoomMode.Edit:
                    case RoomView.RoomMode.Install:
                        LateUpdateEditMode(touchInfo);
                        break;

                    //アイテム表示中
                    case RoomView.RoomMode.Item:
                    case RoomView.RoomMode.UpAreaItem:
                        LateUpdateItemMode(touchInfo);
                        break;

                    //アップエリア編集中
                    case RoomView.RoomMode.UpAreaEdit:
                    case RoomView.RoomMode.UpAreaInstall:
                        // Up-area edit and install modes get no single-touch handling here; only
                        // the scroll and pinch rules below apply to them.
                        break;
                }

                // エリアアイテム表示中および通常表示中以外はスクロール・ピンチ処理を行う
                if (_view.Mode != RoomView.RoomMode.Areat &&
                    _view.Mode != RoomView.RoomMode.Cg &&
                    _view.Mode != RoomView.RoomMode.View &&
                    _view.Mode != RoomView.RoomMode.Interior)
                {
                    // アップエリア編集中はピンチ操作を受け付けない
                    if (_view.Mode != RoomView.RoomMode.UpAreaEdit)
                        LateUpdateMultiTouch(multiTouchInfo);

                    // Runs after the pinch step; a pinch in progress makes the scroll handler
                    // reject the frame.
                    LateUpdateCameraScroll(touchInfo, multiTouchInfo);
                }
            }
        }

        /// <summary>
        /// 通常モード時の更新処理
        /// </summary>
        private void LateUpdateNormalMode(TouchInfo touchInfo, MultiTouchInfo multiTouchInfo)
        {
            // マルチタッチ中の処理
            if (multiTouchInfo != MultiTouchInfo.None)
            {
                // Any multi-touch cancels the pending tap, so a pinch never ends as a tap.
                _view.NormalModeTouchCancel();
                return;
            }

            if (touchInfo == TouchInfo.Began)
            {// タッチ開始時
                _view.NormalModeTouchBegan();
                return;
            }
            else if (touchInfo == TouchInfo.Stationary)
            {// 静止時

            }
            else if (touchInfo == TouchInfo.Moved)
            {// スクロール中
                // Movement cancels the pending tap, so dragging to scroll does not count as a tap
                // on release.
                _view.NormalModeTouchCancel();
            }
            else if (touchInfo == TouchInfo.Ended)
            {// タッチ終了時
             // タッチ座標のワールド座標変換
                var touchPosition = _touchManager.GetTouchPosition();
                // The same screen point is converted with both the main and UI cameras, and the
                // view receives both results.
                _touchPos = _mainCamera.ScreenToWorldPoint(touchPosition);
                _touchUiPos = _uiCamera.ScreenToWorldPoint(touchPosition);

                // 通常モード時のタッチ終了処理
                var isOK = _view.NormalModeTouchEnded(_touchPos, _touchUiPos);
                if (isOK == true)
                {
                    // -1 means no SD character was under the touch; the hit test runs only when
                    // the view accepted the tap.
                    int charaId = _controller.SearchTouchSdChara(_touchPos, false);
                    if (charaId != -1)
                    {
                        //セリフ
                        var charaView = _controller.GetCharaView(charaId);
                        var serif = _controller.GetRandomSerif(charaId);
                        // An empty line hides any current bubble instead of showing an empty one.
                        if (serif != string.Empty)
                        {
                            _sdCharaSerifView.Display(serif, charaView.transform);
                        }
                        else
                        {
                            _sdCharaSerifView.Hide();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 編集モード時の更新処理
        /// </summary>
        private void LateUpdateEditMode(TouchInfo touchInfo)
        {
            // Touch座標
            if (touchInfo != TouchInfo.None)
            {
                // Coordinates are refreshed for every touch phase, so each edit call below gets
                // the current position.
                var touchPosition = _touchManager.GetTouchPosition();
                _touchPos = _mainCamera.ScreenToWorldPoint(touchPosition);
                _touchUiPos = _uiCamera.ScreenToWorldPoint(touchPosition);
            }

            if (touchInfo == TouchInfo.Began)
            {// タッチ開始時
                _view.EditModeTouchBegan(_touchPos, _touchUiPos);
            }
            else if (touchInfo == TouchInfo.Stationary)
            {// 静止時
                _view.EditModeTouchStationary(_touchPos);
            }
            else if (touchInfo == TouchInfo.Moved)
            {
                _view.EditModeTouchMoved(_touchPos);
            }
            else if (touchInfo == TouchInfo.Ended)
            {// タッチ終了時
                _view.EditModeTouchEnded(_touchPos);
            }
        }

        /// <summary>
        /// アイテム表示時の更新処理
        /// </summary>
        private void LateUpdateItemMode(TouchInfo touchInfo)
        {
            // Touches are ignored unless item selection is active.
            if (_view.IsItemSelectMode == true)
            {
                if (touchInfo == TouchInfo.Began)
                {
                    // ドラッグ開始
                }
                else if (touchInfo == TouchInfo.Stationary)
                {// 静止時
                    _touchPos = _touchManager.GetTouchPosition();
                    // Only the UI camera is used for this conversion, unlike the other modes.
                    _touchPos = _uiCamera.ScreenToWorldPoint(_touchPos);
                    _view.CheckItemSelect(_touchPos);
                }
                else if (touchInfo == TouchInfo.Moved)
                {
                    _view.MoveCancelItemSelect();
                }
                else if (touchInfo == TouchInfo.Ended)
                {
                    _view.HandOverItem();
                }
            }
        }

        /// <summary>
        /// カメラスクロールの更新処理
        /// </summary>
        private void LateUpdateCameraScroll(TouchInfo touchInfo, MultiTouchInfo multiTouchInfo)
        {
            // Inertia is applied first and on every frame it is active, even when scrolling is
            // rejected below.
            var cameraPos = _mainCamera.transform.localPosition;

            #region スクロール慣性

            if (_isScrollInertia == true)
            {
                // 慣性ベクトルから次の座標を求める
                _scrollInertiaVec *= 0.68f;
                // Decay example: a 0.5-unit step becomes 0.34, then about 0.231 and 0.157, so the
                // glide shortens geometrically until both components are approximately zero.
                if (Mathf.Approximately(_scrollInertiaVec.x, 0f) && Mathf.Approximately(_scrollInertiaVec.y, 0f))
                {
                    _isScrollInertia = false;
                }
                cameraPos -= (Vector3)_scrollInertiaVec;

                // The camera stays within x −8.5 to 8.5 and y −4.5 to 4.5; CameraScrollDrag uses
                // the same bounds.
                cameraPos.x = Mathf.Clamp(cameraPos.x, -8.5f, 8.5f);
                cameraPos.y = Mathf.Clamp(cameraPos.y, -4.5f, 4.5f);
                _mainCamera.transform.localPosition = cameraPos;
            }
            #endregion

            // スクロール操作を受け付けない状態
            bool isRejecterSceroll = false;

            {
                // 荷物・コミュニティアイテム情報表示 ⇒ AreaItem
                if (_view.Mode == RoomView.RoomMode.Item || _view.Mode == RoomView.RoomMode.UpAreaItem)
                    isRejecterSceroll = true;
                // Mode...Normal以外で、TouchObjectならスクロール入力を受け付けない
                if (_view.Mode != RoomView.RoomMode.Normal && _view.IsTouchObject == true)
                    isRejecterSceroll = true;
                // マルチタッチ処理中
                if (_touchManager.GetTouchCount() > 1)
                    isRejecterSceroll = true;
                // ピンチ中
                if (multiTouchInfo != MultiTouchInfo.None)
                    isRejecterSceroll = true;
            }

            // スクロール操作を受け付けない場合は取り消し
            if (isRejecterSceroll == true)
            {
                // Clearing the began flag makes later Moved events of this touch ignored, so a
                // touch rejected at any point cannot start scrolling mid-gesture.
                _isTouchScrollBegen = false;
                return;
            }

            if (touchInfo == TouchInfo.Began)
            {// タッチ開始時
             // タッチ座標格納
                _touchScrollPos = _touchManager.GetTouchPosition();
                // A new touch stops any glide and resets the drag flag.
                _isTouchScrollBegen = true;
                _isTouchScrollDrag = false;

                // スクロール移動量を取得する
                _isScrollInertia = false;
                _scrollInertiaVec *= 0f;
            }
            else if (touchInfo == TouchInfo.Stationary)
            {// 静止時
                // A stationary finger keeps scrolling only after the touch has already moved.
                if (_isTouchScrollDrag == true)
                {
                    CameraScrollDrag(cameraPos);
                }
            }
            else if (touchInfo == TouchInfo.Moved)
            {// スクロール中
                if (_isTouchScrollBegen == false)
                    return;

                CameraScrollDrag(cameraPos);

                // 1回でもドラッグされていたら有効とする
                _isTouchScrollDrag = true;
            }
            else if (touchInfo == TouchInfo.Ended)
            {// タッチ終了時
                if (_isTouchScrollDrag == true)
                {
                    // Inertia starts only after a real drag; a plain tap leaves the camera still.
                    _isScrollInertia = true;
                }
                _isTouchScrollBegen = false;
                _isTouchScrollDrag = false;
            }
        }

        /// <summary>
        /// カメラスクロール移動処理
        /// </summary>
        /// <param name="cameraPos">カメラの座標</param>
        private void CameraScrollDrag(Vector3 cameraPos)
        {
            // ドラッグ処理 [タッチ開始位置からタッチ終了位置の差分を移動量とする]
            var touchPosition = _touchManager.GetTouchPosition();
            // Example: a 100-pixel drag at the base zoom moves 1.9 units; at orthographic size 2.5
            // with a base of 5 the same drag moves 0.95.
            Vector2 speed = (touchPosition - _touchScrollPos) * 0.019f;
            //カメラの移動スピードをカメラサイズに影響されないようにする。
            speed *= _mainCamera.orthographicSize / _baseCameraSize;
            // Subtracting moves the camera opposite to the finger, so the room appears to follow
            // the drag.
            cameraPos -= (Vector3)speed;

            cameraPos.x = Mathf.Clamp(cameraPos.x, -8.5f, 8.5f);
            cameraPos.y = Mathf.Clamp(cameraPos.y, -4.5f, 4.5f);
            _mainCamera.transform.localPosition = cameraPos;

            // Storing the new position makes the next step measure only the movement since this
            // frame.
            _touchScrollPos = touchPosition;

            // 慣性に使用する移動ベクトルを記憶する
            _scrollInertiaVec = speed;
        }

        /// <summary>
        /// マルチタッチ(ピンチイン・ピンチアウト)処理
        /// </summary>
        private void LateUpdateMultiTouch(MultiTouchInfo multiTouchInfo)
        {
            if (multiTouchInfo == MultiTouchInfo.PinchIn ||
                multiTouchInfo == MultiTouchInfo.PinchOut)
            {// ピンチイン or ピンチアウト
                // Example: a reported speed of 200 lowers the size by 1.0 this frame; the result
                // is kept within 2 to 8.
                _pinchSpeed = _touchManager.GetMultiTouchSpeed();

                var pinchSize = _mainCamera.orthographicSize;
                pinchSize -= (_pinchSpeed * 0.005f);
                pinchSize = Mathf.Clamp(pinchSize, 2f, 8f);
                _mainCamera.orthographicSize = pinchSize;

                _isMultiTouchPinch = true;
            }
            else if (_isMultiTouchPinch == true)
            {// ピンチ処理終了時

                // After the fingers stop, the last speed is cut to 5% each frame and applied to
                // the size until it is approximately zero, then the pinch state resets.
                _pinchSpeed *= 0.05f;

                // ピンチの指の動きを止めたら停止する
                if (Mathf.Approximately(_pinchSpeed, 0f))
                {
                    _pinchSpeed = 0f;
                    _isMultiTouchPinch = false;
                }
                else
                {
                    var pinchSize = _mainCamera.orthographicSize;
                    pinchSize += (_pinchSpeed * 0.005f);
                    pinchSize = Mathf.Clamp(pinchSize, 2f, 8f);
                    _mainCamera.orthographicSize = pinchSize;
                }
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// オーナーSDキャラの入室
        /// </summary>
        /// <param name="charaId">キャラID</param>
        /// <param name="callback">コールバック</param>
        public void EntryOwnerSdChara(int charaId, System.Action callback)
        {
            // オーナーは変えられないのですでに設定されていたら変更しない
            if (_ownerSdCharaView.CharaId == charaId)
            {
                // キャラ再入室(キャラ情報を最新の状態にする)
                _ownerSdCharaView.ChangeMemberReEntry(charaId, null);
                // Same owner: the character is refreshed in place and completion is reported at
                // once, with no texture load.
                callback();
            }
            else
            {
                // すでにキャラが存在するなら削除する
                if (_ownerSdCharaView.CharaId != 0)
                {
                    // CharaId 0 means the slot is empty; an existing owner is removed before the
                    // new texture load starts, and the callback runs only after that load.
                    _controller.ChangeMemberDelete(_ownerSdCharaView);
                }
                StartCoroutine(LoadSdCharaTxtureAssetAsync(_ownerSdCharaView, charaId, callback));
            }

            // The customer is removed on every owner entry, whether or not the owner changed.
            if (_customerSdCharaView.CharaId != 0)
            {
                _controller.ChangeMemberDelete(_customerSdCharaView);
            }
        }

        /// <summary>
        /// カスタマーSDキャラの入室
        /// </summary>
        /// <param name="charaId">キャラID</param>
        public void EntryCustomerSdChara(int charaId, System.Action callback)
        {
            // カスタマーSDキャラは1体だけ(再入室処理はしない)
            if (_customerSdCharaView.CharaId == 0)
            {
                // Only an empty customer slot accepts an entry; otherwise nothing loads and the
                // callback is not invoked.
                StartCoroutine(LoadSdCharaTxtureAssetAsync(_customerSdCharaView, charaId, callback));
            }
        }

        /// <summary>
        /// ルームロードを更新する
        /// </summary>
        /// <param name="response"></param>
        public void UpdateRoomLoad(RoomUpdateAPIResponse response)
        {
            // Requires _roomLoad to exist, meaning the room-load API response has already arrived.
            _roomLoad.UpdateData(response);
        }

        /// <summary>
        /// SDアセットを読み込む
        /// </summary>
        /// <param name="assetBundleName">アセットバンドル名</param>
        /// <param name="assetName">アセット名</param>
        /// <param name="path">Pathなどに使いたいパス名</param>
        /// <param name="callback">コールバック</param>
        private IEnumerator LoadSdAssetAsync<T1, T2>(string assetBundleName, string assetName, string path, System.Action<T1, T2> callback)
            where T1 : UnityEngine.Object
        {
            // A null request shows an error alert whose retry coroutine reruns this loader with
            // the same arguments.
            SdAssetBundleLoadAssetOperation request = SdAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T1));
            if (request == null)
            {
                var retryCallBack = LoadSdAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                yield return StartCoroutine(ErrorAlertViewController.ShowCoroutine(retryCallBack, 10000020, null));
                yield break;
            }

            yield return request;
            if (request.IsError())
            {
                var retryCallBack = LoadSdAssetAsync<T1, T2>(assetBundleName, assetName, path, callback);
                // On a load error the request shows its own alert with the same retry coroutine,
                // and the callback is not called from this run.
                yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
            }
            else
            {
                // The path is cast through object, so T2 must be a type a string can be cast to,
                // such as string; otherwise the cast throws InvalidCastException.
                callback(request.GetAsset<T1>(), (T2)((object)path));
            }
        }

        /// <summary>
        /// SDキャラのテクスチャアセットを読み込む
        /// </summary>
        /// <param name="sdCharaView">入室させるSDキャラビュー</param>
        /// <param name="charaId">キャラID</param>
        private IEnumerator LoadSdCharaTxtureAssetAsync(SdCharaView sdCharaView, int charaId, System.Action callback)
        {
            // SDアセットを読み込む
            string fileName = StringUtility.fillZero(charaId, 5); //キャラIDを５桁の文字列にする
            // The id string from fillZero serves both as the asset name and as the middle of the
            // bundle name "sd-<id>.unity3d".
            string sdTexture = "sd-" + fileName + ".unity3d";
            yield return LoadSdAssetAsync<UnityEngine.Texture2D, string>(sdTexture, fileName, "", (asset, assetPath) =>
            {
                // Entry uses _controller and _baseSpriteStudioRoot from LoadAssetBundleScene, so
                // characters can enter only after the SD animation bundle has loaded; the callback
                // runs after Entry.
                UnityEngine.Texture2D texture = asset;

                // SDキャラのリソースをロード
                _controller.Entry(sdCharaView, _baseSpriteStudioRoot, texture, _view.transform, charaId, this);
                callback();
            });
        }

        /// <summary>
        /// カメラズームインを開始する
        /// </summary>
        public void StartZoomIn()
        {
            StartCoroutine(CameraZoomIn());
        }

        /// <summary>
        /// カメラズームインCoroutine
        /// </summary>
        private IEnumerator CameraZoomIn()
        {
            // Sizes by frame: 9, then 7.2, 5.868 and about 4.882, as the step shrinks by 0.74 each
            // time (1.8, 1.332, 0.986); the last step overshoots below 5.
            float size = 9f;
            float subSize = 1.8f;
            float rateSubSize = 0.74f;
            _mainCamera.orthographicSize = size;
            yield return null;
            while (size > 5f)
            {
                size -= subSize;
                subSize *= rateSubSize;
                _mainCamera.orthographicSize = size;
                yield return null;
            }
            // The overshoot is split into thirds: (4.882 − 5) / 3 ≈ −0.039, so subtracting it
            // raises the size back toward 5 over about three frames, capped at exactly 5.
            subSize = (size - 5f) / 3f;
            while (size < 5f)
            {
                size -= subSize;
                if (size > 5f)
                {
                    size = 5f;
                }
                _mainCamera.orthographicSize = size;
                yield return null;
            }
        }

        /// <summary>
        /// SE再生
        /// </summary>
        /// <param name="seNo"></param>
        public void PlaySe(int seNo)
        {
            // Further calls in the same frame are dropped until Update clears the flag.
            if(_isPlaySe)
            {
                return;
            }
            _isPlaySe = true;

            Singleton<AudioManager>.Instance.PlaySE(seNo);
        }

        /// <summary>
        /// グローバルメニューの表示非表示設定
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveGlobalMenu(bool isActive)
        {
            // Only the menu container is toggled; the menu button was reparented elsewhere in
            // Start.
            _globalMenuParent.gameObject.SetActive(isActive);
        }
        #endregion
    }
}
