/*
 * Implements a node that plays a deep breath and then asks to leave. init draws a countdown of
 * 45–74 updates from the shared seeded random. Each update decrements the countdown, and at zero
 * the node reports ChangeState to SdCharaAI. Both state-change delegates return animation 35; the
 * random one also sets FreeTime.
 */
using Allavo.View.SdCharaRoom.Ai;

namespace Allavo.View.SdCharaRoom.Ai
{

    /// <summary>
    /// 呼吸を深くする
    /// </summary>
    public class SdCharaAIAnimationDeepBreath : SdCharaAINode
    {
        
        const int ACTION_FRAME = 45;
        int _actionFrame;
        bool isAction;

        SdCharaAI.Status _aiStatus;

        internal SdCharaAIAnimationDeepBreath(SdCharaAI.Status aiStatus)
        {
            setFunction(init, changeState, changeRandomState, updateStateToDo);
            _aiStatus = aiStatus;
        }

        internal void init()
        {
            _actionFrame = _aiStatus.RandomRange(ACTION_FRAME, ACTION_FRAME + 30);
            isAction = true;
        }

        internal int changeState(SdCharaAI.WhatOfState state)
        {
            return 35;
        }

        internal int changeRandomState(ref SdCharaAI.WhatOfState state)
        {
            state = SdCharaAI.WhatOfState.FreeTime;
            return 35;
        }

        internal SdCharaAI.UpdateResultMode updateStateToDo()
        {
            if (isAction == false)
            {
                return SdCharaAI.UpdateResultMode.None;
            }
            // Once the countdown reaches zero, the node reports ChangeState on every later call,
            // because isAction is never cleared.
            _actionFrame--;
            if (_actionFrame <= 0)
            {
                return SdCharaAI.UpdateResultMode.ChangeState;
            }
            return SdCharaAI.UpdateResultMode.None;
        }
    }
}
