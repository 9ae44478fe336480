namespace Amazing.Audio
{
    // BGM のキュー ID
    public enum BgmAssetType
    {
        BGM_Result = 1,
    }
}
