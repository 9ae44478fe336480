namespace Amazing.Audio
{
    // BGM のキュー ID
    public static class BGMList
    {
        public const int BGM_CLUBROOM = 2;
    }
}
