/*
 * Drives one SD character in the room: Entry or ChangeMemberReEntry attach a SpriteStudio root,
 * place the character at the controller's pop-up position, and build an SdCharaAI plus a
 * background loop registered with ThreadManager. That loop calls AiUpdate about every 33 ms, while
 * ActionUpdate and AnimationLateUpdate are public entry points called from outside; _isActive and
 * the approach fields are read from both sides. Approach links between two characters live in
 * _approachTargetView, and a reset requested while the other character's thread is mid-update is
 * only reserved and applied at its next ActionUpdate. Z limits and sort offsets keep nearby
 * characters at slightly different depths, and SpriteStudio callbacks turn animation user data
 * into loops, sound effects and voices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using Allavo.View.SdCharaRoom.Ai;

namespace Allavo.View.SdCharaRoom
{
    /// <summary>
    /// SDキャラの動作やデータを持つビュークラス.
    /// </summary>
    public class SdCharaView : ViewMonoBehaviour
    {
        [Header("--------------------------------------------")]
        [SerializeField] private Vector3 _position = Vector3.zero;     // 現在座標
        [SerializeField] private int _charaId;              // キャラID
        [SerializeField] private CircleCollider2D _circleColl;
        [SerializeField] private CapsuleCollider2D _capsuleColl;
        [SerializeField] private bool _isOverArea;          // 領域外フラグ
        private bool _isActive = true;
        private Vector3 _overAreaReturnPos;
        [SerializeField] private bool _isInGroundArea;      // 地上領域フラグ
        [SerializeField] private bool _isApproachTarget;    // アプローチ対象
        [SerializeField] private SdCharaView _approachTargetViewProperty;        // アプローチ対象ビュー
        private SdCharaController _controller;              // キャラコントローラー
        private Script_SpriteStudio_Root _root;             // アニメビュー
        private SdCharaAI _ai;                              // AIJOB
        public Transform searchHeadTransform { get; private set; }  // 索敵用の目の座標取得用
        private ThreadTask _aiThread;           // AIスレッド
        private bool _isThreadUpdate;
        private bool _isResetApproachReserve;
        private bool _isCancelApproachReserve;
        private CriAudioAssetManager _criAssetManager;
        private bool _isFirstSe = true;
        // リミット関連
        private bool _isLimiteFrontPosZ;          // z方向前面にリミット設定.
        private bool _isLimiteBackPosZ;           // z方向後面にリミット設定.
        [SerializeField] private float _limiteFrontPosZ;   // z方向前面最大リミット.
        [SerializeField] private float _limiteBackPosZ;    // z方向後面最大リミット.
        [SerializeField] private float _charaSortPosZ;
        private Vector3 _defaultScale = new Vector3(0.9f, 0.9f, 1f);

        /// 外部公開
        public int CharaId { get { return _charaId; } }
        private SdCharaView _approachTargetView
        {
            // While a reset is reserved the target reads as null, so every use of this property
            // inside the class sees no target until ResetApproach clears the reserve.
            get { return _isResetApproachReserve ? null : _approachTargetViewProperty; }
            // Assigning a non-null view marks this character as an approach target and drops any
            // pending reset reserve; assigning null only clears the target flag.
            set
            {
                _approachTargetViewProperty = value;

                if (value == null)
                {
                    _isApproachTarget = false;
                }
                else
                {
                    _isApproachTarget = true;
                    _isResetApproachReserve = false;
                }
            }
        }
        /// <summary>
        /// Other characters read IsApproachTarget and ApproachTargetView in IsApproach; a reserved
        /// reset hides both at once, before ActionUpdate performs the actual reset.
        /// </summary>
        public bool IsApproachTarget { get { return _isResetApproachReserve ? false : _isApproachTarget; } }
        public SdCharaView ApproachTargetView { get { return _isResetApproachReserve ? null : _approachTargetView; } }
        /// <summary>
        /// Returns 0 when there is no target or when a reset is pending.
        /// </summary>
        public int ApproachTargetCharaId
        {
            get
            {
                if (!_isResetApproachReserve && _approachTargetView != null)
                {
                    return _approachTargetView.CharaId;
                }

                return 0;
            }
        }
        /// <summary>
        /// Reads through _ai without a null check, so it must not be used before SetUp or after
        /// ResetData.
        /// </summary>
        public Vector3 AiStatusPos { get { return _ai.StatusPos; } }
        /// <summary>
        /// キャラのルートを取得します.
        /// </summary>
        public Script_SpriteStudio_Root Root { get { return _root; } }
        /// <summary>
        /// True while AiUpdate is running on the AI thread; CancelApproach on another character
        /// reads it to choose between reserving a reset and resetting at once.
        /// </summary>
        public bool IsThreadUpdate { get { return _isThreadUpdate; } }

        /// <summary>
        /// Resetting on destroy aborts the AI thread, so its loop stops calling into this view.
        /// </summary>
        void OnDestroy()
        {
            ResetData();
        }

        /// <summary>
        /// データをリセットします.
        /// </summary>
        private void ResetData()
        {
            // スレッド処理を停止.
            if (_aiThread != null)
            {
                // The handle is dropped after the abort, so the next SetUp registers a fresh
                // thread instead of skipping registration.
                ThreadManager.AbortThread(_aiThread.ThreadIndex);
                _aiThread = null;
            }

            // With _ai cleared, IsFreeState returns false and ActionUpdate skips the AI;
            // _isFirstSe returns to true, so the first play-se tag after re-entry is skipped
            // again.
            _ai = null;
            _charaId = 0;
            _isActive = true;
            _isFirstSe = true;
            _isOverArea = false;
            _isInGroundArea = false;
        }

        /// <summary>
        /// Both colliders always switch together: off while hidden, on while visible.
        /// </summary>
        private void SetColliderEnabled(bool isActive)
        {
            _circleColl.enabled = isActive;
            _capsuleColl.enabled = isActive;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void SetUp()
        {
            // The active state is read before SetActive(true) below, so updates stay off if the
            // object started inactive, until ActionUpdate or SetHideForce sets the flag again.
            _isActive = gameObject.activeSelf;
            transform.position = _position;
            transform.localScale = _defaultScale;
            // Because + binds tighter than ^, the truncated ToBinary value plus charaId*10 is
            // XORed with 2. For example, 1000 + 30 = 1030, and 1030 XOR 2 = 1028.
            int id = (int)System.DateTime.Now.ToBinary() + (_charaId * 10) ^ 2;
            // The AI must exist before RefreshPos and EndPickupChara, which both call into it.
            _ai = new SdCharaAI(this, _root, id);
            RefreshPos();
            // Starts a silent landing toward a point 20 units below the current local position.
            EndPickupChara(false);

            // Walks WholeBody, UpperBody and Head down to the eye transform used for searching;
            // each FindChild result is used without a check, so the root must contain this
            // hierarchy.
            Transform wholeBodyTrans = _root.transform.FindChild("WholeBody");
            Transform upperBodyTrans = wholeBodyTrans.FindChild("UpperBody");
            Transform headTrans = upperBodyTrans.FindChild("Head");
            searchHeadTransform = headTrans.FindChild("EyeBack(-4)");

            _criAssetManager = SingletonMonoBehaviour<CriAudioAssetManager>.Instance;

            gameObject.SetActive(true);

            // A thread is registered only when none is held, so repeated setups do not stack
            // several AI loops on one view.
            if (_aiThread == null)
            {
                _aiThread = ThreadManager.EntryThread(this, AiUpdateThread);
            }

            // If the character was hidden, this shows it and places it again at a pop-up position;
            // otherwise it changes nothing.
            SetHideForce(false);
            SetColliderEnabled(true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Entry(SdCharaController controller, Script_SpriteStudio_Root root, int charaId, Texture2D sdTexture, System.Action<SdCharaView> entryEndCall)
        {
            _controller = controller;
            _root = root;

            // The material and parenting work is deferred by one frame, so callers must run Entry
            // as a coroutine and receive the ready view through entryEndCall.
            yield return null;

            _root.TableMaterialCopySet();
            _root.TextureChangeTableMaterial(0, sdTexture);

            _root.transform.SetParent(transform);
            _root.transform.localPosition = Vector3.zero;
            _root.transform.localScale = _defaultScale;

            // Animation user data and play-end events are routed to this view's callbacks, which
            // drive the AI state and sounds.
            _root.FunctionUserData = UserDataCallBack;
            _root.FunctionPlayEnd = PlayEndCallBack;

            _charaId = charaId;
            _position = _controller.GetPopUpPos();

            SetUp();

            // Invoked only after SetUp, so the receiver already has the AI, the position and the
            // thread in place.
            entryEndCall(this);
        }

        public void EntryAiThread()
        {
            // Registers a thread without checking _aiThread first, unlike SetUp.
            _aiThread = ThreadManager.EntryThread(this, AiUpdateThread);
        }

        /// <summary>
        /// ピックアップ終了.
        /// </summary>
        public void EndPickupChara(bool isPlaySe = true)
        {
            // The landing target is 20 units below the current local position; SE 58 plays unless
            // the caller passes false, as SetUp and SetHideForce do.
            var landPos = transform.localPosition;
            landPos.y -= 20f;
            _ai.ChangeStateLanding(landPos);

            if (isPlaySe)
            {
                Singleton<AudioManager>.Instance.PlaySE(58);
            }
        }

        /// <summary>
        /// キャラに話しかける.
        /// </summary>
        public void TalkChara()
        {
            _ai.ChangeStateTalk();
        }

        public void CallToChara(int targetCharaIndex)
        {
            // CallToChara, GoToChara and CameToChara only store the target view; CalledToChara
            // also tells the AI which character called.
            _approachTargetView = _controller.GetCharaView(targetCharaIndex);
        }

        public void CalledToChara(int callCharaIndex)
        {
            _approachTargetView = _controller.GetCharaView(callCharaIndex);
            _ai.CalledToChara(callCharaIndex);
        }

        public void GoToChara(int targetCharaIndex)
        {
            _approachTargetView = _controller.GetCharaView(targetCharaIndex);
        }

        public void CameToChara(int callCharaIndex)
        {
            _approachTargetView = _controller.GetCharaView(callCharaIndex);
        }

        public void ArrivalCalledForChara()
        {
            // Nothing happens when the target is cleared or a reset is pending; otherwise the
            // target enters its talk state.
            if (_approachTargetView == null) { return; }

            _approachTargetView.TalkChara();
        }

        public void CancelApproach()
        {
            if (_approachTargetView != null)
            {
                // If the target's thread is inside AiUpdate right now, its reset is only reserved
                // and later applied in its ActionUpdate; otherwise the target is reset directly.
                if (_approachTargetView.IsThreadUpdate)
                {
                    _approachTargetView.ResetApproachReserve();
                }
                else
                {
                    _approachTargetView.ResetApproach();
                }
            }

            _approachTargetView = null;
            _isApproachTarget = false;
            // The setter already clears the target flag; clearing the cancel reserve means the
            // reserved cancel in ActionUpdate runs only once.
            _isCancelApproachReserve = false;
        }

        public void ResetApproach()
        {
            // Applies a reserved reset: afterwards the stored target is null and the getters stop
            // masking it.
            _approachTargetView = null;
            _isApproachTarget = false;
            _isResetApproachReserve = false;
        }

        public void CancelApproachReserve()
        {
            // Both reserve methods act only while this character is an approach target; the
            // reserved work runs in the next ActionUpdate.
            if (_isApproachTarget)
            {
                _isCancelApproachReserve = true;
            }
        }

        public void ResetApproachReserve()
        {
            if (_isApproachTarget)
            {
                _isResetApproachReserve = true;
            }
        }

        public bool IsApproach()
        {
            var isApproach = false;

            // True only for a mutual link. Example: if A (id 3) targets B and B targets id 3, the
            // result is true; if B targets id 5, it is false.
            if (_approachTargetView != null &&
                _approachTargetView.IsApproachTarget &&
                _charaId == _approachTargetView.ApproachTargetCharaId)
            {
                isApproach = true;
            }

            return isApproach;
        }

        public void ChangeMemberReEntry(int charaId, Texture2D sdTexture = null)
        {
            // Reuses the existing root for another character: the texture is swapped only when one
            // is given, and SetUp then rebuilds the AI and thread with the new id.
            if (sdTexture != null)
            {
                _root.TextureChangeTableMaterial(0, sdTexture);
            }

            _root.transform.SetParent(transform);
            _root.transform.localPosition = Vector3.zero;
            _root.transform.localScale = _defaultScale;

            _charaId = charaId;
            _position = _controller.GetPopUpPos();

            SetUp();

            SetHideForce(false);
        }

        public void ChangeMemberDelete()
        {
            // ResetData runs first, so the AI thread is stopped before the approach link is
            // cancelled and the view is hidden and deactivated.
            ResetData();
            CancelApproach();
            SetHideForce(true);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 保持する座標をキャラビューとリンクさせます
        /// </summary>
        public void RefreshPos()
        {
            Vector3 pos = transform.localPosition;
            // Copies the transform's local position into the AI, so its stored position matches
            // the view after any outside move.
            _ai.SetPos(pos);
        }

        private void AiUpdateThread(ThreadTask task)
        {
            // The loop ends when the task is null or its index is -1; otherwise it runs AiUpdate
            // and sleeps 33 ms, about 30 updates a second.
            while (true)
            {
                if (task == null) { break; }
                if (task.ThreadIndex == -1) { break; }

                AiUpdate();

                System.Threading.Thread.Sleep(33);
            }
        }

        /// <summary>
        /// アニメーションにパラメータを更新を与えます.
        /// </summary>
        public void AiUpdate()
        {
            // The flag is flipped on entry and back on exit, so IsThreadUpdate reads true while
            // this update runs; other characters check it before touching this view's approach
            // state.
            _isThreadUpdate = !_isThreadUpdate;

            // 非アクティブ時は更新を行わない.
            if (_isActive)
            {
                _ai.AiUpdate();
            }

            _isThreadUpdate = !_isThreadUpdate;
        }

        /// <summary>
        /// AIJOBの更新
        /// </summary>
        public void ActionUpdate()
        {
            // Reserved cancel and reset requests are applied here on every tick, before the hide
            // check, so they take effect even while hidden.
            if(_isCancelApproachReserve)
            {
                CancelApproach();
            }

            if(_isResetApproachReserve)
            {
                ResetApproach();
            }

            // 非表示中は更新を行わない.
            if (_root.FlagHideForce) { return; }

            // データがあった場合に動作実行.
            if (_ai != null)
            {
                _ai.ActionUpdate();
                // _isActive follows the GameObject's active state after each AI step; AiUpdate and
                // AnimationLateUpdate read it.
                _isActive = gameObject.activeSelf;
            }

            // Keeps the serialized _position in line with the world position.
            _position = transform.position;
        }

        /// <summary>
        /// アニメーションの更新
        /// </summary>
        public void AnimationLateUpdate()
        {
            // 非アクティブ時は更新を行わない.
            if (_isActive)
            {
                _root.animationLateUpdate();
            }
        }

        /// <summary>
        /// キャラのテクスチャを取得します.
        /// </summary>
        public Texture GetCharaTexture()
        {
            // Slot 0 is the same slot Entry and ChangeMemberReEntry fill with the character
            // texture.
            return _root.textureGetTableMaterial(0);
        }

        /// <summary>
        /// キャラIDを取得します.
        /// </summary>
        public int GetCharaId()
        {
            return _charaId;
        }

        /// <summary>
        /// 非表示設定をセットします.
        /// </summary>
        /// <param name="flg">非表示フラグ</param>
        public void SetHideForce(bool flg)
        {
            // Acts only when the flag actually changes; showing again re-enables the colliders,
            // moves the character to a fresh pop-up position, syncs the AI position and starts a
            // silent landing.
            if (_root.FlagHideForce != flg)
            {
                _root.FlagHideForce = flg;
                // _isActive is the inverse of the hide flag, so hiding also stops AI and animation
                // updates.
                _isActive = !flg;

                if (flg)
                {
                    SetColliderEnabled(false);
                }
                else
                {
                    SetColliderEnabled(true);
                    _position = _controller.GetPopUpPos();
                    transform.position = _position;
                    RefreshPos();
                    EndPickupChara(false);
                }
            }
        }

        /// <summary>
        /// 非表示か判定します.
        /// </summary>
        public bool IsHide()
        {
            return _root.FlagHideForce;
        }

        public bool IsFreeState()
        {
            // Returns false while no AI exists, for example after ResetData.
            if (_ai == null) { return false; }
            return _ai.IsFreeState();
        }

        public Vector3 GetPivotPos()
        {
            var point = transform.position;
            // For example, a position with y 2.0 gives a pivot with y 0.911.
            point.y -= 1.089f;
            return point;
        }

        //----- ここよりリミット関連 -----//

        /// <summary>
        /// リミットの有無を取得します.
        /// </summary>
        public bool IsLimitPos()
        {
            // CharaSortPosZ counts only characters for which this is true.
            return _isLimiteFrontPosZ || _isLimiteBackPosZ;
        }

        /// <summary>
        /// Z座標のリミット処理を行います.
        /// </summary>
        /// <description>
        /// 近すぎるとZファイティングを起こす.
        /// 少しの差をつけて回避する。
        /// 0.1fほどだとXの可動領域が狭くなってしまう。
        /// </description>
        /// <returns>リミット考慮済み座標.</returns>
        public Vector3 SetLimitePosZ(Vector3 pos)
        {
            // The position and both stored limits pass through ToRoundDown with 4 before
            // comparing, and the rounded limits are written back.
            pos.z = MathUtility.ToRoundDown(pos.z, 4);
            _limiteFrontPosZ = MathUtility.ToRoundDown(_limiteFrontPosZ, 4);
            _limiteBackPosZ = MathUtility.ToRoundDown(_limiteBackPosZ, 4);

            // 前面リミットチェック.（下方向が有効）
            if (_isLimiteFrontPosZ && pos.z <= _limiteFrontPosZ)
            {
                // With front limit 1.0 and z 0.95, z becomes 1.1.
                pos.z = _limiteFrontPosZ + 0.1f;
            }

            // 背面リミットチェック
            if (_isLimiteBackPosZ && pos.z >= _limiteBackPosZ)
            {
                // The back check runs second and wins on overlap. With front 1.0 and back 1.05, z
                // 0.9 is first raised to 1.1 and then lowered to 0.95.
                pos.z = _limiteBackPosZ - 0.1f;
            }
            return pos;
        }

        public Vector3 CharaSortPosZ(List<SdCharaView> charaViewList, Vector3 pos)
        {
            if (charaViewList != null)
            {
                var count = charaViewList.Count;
                // Starts from the list size and subtracts one for each limited character placed
                // higher on y. For example, with 3 characters, 2 limited and one of them above,
                // the result is 2, which adds 0.002 to z.
                var sortNum = count;
                for (var icnt = 0; icnt < count; icnt++)
                {
                    if (charaViewList[icnt].IsLimitPos())
                    {
                        var targetPos = charaViewList[icnt].transform.position;
                        if (pos.y < targetPos.y)
                        {
                            sortNum -= 1;
                        }
                    }
                }
                pos.z += sortNum * 0.001f;
            }

            return pos;
        }

        /// <summary>
        /// リミットのリセット.
        /// </summary>
        public void ResetLimitPos()
        {
            // Clears both flags and both values, so SetLimitePosZ leaves z untouched apart from
            // rounding.
            _isLimiteFrontPosZ = false;
            _isLimiteBackPosZ = false;

            _limiteFrontPosZ = 0f;
            _limiteBackPosZ = 0f;
        }

        /// <summary>
        /// z-pos の前面リミットの設定.
        /// </summary>
        public void SetLimitFrontPos(float limitPosZ)
        {
            // Setting a value always enables the check; only ResetLimitPos turns it off.
            _isLimiteFrontPosZ = true;
            _limiteFrontPosZ = limitPosZ;
        }

        /// <summary>
        /// z-pos の背面リミットの設定.
        /// </summary>
        public void SetLimitBackPos(float limitPosZ)
        {
            _isLimiteBackPosZ = true;
            _limiteBackPosZ = limitPosZ;
        }

        //----- SpriteStudio コールバック関数 -----//

        /// <summary>
        /// アニメ再生終了コールバック.
        /// </summary>
        private bool PlayEndCallBack(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
        {
            // ループしない場合は次の動作に移行
            _ai.ChangeStateRandom(false);
            // Each play-end event makes the AI pick a random next state, and true is returned to
            // SpriteStudio.
            return true;
        }

        /// <summary>
        /// アニメ途中経過コールバック.
        /// </summary>
        private void UserDataCallBack(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack)
        {
            // 取得したタグデータから文字列を取得
            string data01 = Data.Text;

            // script-loop-start のタグを取得している場合はループ回数を計算して任意回数アニメさせる
            if (data01 == "script-loop-start")
            {
                // The loop count comes from SdCharaAnimationInfo.PlayTimes, indexed by the
                // animation number, and the same animation is replayed from label_loop_start
                // toward _end.
                var value = SdCharaAnimationInfo.PlayTimes[AnimationNo];

                _root.AnimationPlay(AnimationNo, value, -1, 0.0f,
                    Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "label_loop_start", 0, "_end", int.MaxValue);
            }

            // play-se のタグを取得している場合はサウンドを再生する
            if (data01 == "play-se")
            {
                // 初回再生のタイミングが不要に早いので再生しないよう調整.
                if (_isFirstSe)
                {
                    // Only the first play-se tag after setup is skipped; ResetData arms this skip
                    // again.
                    _isFirstSe = false;
                }
                else
                {
                    // The tag's integer value is passed to LoadSE inside a coroutine started on
                    // this view, so it stops if this GameObject is disabled or destroyed.
                    StartCoroutine(_criAssetManager.LoadSE(Data.NumberInt));
                }
            }
            else if (data01 == "play-voice")
            {
                // Voice tags take the same path through LoadVOICE, with no first-time skip.
                StartCoroutine(_criAssetManager.LoadVOICE(Data.NumberInt));
            }
        }

        /// <summary>
        /// ビューのデータを破棄します.
        /// </summary>
        public void DataRelease()
        {
            // After release, Entry must run again before any method that uses _root or
            // _controller.
            _charaId = 0;
            _controller = null;
            _root = null;
        }
    }
}
