namespace Amazing.Audio
{
    // BGM のキュー ID
    public static class AudioCue
    {
        public const int RESULT_LOOP = 1;
    }
}
