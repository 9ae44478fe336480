/*
 * Ends the dribble stage when the player icon enters this trigger area, calling ClearGame on the
 * owning view; once the game has ended, touches are ignored.
 */
using UnityEngine;
using Allavo.Domain.SoccerGame;

namespace Allavo.View.SoccerGame
{
    public class DribbleGoalView : Amazing.ViewMonoBehaviour
    {
        // dribbleGameへの参照.
        private DribbleGameView _dribbleGameView = null;

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="gameView">Game view.</param>
        public void Initialize(DribbleGameView gameView)
        {
            _dribbleGameView = gameView;
        }

        /// <summary>
        /// 触れた時のイベント.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (_dribbleGameView.IsEndGame())
            {
                return;
            }
            // The colliding object must carry an IconObjectView, because the result is used
            // without a check; enemies and other non-player icons are ignored.
            IconObjectView otherIcon = other.gameObject.GetComponent<IconObjectView>();

            if (otherIcon.PlayerType == CharacterPlayerType.Player)
            {
                _dribbleGameView.ClearGame();
            }
            
        }
    }
}
