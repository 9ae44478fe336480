/*
 * Three sound-effect cue IDs kept as integer constants, numbered one to three.
 */
namespace Amazing.Audio
{
    // 効果音のキュー ID
    public static class SeId
    {
        public const int KetteiOk = 1;
        public const int Cancel = 2;
        public const int Select = 3;
    }
}
