/*
 * Runs a room character's free time: it picks an action, sets it up and counts it down frame by
 * frame. changeRandomState or changeState records the next state in _nextState and returns an
 * animation number, or -1 when refused. init reads _nextState, so it must come after a state
 * change. updateStateToDo runs each frame on the current status state and reports when to change
 * state, end, or switch to running. Idle behavior is handed to a deep breath child node. _status
 * is shared with the AI and supplies position, randomness and approach flags.
 */
using UnityEngine;
using Amazing;

namespace Allavo.View.SdCharaRoom.Ai
{
    /// <summary>
    /// 自由時間. 待機・歩き・キャラ固有モーション・会話・呼ばれたキャラへの接近を切り替える
    /// </summary>
    public class SdCharaAIStateFreeTime : SdCharaAINode
    {
        /// <summary>
        /// Thresholds on the random roll: below 40 walks, 40 to 54 plays an original motion, and
        /// anything else goes to the deep breath.
        /// </summary>
        const int WALK_RATE = 40;
        const int ORIGINAL_MOTION_RATE = 55;
        /// <summary>
        /// These animation numbers are the looping entries (play count 0) in
        /// SdCharaAnimationInfo.PlayTimes.
        /// </summary>
        const int ANIMATION_WALK = 76;
        const int ANIMATION_TALK = 79;
        const int ANIMATION_APPROACH = 84;
        const float WALK_DISTANCE = 150.0f;
        const float WALK_ARRIVAL_DISTANCE = 10.0f;
        /// <summary>
        /// An approach gives up after 300 frames. After the first 60 frames, when 240 remain, it
        /// asks for the run animation.
        /// </summary>
        const int APPROACH_FRAME_MAX = 300;
        const int APPROACH_RUN_FRAME = 60;

        SdCharaAI.Status _status;
        SdCharaAIAnimationDeepBreath _deepBreath;
        SdCharaAI.WhatOfState _nextState;
        /// <summary>
        /// Frames left in the current timed action; each matching update decrements it.
        /// </summary>
        int _actionFrame;

        internal SdCharaAIStateFreeTime(SdCharaAI.Status aiStatus)
        {
            setFunction(init, changeState, changeRandomState, updateStateToDo);
            _status = aiStatus;
            _deepBreath = new SdCharaAIAnimationDeepBreath(aiStatus);
        }

        internal void init()
        {
            switch (_nextState)
            {
                case SdCharaAI.WhatOfState.Walking:
                    // Chooses a walk target using a radius of 150 and the full 0 to 360 range. The
                    // walk ends on arrival within 10 units or after 60 to 150 frames.
                    Vector3 target = MathUtility.getPosOfCircleForThread(_status.Pos, WALK_DISTANCE, 0, 360, _status.Random);
                    _status.EntryMoveTargetPos(target);
                    _status.EntryMoveVectorChange();
                    _actionFrame = _status.RandomRange(60, 150);
                    break;
                case SdCharaAI.WhatOfState.ApproachWalk:
                    _actionFrame = APPROACH_FRAME_MAX;
                    break;
                case SdCharaAI.WhatOfState.Talking:
                    // Raises the approach direction flag on the shared status for the AI to act
                    // on.
                    _status.isReserveApproachChangeDir = true;
                    _actionFrame = _status.RandomRange(90, 180);
                    break;
                case SdCharaAI.WhatOfState.OriginalMotion:
                    _actionFrame = _status.RandomRange(60, 120);
                    break;
                // FreeTime and any state without its own case make the deep breath the running
                // child and initialise it.
                default:
                    childNode = _deepBreath;
                    _deepBreath.nodeInit();
                    break;
            }
        }

