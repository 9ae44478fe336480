/*
 * Phase of the first touch; Nil and Start are other names for None and Began.
 */
namespace Amazing.Unity
{
    // 1本目のタッチの状態
    public enum TouchInfo
    {
        None,
        Began,
        Moved,
        Stationary,
        Ended,
        Nil = None,
        Start = Began,
    }
}
