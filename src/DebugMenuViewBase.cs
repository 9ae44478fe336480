/*
 * Common base for debug menu panels: InitView stores the DebugMenuScene in _root, which subclasses
 * use to report results.
 */
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.DebugMenu
{
    public class DebugMenuViewBase : MonoBehaviour
    {
        protected DebugMenuScene _root;

        public virtual void InitView(DebugMenuScene root)
        {
            this._root = root;
        }
    }
}
