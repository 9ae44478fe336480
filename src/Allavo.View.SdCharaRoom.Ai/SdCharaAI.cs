/*
 * Runs one room character's behaviour in two passes per frame. AiUpdate asks the current node for
 * a result and turns it into reservations on the nested Status. ActionUpdate then moves the view
 * transform for the current state. After that it applies the reserved random state change, facing,
 * animation and position, in that order. Nodes return animation numbers, and Status holds the
 * position, move vector, facing and reservation flags that this class and its nodes share. The
 * public entry points (landing, called to a chara, talk) replace or cancel the node and clear
 * reservations before reserving their own animation.
 */
using Amazing;
using UnityEngine;

namespace Allavo.View.SdCharaRoom.Ai
{
    public class SdCharaAI
    {
        
        /// <summary>
        /// Used as the exclusive upper bound of random draws: UnityEngine.Random.Range(0, 100) in
        /// ChangeRandomDir and RandomRange(-100, 100) in EntryMoveVectorChange.
        /// </summary>
        const int FREE_TIME_RATE = 100;

        /// <summary>
        /// Current node. It is null after CancelNode; AiUpdate and ChangeRandomState then fall back
        /// to _aiStateFreeTime, except that AiUpdate leaves it null while the state is PickupEnd.
        /// </summary>
        SdCharaAINode _aiNode;
        /// <summary>
        /// The only node created here; every path that needs a node resets _aiNode to this
        /// instance.
        /// </summary>
        SdCharaAIStateFreeTime _aiStateFreeTime;
        SdCharaView _view;
        Transform _viewTransform;
        Script_SpriteStudio_Root _root;

        /// <summary>
        /// The last animation number and play count passed to the player; PlayAnimation compares
        /// against them to avoid restarting a running animation.
        /// </summary>
        int _animationNo;
        int _playTimes;          //アニメーションの再生タイムズ
        float _backAlignmentDis; //フレーム前の縦ズレ量
        Status _status;

        /// <summary>
        /// Status must be built first because the free-time node is constructed on the same Status
        /// instance, which later nodes and ActionUpdate also share.
        /// </summary>
        public SdCharaAI(SdCharaView view, Script_SpriteStudio_Root root, int seed)
        {
            _view = view;
            _root = root;
            _viewTransform = _view.transform;
            _status = new Status(_view.CharaId, _viewTransform, seed);
            _aiStateFreeTime = new SdCharaAIStateFreeTime(_status);
            _aiNode = _aiStateFreeTime;
            // Uses UnityEngine.Random, not the seeded Status.Random, so the starting facing does
            // not follow the seed.
            _status.ChangeRandomDir();
        }

        public Vector3 StatusPos { get { return _status.Pos; } }

        ~SdCharaAI()
        {
            _view = null;
            _root = null;
            _viewTransform = null;
            _status = null;
            _aiStateFreeTime = null;
            _aiNode = null;
        }

        /// <summary>
        /// Leaves _aiNode null so that AiUpdate either returns to free time or, for PickupEnd,
        /// skips updating.
        /// </summary>
        void CancelNode()
        {
            if (_aiNode != null)
            {
                _aiNode.CancelNode();
                _aiNode = null;
            }
        }

        /// <summary>
        /// ランダムにステートを変化させる
        /// </summary>
        /// <param name="isReturnEnd">見栄えを考慮し現在の動作が終わってから変更するかどうか</param>
        public void ChangeRandomState(bool isReturnEnd = false)
        {
            // Reached after CancelNode (for example after landing) so the delegate below always
            // has a node to call.
            if (_aiNode == null)
            {
                _aiNode = _aiStateFreeTime;
            }
            SdCharaAI.WhatOfState oldState = _status.state;
            // The delegate may overwrite _status.state through the ref parameter; its return value
            // is an animation number, with -1 meaning none (ReserveAnimation ignores -1).
            int animationNo = _aiNode.changeRandomStateDelegate.Invoke(ref _status.state);
            if (_status.state != oldState)
            {
                // Initialises the node that chose the new state, then hands control back to the
                // free-time node.
                _aiNode.nodeInit.Invoke();
                _aiNode = _aiStateFreeTime;
            }
            else
            {
                //このStateに変化できなかったためスキップ
            }
            // The animation is reserved even when the state did not change.
            _status.ReserveAnimation(animationNo);
            if (isReturnEnd == true)
            {
                _status.ReserveReturnEnd();
            }
            // Clearing both flags stops ActionUpdate from calling this again on the next pass.
            _status.isReserveRandomState = false;
            _status.isReserveRandomStateReturnEnd = false;
        }

