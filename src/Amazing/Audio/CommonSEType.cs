/*
 * Cue IDs for common sound effects, held as integer constants.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class CommonSEType
    {
        public const int Select = 1;
        public const int Undo = 2;
    }
}
