/*
 * Two integer cue IDs for interface sound effects, kept as constants.
 */
namespace Amazing.Audio
{
    // UI の効果音のキュー ID
    public static class SEKey
    {
        public const int SE_UI_CHANGE = 1;
        public const int SE_UI_CANCEL = 2;
    }
}
