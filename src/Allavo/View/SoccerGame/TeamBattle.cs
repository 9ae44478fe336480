/*
 * Wraps the match result enum; NONE is -1, and DRAW is 4, placed after the victory grades.
 */
namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// 練習試合の勝敗（終了APIの gameResult と同じ値）
    /// </summary>
    public static class TeamBattle
    {
        public enum BattleResultDetail
        {
            NONE = -1,
            LOSE = 0,
            WIN = 1,
            BIG_VICTORY = 2,
            FULL_VICTORY = 3,
            DRAW = 4,
        }
    }
}
