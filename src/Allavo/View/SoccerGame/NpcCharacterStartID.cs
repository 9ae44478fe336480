/*
 * First NPC IDs per school, four apart, so each block covers start to start+3.
 */
namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// 模擬戦の相手校キャラ（NPC）IDの先頭。各校4人続きの番号
    /// </summary>
    public enum NpcCharacterStartID
    {
        JAKUSYOU_START = 10001,
        TYUKEN_START = 10005,
        KOKUSYOU_START = 10009,
    }
}
