namespace Amazing.Audio
{
    // サウンドの種類 (ADX2 のカテゴリ名と同じ)
    public enum AudioTypeEnum
    {
        BGM,
        SE,
        VOICE,
    }
}
