/*
 * Marks the goal as a Player-type icon, which the ball's trigger check treats as a goal once the
 * ball has shrunk far enough.
 */
using Amazing;
using Allavo.Domain.SoccerGame;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    /// <summary>
    /// シュートゲームのゴールビュー
    /// </summary>
    public class ShootGoalView : IconObjectView
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(ShootGameView gameView)
        {
            SetPlayerType(CharacterPlayerType.Player);
        }
    }
}
