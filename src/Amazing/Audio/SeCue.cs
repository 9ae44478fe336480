/*
 * A single sound-effect cue ID kept as an integer constant.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SeCue
    {
        public const int DECIDE_1 = 1;
    }
}