        internal int changeState(SdCharaAI.WhatOfState state)
        {
            switch (state)
            {
                case SdCharaAI.WhatOfState.ApproachWalk:
                    // 呼んだキャラが分からなければ近づけない
                    if (_status.approachTargetCharaIndex < 0)
                    {
                        // -1 refuses the change and leaves _nextState unchanged.
                        return -1;
                    }
                    _nextState = state;
                    return ANIMATION_APPROACH;
                case SdCharaAI.WhatOfState.Talking:
                    _nextState = state;
                    return ANIMATION_TALK;
                case SdCharaAI.WhatOfState.FreeTime:
                    _nextState = state;
                    // The idle animation number comes from the deep breath node.
                    return _deepBreath.changeStateDelegate(state);
            }
            // States without a case, such as Walking, are refused.
            return -1;
        }

        internal int changeRandomState(ref SdCharaAI.WhatOfState state)
        {
            // Stops a running deep breath child before the new pick.
            CancelNode();
            int rate = _status.RandomRange(0, 100);
            if (rate < WALK_RATE)
            {
                state = SdCharaAI.WhatOfState.Walking;
                _nextState = state;
                return ANIMATION_WALK;
            }
            // The check charaId * 2 <= table length keeps both motion numbers in range. For
            // example, charaId 48 uses 94 and 95 of 96, while charaId 49 is refused and falls
            // through to the deep breath. A roll of 41 with charaId 3 gives 2 * 2 + 1 = 5.
            if (rate < ORIGINAL_MOTION_RATE && _status.charaId > 0 && _status.charaId * 2 <= SdCharaAnimationInfo.PlayTimes.Length)
            {
                state = SdCharaAI.WhatOfState.OriginalMotion;
                _nextState = state;
                // キャラ毎に2つずつ持つ固有モーション
                return (_status.charaId - 1) * 2 + rate % 2;
            }
            // Rolls from 55 up, and original motions a character cannot use, let the deep breath
            // pick the state through ref.
            int animationNo = _deepBreath.changeRandomStateDelegate(ref state);
            _nextState = state;
            return animationNo;
        }

        internal SdCharaAI.UpdateResultMode updateStateToDo()
        {
            switch (_status.state)
            {
                case SdCharaAI.WhatOfState.FreeTime:
                    // The child is null after CancelNode, so the deep breath is re-entered here.
                    if (childNode == null)
                    {
                        childNode = _deepBreath;
                        _deepBreath.nodeInit();
                    }
                    return childNode.updateStateDelegate();
                case SdCharaAI.WhatOfState.Walking:
                    _actionFrame--;
                    // The walk ends on timeout or on arriving within WALK_ARRIVAL_DISTANCE of the
                    // target.
                    if (_actionFrame <= 0 || MathUtility.isInDistance2D(_status.Pos, _status.TargetPos, WALK_ARRIVAL_DISTANCE))
                    {
                        return SdCharaAI.UpdateResultMode.ChangeState;
                    }
                    break;
                case SdCharaAI.WhatOfState.OriginalMotion:
                    _actionFrame--;
                    if (_actionFrame <= 0)
                    {
                        return SdCharaAI.UpdateResultMode.ChangeState;
                    }
                    break;
                case SdCharaAI.WhatOfState.TalkTweet:
                case SdCharaAI.WhatOfState.Talking:
                    _actionFrame--;
                    if (_actionFrame <= 0)
                    {
                        _status.isReserveApproachCancel = true;
                        // Unlike the other timeouts, talking ends with ReturnEnd and flags the
                        // approach as cancelled.
                        return SdCharaAI.UpdateResultMode.ReturnEnd;
                    }
                    break;
                case SdCharaAI.WhatOfState.ApproachWalk:
                    _actionFrame--;
                    if (_actionFrame <= 0)
                    {
                        // たどり着けなかった
                        _status.isReserveApproachCancel = true;
                        return SdCharaAI.UpdateResultMode.ChangeState;
                    }
                    // Fires once, exactly when APPROACH_RUN_FRAME frames have passed.
                    if (_actionFrame == APPROACH_FRAME_MAX - APPROACH_RUN_FRAME)
                    {
                        return SdCharaAI.UpdateResultMode.AnimationChangeRun;
                    }
                    break;
            }
            // None keeps the current state for another frame.
            return SdCharaAI.UpdateResultMode.None;
        }
    }
}
