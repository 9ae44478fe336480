/*
 * Two-finger gesture states: none, pinch in and pinch out.
 */
namespace Amazing.Unity
{
    // 2本指タッチの状態
    public enum MultiTouchInfo
    {
        None,
        PinchIn,
        PinchOut,
    }
}
