/*
 * Base node of the character AI. It holds four delegates (init, directed state change, random
 * state change and per-frame update) plus an optional running child node. Derived states fill the
 * delegates through setFunction in their constructors, and callers invoke the delegates directly.
 */
using System;

namespace Allavo.View.SdCharaRoom.Ai
{
    /// <summary>
    /// AIのノード. ステートの初期化・変更・更新をデリゲートで持つ
    /// </summary>
    public class SdCharaAINode
    {
        /// <summary>
        /// The ref parameter lets a random change report the state it picked, while the return
        /// value carries the animation number.
        /// </summary>
        internal delegate int ChangeRandomStateDelegate(ref SdCharaAI.WhatOfState state);

        internal Action nodeInit;
        internal Func<SdCharaAI.WhatOfState, int> changeStateDelegate;
        internal ChangeRandomStateDelegate changeRandomStateDelegate;
        internal Func<SdCharaAI.UpdateResultMode> updateStateDelegate;

        /// <summary>実行中の子ノード</summary>
        internal SdCharaAINode childNode;

        internal void setFunction(Action init, Func<SdCharaAI.WhatOfState, int> changeState, ChangeRandomStateDelegate changeRandomState, Func<SdCharaAI.UpdateResultMode> updateState)
        {
            nodeInit = init;
            changeStateDelegate = changeState;
            changeRandomStateDelegate = changeRandomState;
            updateStateDelegate = updateState;
        }

        /// <summary>
        /// 実行中の子ノードを止める
        /// </summary>
        internal void CancelNode()
        {
            if (childNode != null)
            {
                // Cancels down the chain before clearing, so the whole line of descendant nodes
                // stops.
                childNode.CancelNode();
                childNode = null;
            }
        }
    }
}
