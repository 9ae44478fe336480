namespace Amazing.Audio
{
    // 効果音のキュー ID
    public enum SeAssetType
    {
        SE_COM_BTN = 1,
    }
}
