/*
 * Runs the position step of team editing. Characters are dragged from a sortable character list
 * onto eleven field slots and three bench slots, and each placement is written through
 * LocalTeamEdit into a local copy of the team response. Initialize builds that copy, starts icon
 * loading only while no load has finished, and runs a coroutine that waits for the icons before it
 * lays out the formation, the list and the popups and then signals the scene. The drop methods
 * read _draggingId, _draggingSprite and _draggingFieldId, so SetDragChara and SetDragField must be
 * called for the current drag before a drop is handled. Deciding opens a popup whose NextState
 * close action sets the leader and mobs on the local team, hands it to the scene and moves to
 * leader editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Team;
using Allavo.Domain.TeamEdit;
using Allavo.Infrastructure.WebAPI.Team;
using Allavo.Scene;
using Allavo.View.Chara;
using Allavo.View.Gadget;
using Allavo.Core;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using ArrayExtensions = Amazing.Unity.ArrayExtensions;

namespace Allavo.View.TeamEdit {
    /// <summary>
    /// チーム編集のポジションページ View
    /// </summary>
    public class PositionEditView : ViewMonoBehaviour {
        /// <summary>
        /// Scene controller that receives the finished local team and performs the moves to the
        /// previous and next edit states.
        /// </summary>
        [SerializeField]
        private TeamEditScene _teamEditScene;
        /// <summary>
        /// The camera and canvas rect are passed to every drop slot and every list view in their
        /// Initialize calls.
        /// </summary>
        [SerializeField]
        private Camera _uiCamera;
        [SerializeField]
        private RectTransform _canvasRect;
        [SerializeField]
        private GameObject _charaListContents;
        /// <summary>
        /// Arrow rect that UpdateDraggingObject rotates and stretches from the drag anchor
        /// (_draggingArrowObjectRect) toward the touch point.
        /// </summary>
        [SerializeField]
        private RectTransform _draggingArrowRect;
        [SerializeField]
        private RectTransform _draggingArrowObjectRect;
        [SerializeField]
        private Image _draggingIconImage;
        /// <summary>
        /// Instantiated once for each character id that has no view yet, under _charaListContents.
        /// </summary>
        [SerializeField]
        private CharaStatusView _charaStatusPrefab;
        [SerializeField]
        private Text _sortTypeText;
        [SerializeField]
        private Text _sortOrderText;
        /// <summary>
        /// Placeholder icon for empty slots and for any id with no loaded sprite, including id 0
        /// after ResetFieldChara.
        /// </summary>
        [SerializeField]
        private Sprite _iconImageNull;
        /// <summary>
        /// Three aura markers, shown only on slots whose 1-based number matches a skill position in
        /// the formation master record.
        /// </summary>
        [SerializeField]
        private GameObject _skillPointObject1;
        [SerializeField]
        private GameObject _skillPointObject2;
        [SerializeField]
        private GameObject _skillPointObject3;
        /// <summary>
        /// キャラID名 キャラクターView辞書
        /// </summary>
        private Dictionary<int, CharaStatusView> _charaViewDictionary;
        /// <summary>
        /// ソート用キャラ配列
        /// </summary>
        private Allavo.Domain.Chara.Chara[] _sortCharaArray;
        /// <summary>
        /// ソート用キャラリスト
        /// </summary>
        private List<CharaStatusView> _charaViewSortList;
        /// <summary>
        /// 現在ソートされているキャラクターIDリスト
        /// </summary>
        private List<int> _nowSortCharaIdList;
        /// <summary>
        /// ソートタイプ
        /// </summary>
        private PositionEditSortType _sortType;
        /// <summary>
        /// ソートオーダー false=昇順 true=降順
        /// </summary>
        private bool _sortOrder;
        /// <summary>
        /// ドロップ ポジションフィールド配列
        /// </summary>
        [SerializeField]
        private DropFieldPosition[] _dropMainFieldArray = new DropFieldPosition[11];
        /// <summary>
        /// ドロップ ベンチフィールド配列
        /// </summary>
        [SerializeField]
        private DropFieldPosition[] _dropBenchFieldArray = new DropFieldPosition[3];
        /// <summary>
        /// キャラID 画像ディクショナリ
        /// </summary>
        private Dictionary<int, Sprite> _charaSpriteDictionary;
        //ドラッグするキャラスプライト
        private Sprite _draggingSprite;
        //ドラッグするキャラID
        private int _draggingId;
        //ドラッグするフィールドID
        private int _draggingFieldId;
        //ポップアップ
        private PopUpWindow _popUpWindow;
        //キャラ詳細ポップアップ
        private CharaDetailPopUpView _popUpCharaDetail;
        //ローカルチーム
        private TeamResponse _localTeam;
        //チーム
        private Allavo.Domain.Team.Team _team;
        //読み込みステータス
        private bool _isCharaAssetLoaded;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(Allavo.Domain.Team.Team team, PopUpWindow popup, CharaDetailPopUpView charaDetail) {
            //ポップアップ
            _popUpWindow = popup;
            _popUpCharaDetail = charaDetail;
            //ローカルチーム作成
            _localTeam = Singleton<LocalTeamEdit>.Instance.SetZeroToMob(team.Response);
            // Team built from the local copy. It supplies MemberCharaIdList and BenchCharaIdList
            // for the slot layout, and its member count splits field ids into main and bench
            // ranges. This view never rebuilds it after later saves to _localTeam.
            _team = new Allavo.Domain.Team.Team(_localTeam);
            // The object must be active before StartCoroutine below, because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(true);
            //キャラアセット読み込み
            if (_isCharaAssetLoaded == false) {
                StartCoroutine(LoadCharaAsset());
            }

            // Runs alongside the loader and polls _isCharaAssetLoaded, so field and list setup
            // waits until the loader has set that flag.
            StartCoroutine(Initialize());
        }

        /// <summary>
        /// 戻るを押したタイミング
        /// </summary>
        public void OnBack() {
            _teamEditScene.TransitionPrevEditType();
        }

        /// <summary>
        /// 決定を押したタイミング
        /// </summary>
        public void OnDecide() {
            // Queries the local team with id 0, the id this view saves for an emptied slot. The
            // difference from MemberCharaIdList.Count must exceed 10 to continue. For example,
            // with 11 members and a result of 0, 11 - 0 = 11 passes and the plain confirmation is
            // shown. A result of 1 gives 10, which is rejected.
            int benchMemberCount = Singleton<LocalTeamEdit>.Instance.GetLocalTeamMainMemberCount(_localTeam, 0);
            //フィールド上に配置されているキャラクター人数
            int teamMemberCount = _team.MemberCharaIdList.Count;
            int teamSubMemberCount = teamMemberCount - benchMemberCount;
            //フィールド上の人数が10名以下の場合は設定不可
            if (teamSubMemberCount <= 10) {
                _popUpWindow.SetWindowText("<color=yellow>フィールドに選手が配置されていないと\n設定できません。</color> ", 20);
                // The warning only closes the popup and leaves the user on this page. The other
                // two branches close through NextState and so advance to leader editing.
                _popUpWindow.SetCloseOnClickCallback(() => {
                    _popUpWindow.UpdatePopUp(false);
                });
            } else if (benchMemberCount >= 1) {
                _popUpWindow.SetWindowText("空いているベンチには\n校内のお助け集団 <color=yellow>モブ部</color> が\n自動的に登録されます", 20);
                _popUpWindow.SetCloseOnClickCallback(NextState);
            } else {
                _popUpWindow.SetWindowText("ポジションを変更しました", 20);
                _popUpWindow.SetCloseOnClickCallback(NextState);
            }
			// The sound plays for all three branches, before the popup is shown.
			Singleton<AudioManager>.Instance.PlaySE (1);
            _popUpWindow.UpdatePopUp(true);
        }

        /// <summary>
        /// ソート条件(テキスト)を変更したタイミング
        /// </summary>
        public void OnSortConditions() {
            // Moves _sortType to the next key in the cycle and relabels it. The same ascending or
            // descending flag is kept.
            SetSortType();
            //ソートしキャラクターリストを並び変える
            SortCharaView();
            Singleton<AudioManager>.Instance.PlaySE(3);
        }
        /// <summary>
        /// ソート順を変更したタイミング
        /// </summary>
        public void OnSortOrder() {
            // Flipping the flag does not reorder anything by itself. SortCharaView reads
            // _sortOrder through SetSort.
            _sortOrder = !_sortOrder; //ソートオーダーを反転
            string sortOrder = _sortOrder ? "降順▽" : "昇順△";
            //テキスト反映
            _sortOrderText.SetText(sortOrder);
            //ソートしキャラクターリストを並び変える
            SortCharaView();
            Singleton<AudioManager>.Instance.PlaySE(3);
        }

        /// <summary>
        /// フィールドにキャラでドロップされたとき
        /// </summary>
        /// <param name="fieldCharaId">ドロップされたキャラID 0 := 空っぽのキャラ否従ってStatusViewを非表示へ</param>
        /// <param name="fieldId">ドロップしようとしてたフィールドID</param>
        /// <param name="charaSprite">ドロップされたキャラスプライト</param>
        /// <param name="callback">フィールドとキャラを入れ替えるコールバック</param>
        public void OnCharaDrop(int fieldCharaId, int fieldId, Sprite charaSprite, UnityAction<int> callback) {
            //フィールドにキャラがいる場合
            if (fieldCharaId >= 1) {
                //フィールドキャラ詳細設定
                _popUpCharaDetail.SetCharaDetailWindow(fieldCharaId, charaSprite, () => {
                    // The "このままにする" button keeps the slot as it is. Nothing is saved, and the
                    // dragged character is not locked.
                    _popUpCharaDetail.UpdatePopUp(false);
                    Singleton<AudioManager>.Instance.PlaySE(2);
                });
                //ドラッグキャラ詳細設定
                _popUpCharaDetail.SetContrastCharaDetailWindow(_draggingId, _draggingSprite, () => {
                    //選択中キャラロック解除
                    _charaViewDictionary[fieldCharaId].SetCharaDragActive(true);
                    //キャラを入れ替える処理
                    CallDroppedProcess(fieldId, callback);
                    //ポップアップ終了
                    _popUpCharaDetail.UpdatePopUp(false);
                    // Confirm path. The replaced character's list entry was unlocked just above so
                    // it can be dragged again, and then the dragged character is locked and saved.
                    // _draggingId is read when the button is pressed, not when the popup opened.
                    Singleton<AudioManager>.Instance.PlaySE(1);
                });
                // Both buttons are wired before the popup opens. In this method the save to an
                // occupied slot happens only from the 変更する callback, so the slot is not
                // overwritten without confirmation.
                _popUpCharaDetail.UpdatePopUp(true);
            } else {
                //キャラを入れ替える処理
                CallDroppedProcess(fieldId, callback);
            }
            
            // Played on every drop, right after the popup opens or the empty slot has been filled.
            Singleton<AudioManager>.Instance.PlaySE(61);
        }
        /// <summary>
        /// フィールドにキャラでドロップされたとき チーム編集保存
        /// </summary>
        /// <param name="fieldCharaId">ドロップされたキャラID 0 := 空っぽのキャラ否従ってStatusViewを非表示へ</param>
        /// <param name="fieldId">ドロップしようとしてたフィールドID</param>
        /// <param name="sprite">ドロップされたキャラスプライト</param>
        /// <param name="callback">フィールドとキャラを入れ替えるコールバック</param>
        public void OnCharaFieldChange(int fieldCharaId, int fieldId, Sprite sprite, UnityAction<int> callback) {
            //選手入れ替えの処理
            CallDroppedProcess(fieldId, callback);
            // The order matters for the swap. CallDroppedProcess above stores the dragged
            // character at fieldId using the old _draggingId. Only then is the id replaced by the
            // character that was in the target slot, so that character can be saved into the
            // origin slot _draggingFieldId.
            _draggingId = fieldCharaId;
            //選手交代のためローカルチームを反映
            _localTeam = Singleton<LocalTeamEdit>.Instance.SaveLocalTeam(_localTeam, _draggingId, _draggingFieldId);
            // Field ids run from 1 for the main slots and continue after them for the bench. With
            // 11 members, origin field 4 gives main index 3, and field 13 gives bench index 13 -
            // (11 + 1) = 1.
            if (_draggingFieldId <= _team.MemberCharaIdList.Count) {
                int mainFieldId = _draggingFieldId - 1;
                _dropMainFieldArray[mainFieldId].SetCharaChange(_draggingId, sprite);
            } else {
                int benchFieldId = _draggingFieldId - (_team.MemberCharaIdList.Count + 1);
                _dropBenchFieldArray[benchFieldId].SetCharaChange(_draggingId, sprite);
            }
            // Same drop sound as OnCharaDrop, played after both slots have been updated.
            Singleton<AudioManager>.Instance.PlaySE(61);
        }

        /// <summary>
        /// ドラッグされたキャラIDをセット
        /// </summary>
        /// <param name="draggingCharaId">ドラッグされたキャラID</param>
        /// <param name="draggingSprite">ドラッグされたキャラ スプライト</param>
        public void SetDragChara(int draggingCharaId, Sprite draggingSprite) {
            // Call this before any drop handler, because every drop handler acts on the id and
            // sprite stored here.
            _draggingId = draggingCharaId;
            _draggingSprite = draggingSprite;
        }

        /// <summary>
        /// ドラッグされたフィールドIDをセット
        /// </summary>
        /// <param name="draggingFieldId">ドラッグされたフィールドID</param>
        public void SetDragField(int draggingFieldId) {
            // Origin slot of a slot-to-slot drag. Only OnCharaFieldChange reads it.
            _draggingFieldId = draggingFieldId;
        }

        /// <summary>
        /// ドラッグされたキャラIDを取得
        /// </summary>
        /// <returns>ドラッグされたキャラID</returns>
        public int GetDraggingCharaId() {
            return _draggingId;
        }
        /// <summary>
        /// ドラッグされたキャラスプライトを取得
        /// </summary>
        /// <returns>ドラッグされたキャラ スプライト</returns>
        public Sprite GetDraggingCharaSprite() {
            return _draggingSprite;
        }

        /// <summary>
        /// ドラッグ用UI初期化
        /// </summary>
        /// <param name="iconSprite">ドラッグのスプライト</param>
        /// <param name="arrowPosition">矢印の座標</param>
        /// <param name="iconSizeDelta">アイコンサイズ半分分ずらす</param>
        public void InitDraggingObject(Sprite iconSprite, Vector3 arrowPosition, Vector2 iconSizeDelta) {
            // The anchor is placed at the world position first and then shifted in local space by
            // half the icon size: right by width/2 and down by height/2. For a 100x80 icon, the
            // anchor moves +50 in x and -40 in y.
            _draggingArrowObjectRect.position = arrowPosition;
            var iconSize = _draggingArrowObjectRect.localPosition;
            iconSize.x += iconSizeDelta.x / 2;
            iconSize.y -= iconSizeDelta.y / 2;
            _draggingArrowObjectRect.localPosition = iconSize;
            _draggingIconImage.sprite = iconSprite;
            // The arrow and the icon are shown together. EndDraggingObject hides both.
            _draggingArrowObjectRect.gameObject.SetActive(true);
            _draggingIconImage.gameObject.SetActive(true);
        }
        /// <summary>
        /// ドラッグ用UI情報を更新
        /// </summary>
        /// <param name="touchlocalPoint">タッチ位置</param>
        /// <param name="touchWoldPoint">ドラッグ中アイコンのワールド座標</param>
        /// <param name="width">UIの幅</param>
        public void UpdateDraggingObject(Vector2 touchlocalPoint, Vector3 touchWoldPoint, float width) {
            // The icon follows the touch in local space. The angle and distance calls below take
            // this point and the anchor's local position, so both must be in the same space.
            _draggingIconImage.transform.localPosition = touchlocalPoint;
            //アイコンから引き出し位置への角度算出
            var angle = MathUtility.getFromToAngle(touchlocalPoint, _draggingArrowObjectRect.localPosition);
            angle = angle - 90;
            _draggingArrowRect.rotation = Quaternion.Euler(0, 0, angle);
            //アイコンから引き出し位置までの距離を算出
            var distance = MathUtility.getDistance2D(_draggingArrowObjectRect.localPosition, touchlocalPoint);
            // The arrow length is the anchor-to-touch distance minus 10. At a distance of 150 the
            // rect width becomes 140, while its height is kept.
            distance = distance - 10;
            _draggingArrowRect.sizeDelta = new Vector2(distance, _draggingArrowRect.sizeDelta.y);
        }

        /// <summary>
        /// ドラッグが終わった時に呼ぶ
        /// </summary>
        public void EndDraggingObject() {
            // Clears the icon and the cached sprite, but leaves _draggingId and _draggingFieldId
            // as they were.
            _draggingIconImage.sprite = null;
            _draggingSprite = null;
            _draggingArrowObjectRect.gameObject.SetActive(false);
            _draggingIconImage.gameObject.SetActive(false);
        }
        /// <summary>
        /// フィールド上にいるか
        /// </summary>
        /// <param name="charaId">キャラID</param>
        public bool IsFieldMember(int charaId) {
            // Returns true when the local team holds the id at least once, and false for a count
            // of 0 or less. Placed characters use this to lock their list entries.
            int count = Singleton<LocalTeamEdit>.Instance.GetLocalTeamMemberCount(_localTeam, charaId);
            if (count <= 0) return false;
            return true;
        }

        /// <summary>
        /// フィールドキャラをリセットする
        /// </summary>
        /// <param name="fieldCharaId">フィールドキャラ</param>
        /// <param name="callback">フィールドにキャラ格納</param>
        public void ResetFieldChara(int fieldCharaId, int fieldId, UnityAction<Sprite> callback) {
            // A check like the one in OnDecide, but made with GetLocalTeamMemberCount. When the
            // difference is 10 or less, the method returns without saving, unlocking or calling
            // back.
            int benchMemberCount = Singleton<LocalTeamEdit>.Instance.GetLocalTeamMemberCount(_localTeam, 0);
            int teamMemberCount = _team.MemberCharaIdList.Count;
            int teamSubMemberCount = teamMemberCount - benchMemberCount;
            if (teamSubMemberCount <= 10) return;
            // Sets the shared drag id to 0, the empty-slot id, and saves it into fieldId. The
            // removed character's list entry is unlocked first so it can be dragged again. Any
            // earlier _draggingId is overwritten.
            _draggingId = 0;
            _charaViewDictionary[fieldCharaId].SetCharaDragActive(true);
            _localTeam = Singleton<LocalTeamEdit>.Instance.SaveLocalTeam(_localTeam, _draggingId, fieldId);
            // The slot receives the placeholder sprite to show that it is empty.
            callback(_iconImageNull);
            Singleton<AudioManager>.Instance.PlaySE(63);
        }

        /// <summary>
        /// キャラIDからキャラアイコンを取得
        /// </summary>
        /// <param name="charaId">キャラID</param>
        /// <returns>スプライト</returns>
        public Sprite GetCharaIconSprite(int charaId) {
            // Id 0, or any id without a loaded icon, gets the placeholder, so a missing key does
            // not throw.
            Sprite sprite = _iconImageNull;
            if (_charaSpriteDictionary.ContainsKey(charaId)) {
                sprite = _charaSpriteDictionary[charaId];
            }
            return sprite;
        }

        /// <summary>
        /// フィールド初期化
        /// </summary>
        private void InitializeMainField() {
            // All three markers are hidden first so that a second Initialize with another
            // formation leaves no stale marker. Only matching slots turn them back on.
            _skillPointObject1.SetActive(false);
            _skillPointObject2.SetActive(false);
            _skillPointObject3.SetActive(false);
            //選択されたフォーメーション初期化
            var formation = new Formation(_team.FormationId);
            var positionIconPos = Vector3.zero;
            // Walks every serialized main slot, so MemberCharaIdList and FormationPositionList
            // need at least as many entries as there are slots.
            for (int index = 0; index < _dropMainFieldArray.Length; index++) {
                //ソート1からなのでIndexにプラス1
                int sortIndex = index + 1;
                //該当キャラのスプライト取得
                Sprite charaSprite = GetCharaIconSprite(_team.MemberCharaIdList[index]);
                //メインフィールド初期化
                _dropMainFieldArray[index].Initialize(_team.MemberCharaIdList[index], sortIndex, charaSprite, _canvasRect, _uiCamera);
                //メインフィールドの座標反映
                positionIconPos = formation.GetTeamIconPosition(formation.FormationPositionList[index]);
                _dropMainFieldArray[index].transform.localPosition = positionIconPos;
                //オーラ座標反映
                int num = index + 1;
                // Skill positions are 1-based slot numbers. For example, SkillPosition1 = 3 puts
                // marker 1 on the slot at index 2.
                if (formation.MasterRecord.SkillPosition1 == num) {
                    _skillPointObject1.SetActive(true);
                    _skillPointObject1.transform.localPosition = _dropMainFieldArray[index].transform.localPosition;
                }
                if (formation.MasterRecord.SkillPosition2 == num) {
                    _skillPointObject2.SetActive(true);
                    _skillPointObject2.transform.localPosition = _dropMainFieldArray[index].transform.localPosition;
                }
                if (formation.MasterRecord.SkillPosition3 == num) {
                    _skillPointObject3.SetActive(true);
                    _skillPointObject3.transform.localPosition = _dropMainFieldArray[index].transform.localPosition;
                }
            }

            // Bench field ids continue after the main slots. With 11 main slots the bench uses 12,
            // 13 and 14, which OnCharaFieldChange maps back using the member count.
            for (int index = 0; index < _dropBenchFieldArray.Length; index++) {
                //ソート1からなのでIndexにプラス1 メインフィールド分プラス
                int sortIndex = _dropMainFieldArray.Length + index + 1;
                //該当キャラのスプライト取得
                Sprite charaSprite = GetCharaIconSprite(_team.BenchCharaIdList[index]);
                //ベンチフィールド初期化
                _dropBenchFieldArray[index].Initialize(_team.BenchCharaIdList[index], sortIndex, charaSprite, _canvasRect, _uiCamera);
            }
        }
        /// <summary>
        /// キャラリスト初期化
        /// </summary>
        private void InitializeCharaList() {
            // The dictionary survives repeated initialization. Existing views are reused, and only
            // unseen ids get a new instance.
            if (_charaViewDictionary == null) {
                _charaViewDictionary = new Dictionary<int, CharaStatusView>();
            }
            //デフォルトソート名設定
            var charaList = GlobalData.Instance.CharaList.GetCharas();
            // Each initialization resets sorting to name, ascending.
            _sortType = PositionEditSortType.Name;
            _sortOrder = false;
            _sortCharaArray = charaList.ToArray();

            // The array is sorted before the loop, so views are created in sorted order.
            SetSort(_sortType);
            
            //キャラクターView生成
            for (int index = 0; index < _sortCharaArray.Length; index++) {
                int currentId = _sortCharaArray[index].CharaId;
                if (_charaViewDictionary.ContainsKey(currentId) == false) {
                    //キャラView生成
                    var charaStatusView = UIUtil.Instantiate(_charaStatusPrefab, _charaListContents.transform, false);
                    charaStatusView.Initialize(currentId, this, _canvasRect, _uiCamera);
                    _charaViewDictionary.Add(currentId, charaStatusView);
                }

                //配置しているメンバーはドラッグ不可に設定
                var isFieldMember = IsFieldMember(currentId);
                // Drag state is set both ways here, so reused views drop any lock left over from
                // an earlier session.
                if (isFieldMember) {
                    _charaViewDictionary[currentId].SetCharaDragActive(false);
                } else {
                    _charaViewDictionary[currentId].SetCharaDragActive(true);
                }
            }

            // Scratch lists for SortCharaView. They must exist before the first sort and are
            // emptied at its end.
            _nowSortCharaIdList = new List<int>();
            _charaViewSortList = new List<CharaStatusView>();
        }
        /// <summary>
        /// ポップアップウィンドウ初期化
        /// </summary>
        private void InitializePopUp() {
            //元に戻るポップアップ
            _popUpWindow.Initialize();
            // Single-button mode. Its default close action is NextState, which OnDecide replaces
            // in the warning case.
            _popUpWindow.SetButtonOne(true);
            _popUpWindow.SetCloseOnClickCallback(NextState);

            //キャラ詳細ポップアップ
            _popUpCharaDetail.Initialize();
            // The first button keeps the current slot and the second confirms the swap, matching
            // the callbacks wired in OnCharaDrop.
            _popUpCharaDetail.SetCharaDetailButtonText("このままにする");
            _popUpCharaDetail.SetContrastCharaDetailButtonText("変更する");
        }

        /// <summary>
        /// 次ステートへ
        /// </summary>
        private void NextState() {
            // Each LocalTeamEdit call returns the updated team, which replaces _localTeam before
            // the result is handed to the scene.
            _localTeam = Singleton<LocalTeamEdit>.Instance.SetLocalTeamLeader(_localTeam);
            _localTeam = Singleton<LocalTeamEdit>.Instance.SetMobCharacter(_localTeam);
            _teamEditScene.SetNowTeam(_localTeam);
            _teamEditScene.SetPrevType(TeamEditStateType.PositionEdit);
            _teamEditScene.TransitionTeamEditType(TeamEditStateType.LeaderEdit);
            _popUpWindow.UpdatePopUp(false);
        }

        /// <summary>
        /// ソートしキャラクターリストを並び変える
        /// </summary>
        private void SortCharaView() {
            // Takes a snapshot of the current id order before SetSort reorders _sortCharaArray.
            for (int index = 0; index < _sortCharaArray.Length; index++) {
                _nowSortCharaIdList.Add(_sortCharaArray[index].CharaId);
            }
            SetSort(_sortType);
            //キャラクターView生成
            for (int index = 0; index < _sortCharaArray.Length; index++) {
                int nowCharaId = _nowSortCharaIdList[index];
                int nextCharaId = _sortCharaArray[index].CharaId;
                var charaStatusView = _charaViewDictionary[nowCharaId];
                // Views keep their place in the list, and only their content changes. The view
                // that showed the old id at this index is reinitialized with the new one. For
                // example, old [5,2,9] sorted to [2,9,5] makes the first view show 2, the second 9
                // and the third 5.
                charaStatusView.Initialize(nextCharaId, this, _canvasRect, _uiCamera);

                //配置しているメンバーはドラッグ不可に設定
                bool isFieldMember = IsFieldMember(nextCharaId);
                if (isFieldMember) {
                    // Only the locking case is applied in this loop.
                    charaStatusView.SetCharaDragActive(false);
                }
                _charaViewSortList.Add(charaStatusView);
            }

            // The dictionary is rebuilt under the id each view now reports, because
            // reinitialization changed which view shows which character.
            _charaViewDictionary.Clear();
            for (int index = 0; index < _charaViewSortList.Count; index++) {
                var charaView = _charaViewSortList[index];
                _charaViewDictionary.Add(charaView.GetCharaId(), charaView);
            }

            // Emptied so the next sort starts from fresh lists.
            _nowSortCharaIdList.Clear();
            _charaViewSortList.Clear();
        }

        /// <summary>
        /// キャラ入れ替えの処理
        /// </summary>
        /// <param name="fieldId"></param>
        /// <param name="callback"></param>
        private void CallDroppedProcess(int fieldId, UnityAction<int> callback) {
            //選択中キャラロック
            _charaViewDictionary[_draggingId].SetCharaDragActive(false);
            //入れ替え時にチームを反映
            _localTeam = Singleton<LocalTeamEdit>.Instance.SaveLocalTeam(_localTeam, _draggingId, fieldId);
            //選手入れ替え
            callback.Invoke(_draggingId);
        }

        /// <summary>
        /// ソートタイプが変更された際に呼ばれる
        /// </summary>
        private void SetSortType() {
            // Cycles Name → Shoot → Dribble → Pass → Defense → Name and updates the label. An
            // unlisted value leaves both unchanged.
            switch (_sortType) {
                case PositionEditSortType.Name:
                    _sortType = PositionEditSortType.Shoot;
                    _sortTypeText.SetText("シュート");
                    break;
                case PositionEditSortType.Shoot:
                    _sortType = PositionEditSortType.Dribble;
                    _sortTypeText.SetText("ドリブル");
                    break;
                case PositionEditSortType.Dribble:
                    _sortType = PositionEditSortType.Pass;
                    _sortTypeText.SetText("パス");
                    break;
                case PositionEditSortType.Pass:
                    _sortType = PositionEditSortType.Defense;
                    _sortTypeText.SetText("ディフェンス");
                    break;
                case PositionEditSortType.Defense:
                    _sortType = PositionEditSortType.Name;
                    _sortTypeText.SetText("名前");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reorders _sortCharaArray by the chosen key. Name uses the ruby reading alone. Every stat
        /// key adds CharaId as a second key whose flag is always false, independent of _sortOrder.
        /// </summary>
        private void SetSort(PositionEditSortType type) {
            switch (type) {
                case PositionEditSortType.Name:
                    _sortCharaArray.Sort(c => c.NameRuby, _sortOrder);
                    break;
                case PositionEditSortType.Shoot:
                    _sortCharaArray.Sort(c => c.Shoot, c => c.CharaId, _sortOrder, false);
                    break;
                case PositionEditSortType.Defense:
                    _sortCharaArray.Sort(c => c.Defense, c => c.CharaId, _sortOrder, false);
                    break;
                case PositionEditSortType.Dribble:
                    _sortCharaArray.Sort(c => c.Dribble, c => c.CharaId, _sortOrder, false);
                    break;
                case PositionEditSortType.Pass:
                    _sortCharaArray.Sort(c => c.Pass, c => c.CharaId, _sortOrder, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// キャラアイコンを読み込む
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadCharaAsset() {
            //チームキャラスプライト
            _charaSpriteDictionary = new Dictionary<int, Sprite>();
            //コールバック数を取得のために使います
            int counter = 0;
            // Every character in the global list is requested, and each callback only increments
            // counter. The while loop yields one frame at a time until all callbacks have arrived.
            // An empty list passes straight through.
            var charaList = GlobalData.Instance.CharaList.GetCharas();
            //キャラ画像読み込み
            for (int index = 0; index < charaList.Count; index++) {
                GameAssetManager.Instance.LoadCharaIconImage(charaList[index].CharaId, (Sprite asset) => {
                    counter++;
                });
            }
            while (counter != charaList.Count) {
                yield return null;
            }

            //キャラ画像を取得
            for (int index = 0; index < charaList.Count; index++) {
                int charaId = charaList[index].CharaId;
                // A second pass requests the same ids again and stores each result. charaId is
                // declared inside the loop, so each lambda adds under its own id.
                GameAssetManager.Instance.LoadCharaIconImage(charaId, (Sprite asset) => {
                    _charaSpriteDictionary.Add(charaId, asset);
                });
            }

            // Set right after the second round of requests is issued. The Initialize coroutine
            // waits on this flag.
            _isCharaAssetLoaded = true;
            yield break;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private IEnumerator Initialize() {
            // Yields one frame at a time until LoadCharaAsset, whether from this call or an
            // earlier one, has finished.
            while (_isCharaAssetLoaded == false) {
                yield return null;
            }
            // Field setup runs first, then the list, then the popups. Both the field icons and the
            // list's locking read _localTeam and the loaded sprites.
            InitializeMainField();
            InitializeCharaList();
            InitializePopUp();

            // Signals the scene that this page is fully set up.
            _teamEditScene.SetReady();
            yield break;
        }
    }
}
