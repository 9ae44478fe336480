namespace Amazing.Audio
{
    // BGM のキュー ID
    public enum BgmId
    {
        Costume = 1,
    }
}