        /// <summary>
        /// カプセルからの出現
        /// </summary>
        /// <param name="pos"></param>

        public void ChangeStateLanding(Vector3 pos)
        {
            // PickupEnd makes AiUpdate return early while _aiNode is null, so the landing is not
            // replaced by free time.
            _status.state = WhatOfState.PickupEnd;
            int animationNo = 37; //着地アニメーション
            CancelNode();
            _status.CancelReserveAll();
            // Applied at the end of the next ActionUpdate via SetReservePosVec, after the reserved
            // animation has been started.
            _status.ReservePosVec(pos);
            _status.ReserveAnimation(animationNo);
        }

        /// <summary>
        /// 指定したキャラへ向かう。
        /// </summary>
        /// <param name="callCharaIndex">目標とするsdキャラ</param>
        public void CalledToChara(int callCharaIndex)
        {
            _aiNode = _aiStateFreeTime;            
            _status.CancelReserveAll();
            // Set after CancelReserveAll because that call resets the index to -1.
            _status.approachTargetCharaIndex = callCharaIndex;
            int animationNo = _aiNode.changeStateDelegate(WhatOfState.ApproachWalk);
            // A return of -1 means the node refused ApproachWalk.
            if (animationNo != -1)
            {
                _aiNode.nodeInit();
                _status.ReserveAnimation(animationNo);
                _status.state = WhatOfState.ApproachWalk;
            }
            else
            {
                //ステート変更失敗のためランダムに変更
                ChangeStateRandom();
            }
        }

        /// <summary>
        /// ステータスを直接話し中に変更する
        /// </summary>
        public void ChangeStateTalk()
        {
            // Unlike CalledToChara, there is no -1 check: if the node returns -1, no animation is
            // reserved, but the state still becomes Talking.
            _aiNode = _aiStateFreeTime;
            int animationNo = _aiNode.changeStateDelegate(WhatOfState.Talking);
            _aiNode.nodeInit();
            _status.ReserveAnimation(animationNo);
            _status.state = WhatOfState.Talking;

            // Dropping a pending random change keeps the later part of ActionUpdate from
            // overwriting Talking on the same pass.
            _status.isReserveRandomState = false;
            _status.isReserveRandomStateReturnEnd = false;
        }


