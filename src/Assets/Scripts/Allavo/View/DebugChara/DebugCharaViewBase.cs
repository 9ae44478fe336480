/*
 * Keeps the DebugCharaScene passed to InitView in _root so that subclasses can reach their owning
 * scene.
 */
using Allavo.Scene;
using UnityEngine;
using UniRx;


namespace Allavo.View.DebugChara
{
    public class DebugCharaViewBase : MonoBehaviour
    {
        protected DebugCharaScene _root;

        public virtual void InitView(DebugCharaScene root)
        {
            _root = root;
        }
    }
}