        public bool IsFreeState()
        {
            // Only FreeTime and Walking count as free; every other state, including the approach
            // and talk states, does not.
            if (_status.state == WhatOfState.FreeTime || _status.state == WhatOfState.Walking)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only records a request; ActionUpdate carries it out through ChangeRandomState. The
        /// approach and call states ignore the request entirely.
        /// </summary>
        public void ChangeStateRandom(bool isReserveRandomStateReturnEnd = false)
        {
            //近づいている最中は変更できない
            if (_status.state == WhatOfState.ApproachWalkSetUp || _status.state == WhatOfState.ApproachWalk || _status.state == WhatOfState.CallToTalkSetUp || _status.state == WhatOfState.CallToTalk)
            {
                return;
            }

            _status.isReserveRandomState = true;
            _status.isReserveRandomStateReturnEnd = isReserveRandomStateReturnEnd;
        }


        #region animation

        public void PlayAnimation(int animationNo)
        {
            // Cleared before the early returns, so a request that is skipped is still consumed.
            _status.isReserveAnimation = false;
            if (animationNo == -1)
            {
                return;
            }
            // A play count of 0 is treated as still running, so requesting the same number again
            // does nothing. For example, if the current animation's PlayTimes entry is 0 and that
            // animation is requested again, it is not restarted; an entry of 1 would restart it.
            if (_playTimes == 0 && animationNo == _animationNo)
            {
                return;
            }
            // animationNo indexes the PlayTimes table directly, so it must be within that table's
            // range.
            int animationPlayTimes = SdCharaAnimationInfo.PlayTimes[animationNo];
            _root.AnimationPlay(
                animationNo,
                animationPlayTimes,
                -1,
                0.0f,
                Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
                string.Empty,
                int.MinValue,
                string.Empty,
                int.MaxValue
            );
            _animationNo = animationNo;
            _playTimes = animationPlayTimes;
        }

        #endregion

        #region update

        /// <summary>
        /// Converts the node's update result into reservations; the actual changes happen later in
        /// ActionUpdate.
        /// </summary>
        public void AiUpdate()
        {
            if (_aiNode == null)
            {
                if (_status.state != WhatOfState.PickupEnd)
                {
                    _aiNode = _aiStateFreeTime;
                    _status.state = WhatOfState.FreeTime;
                }
                else
                {
                    //_aiNodeがnullによるフリータイムへの変化防止のため、upadteさせない
                    return;
                }
            }
            // ReturnEnd and ChangeState both only reserve a random state change.
            // AnimationChangeRun reserves animation 77 without changing the state.
            switch (_aiNode.updateStateDelegate.Invoke())
            {
                case UpdateResultMode.ReturnEnd:
                    ChangeStateRandom(true);
                    break;
                case UpdateResultMode.ChangeState:
                    ChangeStateRandom();
                    break;
                case UpdateResultMode.AnimationChangeRun:
                    _status.ReserveAnimation(77); 
                    break;
            }

            // A one-shot flag: it is cleared here before it is forwarded to the view.
            if (_status.isReserveApproachCancel)
            {
                _status.isReserveApproachCancel = false;
                _view.CancelApproachReserve();
            }
        }

        public void ActionUpdate()
        {
            switch (_status.state)
            {
                case WhatOfState.FreeTime:
                    break;

                case WhatOfState.TalkTweet:
                case WhatOfState.Talking:
                case WhatOfState.CallToTalk:
                    // Talk states end as soon as the view reports it is no longer approaching. The
                    // character then falls back to a random state at once rather than by
                    // reservation.
                    if (_view.IsApproach() == false)
                    {
                        _view.CancelApproach();
                        ChangeRandomState();
                    }
                    else if (_status.isReserveApproachChangeDir == true)
                    {
                        // Picks a point 75 units away within ±5 degrees of the target's direction,
                        // using the seeded Random. Only the facing is changed from it, not the
                        // position.
                        int targetAngle = (int)MathUtility.getFromToAngle(_status.Pos, _view.ApproachTargetView.AiStatusPos);
                        Vector3 randomPos = MathUtility.getPosOfCircleForThread(_status.Pos, 75f, targetAngle - 5, targetAngle + 5, _status.Random);
                        _status.ChangeDir(randomPos);
                    }
                    break;
                case WhatOfState.Walking:
                    // The step per call is MoveVector scaled by 0.033. For example, a MoveVector
                    // of (50, 0, 0) moves the character 1.65 units per call.
                    Vector3 walkMoveSpeed = _status.MoveVector * 0.033f;
                    
                    Vector3 walkPos = _viewTransform.localPosition;
                    walkPos += walkMoveSpeed;

                    if (_status.state == WhatOfState.Walking)
                    {
                        // Applied on every Walking pass, so the x/y skew from
                        // EntryMoveVectorChange compounds until the clamp in ChangeMoveVectorRate
                        // limits it.
                        _status.ChangeMoveVectorRate();
                    }

                    float backAlignmentDis = MathUtility.getDistance2D(walkPos, _status.alignmentPos);
                    float backDis = MathUtility.getDistance2D(Vector3.zero, walkMoveSpeed);
                    bool isAlifnment = true;                                
                    if (isAlifnment == true)
                    {
                        // The view transform and Status.Pos are both updated so that later
                        // distance checks see the same position as the screen.
                        _viewTransform.localPosition = walkPos;
                        _status.SetPos(walkPos);
                    }
                    _backAlignmentDis = backAlignmentDis;
                    break;
                case WhatOfState.ApproachWalk:
                    if (_view.IsApproach() == true)
                    {
                        // Within 125 units of the target, the approach ends: the character
                        // switches to Talking and the view is told it has arrived.
                        if (MathUtility.isInDistance2D(_status.Pos, _view.ApproachTargetView.AiStatusPos, 125f) == true)
                        {
                            ChangeStateTalk();
                            _view.ArrivalCalledForChara();
                        }
                        else
                        {
                            int targetAngle = (int)MathUtility.getFromToAngle(_status.Pos, _view.ApproachTargetView.AiStatusPos);
                            Vector3 randomPos = MathUtility.getPosOfCircleForThread(_status.Pos, 75f, targetAngle - 5, targetAngle + 5, _status.Random);
                            // Re-targets on every pass. EntryMoveTargetPos sets MoveVector to the
                            // whole offset (about 75 units long), so each step is about 75 × 0.033
                            // ≈ 2.5 units.
                            _status.EntryMoveTargetPos(randomPos);

                            Vector3 approachMoveSpeed = _status.MoveVector * 0.033f;

                            Vector3 approachPos = _viewTransform.localPosition;
                            approachPos += approachMoveSpeed;

                            _viewTransform.localPosition = approachPos;
                            _status.SetPos(approachPos);
                        }
                    }
                    else
                    {
                        // The approach target was lost, so the approach is dropped and a random
                        // state is chosen immediately.
                        _view.CancelApproach();
                        ChangeRandomState();
                    }
                    break;
            }

            // Pending state change comes first so the animation it reserves is played further down
            // in this same pass.
            if (_status.isReserveRandomState == true)
            {
                ChangeRandomState(_status.isReserveRandomStateReturnEnd);
            }
            if (_status.isReserveChangeDir == true)
            {
                // ChangeDir clears isReserveChangeDir itself, so this runs once per reservation.
                _status.ChangeDir(_status.reserveDir);
            }
            if (_status.isReserveAnimation == true)
            {
                if (_status.isReturnEnd == true)
                {
                    _status.isReturnEnd = false;
                }
                // PlayAnimation clears isReserveAnimation.
                PlayAnimation(_status.reserveAnimationNo);
            }
            if (_status.isReservePos == true)
            {
                // Applied last, so a reserved position overrides any walking or approach step made
                // earlier in this pass.
                _status.SetReservePosVec();
            }
        }
        #endregion

        #region ステータス調整

        public void SetPos(Vector3 pos)
        {
            // Updates only Status.Pos; the view transform is not moved.
            _status.SetPos(pos);
        }

        public void CancelReservePosVec()
        {
            _status.CancelReservePosVec();
        }

        /// <summary>
        /// Per-character state shared by reference between SdCharaAI and its nodes. Nodes read it
        /// and set its reservation flags, and ActionUpdate consumes those flags.
        /// </summary>
        internal class Status
        {
            internal const float WALK_SPEED_OF_SEC = 50.0f; //歩く速さ
            internal const float LITTLE_RUN_SPEED_OF_SEC = 75.0f; //走る速さ小
            internal const float RUN_SPEED_OF_SEC = 125.0f; //走る速さ
            
            
            /// <summary>
            /// Multiplier for the walking vector skew; 1 means no skew.
            /// </summary>
            internal float _moveVectorChangeRate = 1.0f;

            Transform _viewTransform;
            public Transform transform { get { return _viewTransform; } }

            Vector3 _pos;
            public Vector3 Pos { get { return _pos; } }

            Vector3 _targetPos;
            public Vector3 TargetPos { get { return _targetPos; } }

            Vector3 _returnPos;
            public Vector3 ReturnPos { get { return _returnPos; } }

            Vector3 _moveVector;
            public Vector3 MoveVector { get { return _moveVector; } }

            /// <summary>
            /// When false, ChangeMoveVectorRate does nothing. EntryMoveTargetPos resets it, and
            /// EntryMoveVectorChange sets it.
            /// </summary>
            internal bool _isMoveVectorChange;
            internal WhatOfState state;

            internal SdCharaDirection _dir;

            
            internal enum SdCharaDirection
            {
                Left,
                Right
            }

            internal Quaternion[] _sdCharaDirRotation =
            {
                new Quaternion(0.0f,0.0f,0.0f,0.0f), 
                new Quaternion(0.0f,180.0f,0.0f,0.0f) 
            };

            /// <summary>
            /// Indexed by the SdCharaDirection value. The negative x scale mirrors the sprite for
            /// Right.
            /// </summary>
            internal Vector3[] _sdCharaDirScale =
            {
                new Vector3(0.9f,0.9f,1.0f),
                new Vector3(-0.9f,0.9f,1.0f)
            };

            /// <summary>
            /// Reservation flags are set here or by nodes and consumed in ActionUpdate.
            /// </summary>
            internal bool isReserveChangeDir;
            internal bool isReserveApproachChangeDir;
            internal SdCharaDirection reserveDir;
            internal bool isReserveAnimation;
            internal int reserveAnimationNo;
            internal bool isReturnEnd;
            internal bool isReserveApproachCancel;
            internal bool isReserveRandomState;
            internal bool isReserveRandomStateReturnEnd;
            internal bool isReservePos;

            internal int seed;             //乱数固定用シード
            /// <summary>
            /// Seeded so that all nodes sharing this Status draw from one reproducible sequence.
            /// </summary>
            private System.Random _random; //乱数固定用乱数
            internal System.Random Random { get { return _random; } }

            internal Vector3 reservePos = Vector3.zero;
            internal Vector2 alignmentPos = Vector2.zero;

            internal int charaId;

            /// <summary>
            /// -1 means no approach target; CancelReserveAll restores it.
            /// </summary>
            internal int approachTargetCharaIndex = -1;


            internal Status(int id, Transform viewTransform, int randomSeed)
            {
                charaId = id;
                _viewTransform = viewTransform;
                // Status.Pos starts from the view's local position.
                SetPos(viewTransform.transform.localPosition);
                seed = randomSeed;
                _random = new System.Random(seed);
            }

            /// <summary>
            /// 行く方向をランダムに決定する。
            /// </summary>
            internal void ChangeRandomDir()
            {
                int accent = UnityEngine.Random.Range(0, FREE_TIME_RATE);
                // Even results give Left and odd give Right. Of the values 0..99, 50 are even, so
                // each direction is equally likely.
                if (accent % 2 == 0)
                {
                    ChangeDir(SdCharaDirection.Left);
                }
                else
                {
                    ChangeDir(SdCharaDirection.Right);
                }
            }

            /// <summary>
            /// 行く向きを指定した方向に変更する
            /// </summary>
            /// <param name="charaDir"></param>
            internal void ChangeDir(SdCharaDirection charaDir)
            {
                // Both reservation flags are cleared even when the facing is already correct, so a
                // pending request is always consumed.
                isReserveChangeDir = false;
                isReserveApproachChangeDir = false;
                if (_dir == charaDir)
                {
                    return;
                }
                _dir = charaDir;
                // Facing is shown only through localScale. reserveDir is kept equal to the applied
                // direction.
                _viewTransform.localScale = _sdCharaDirScale[(int)charaDir];
                reserveDir = _dir;
            }

            /// <summary>
            /// 移動先座標から行く方向を変更する
            /// </summary>
            /// <param name="targetPos">指定座標</param>

            internal void ChangeDir(Vector3 targetPos)
            {
                Vector3 distance = targetPos - _pos;
                SdCharaDirection dir = _dir;
                // A target straight above or below (x difference 0) counts as Right.
                if (distance.x >= 0.0f)
                {
                    dir = SdCharaDirection.Right;
                }
                else
                {
                    dir = SdCharaDirection.Left;
                }
                ChangeDir(dir);
            }

            internal int RandomRange(int min, int max)
            {
                // System.Random.Next excludes max, so RandomRange(45, 75) returns 45..74.
                return Random.Next(min, max);
            }

            /// <summary>
            /// 目標となる座標を設定する
            /// </summary>
            /// <param name="targetPos">目標とする座標</param>
            internal void EntryMoveTargetPos(Vector3 targetPos)
            {
                _targetPos = targetPos;
                // The vector is the full, unnormalised offset, so its length acts as the speed
                // until it is clamped or rescaled.
                _moveVector = _targetPos - _pos;
                _isMoveVectorChange = false;
                //Zは画面奥に基づくため計算しない
                if (Mathf.Abs(_moveVector.x)< 10.0f)
                {
                    // Small horizontal offsets do not change facing. For example, an x difference
                    // of 8 keeps the current direction, while 12 may reserve a turn.
                    return;
                }
                SdCharaDirection dir = _dir;
                if (_moveVector.x >= 0.0f)
                {
                    dir = SdCharaDirection.Right;
                }
                else
                {
                    dir = SdCharaDirection.Left;
                }
                // The turn is only reserved; ActionUpdate applies it after the state and movement
                // steps.
                if (_dir != dir)
                {
                    isReserveChangeDir = true;
                    reserveDir = dir;
                }
            }

            /// <summary>
            /// スプライトの向く方向に変化を持たせるよう、歩行ベクトルを変化させる
            /// </summary>

            internal void EntryMoveVectorChange()
            {
                // Draws -100..99, which gives a rate of 0.98 to 1.0198. For example, -100 × 0.0002
                // + 1 = 0.98.
                _moveVectorChangeRate = RandomRange(-100, FREE_TIME_RATE);
                _moveVectorChangeRate *= 0.0002f;
                _moveVectorChangeRate += 1;
                _isMoveVectorChange = true;
            }

            /// <summary>
            /// 移動するときのベクトルのレートを一時的に変更する
            /// </summary>
            /// <param name="rate">変更レート</param>
            internal void ChangeMoveSpeedVectorRate(float rate)
            {
                // Scales the vector once; unlike ChangeMoveVectorRate, this does not repeat.
                _moveVector *= rate;
            }

            internal void ChangeMoveVectorRate()
            {
                if (!_isMoveVectorChange)
                {
                    return;
                }
                // x is multiplied and y divided by the same rate, so walking skews horizontally or
                // vertically. The clamp keeps the length at or below 50.
                _moveVector.x *= _moveVectorChangeRate;
                _moveVector.y /= _moveVectorChangeRate;
                _moveVector = Vector3.ClampMagnitude(_moveVector, WALK_SPEED_OF_SEC);
            }

            internal void SetPos(Vector3 pos)
            {
                _pos = pos;
            }

            internal void SetReturnPos(Vector3 pos)
            {
                _returnPos = pos;
            }

            /// <summary>
            /// この値に変化させることを予約する
            /// </summary>
            /// <param name="dir"></param>
            internal void SetReserveDir(SdCharaDirection dir)
            {
                isReserveChangeDir = true;
                reserveDir = dir;
            }

            internal void ReserveAnimation(int animationNo)
            {
                // -1 is ignored, so any animation already reserved stays in place.
                if (animationNo != -1)
                {
                    isReserveAnimation = true;
                    reserveAnimationNo = animationNo;
                }
            }
            internal void ReserveReturnEnd()
            {
                isReturnEnd = true;
            }

            internal void ReservePosVec(Vector3 pos)
            {
                isReservePos = true;
                reservePos = pos;
            }

            internal void SetReservePosVec()
            {
                isReservePos = false;
                SetPos(reservePos);
                // Moves both Status.Pos and the view transform, unlike SetPos.
                _viewTransform.localPosition = reservePos;
            }

            internal void CancelReservePosVec()
            {
                isReservePos = false;
            }

            /// <summary>
            /// Does not touch the position, facing or return-end reservations.
            /// </summary>
            internal void CancelReserveAll()
            {
                isReserveAnimation = false;
                isReserveApproachCancel = false;
                isReserveRandomState = false;
                isReserveRandomStateReturnEnd = false;
                approachTargetCharaIndex = -1;
            }
        }

        /// <summary>
        /// Result of a node's update delegate, which AiUpdate maps to reservations.
        /// </summary>
        internal enum UpdateResultMode
        {
            None,
            ChangeState,
            ReturnEnd,
            AnimationChangeRun
        }

        internal enum WhatOfState
        {
            FreeTime,            
            TalkTweet,
            Talking,
            Walking,
            WalkingToTalk,
            CallToTalkSetUp,
            CallToTalk,
            ApproachWalkSetUp,
            ApproachWalk,
            OriginalMotion,
            PickupEnd
        }
        #endregion
    }
}
