/*
 * Screen-level wrapper around SoccerLoad2Controller: Init passes the end-game response on and
 * wires the skip button, and BattleStart hands the scene's BattleEnd to the controller as its
 * finish callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Infrastructure.WebAPI.Soccer;

namespace Allavo.View.SoccerLoad2
{
    /// <summary>
    /// サッカーバトルロード画面
    /// </summary>
    public class SoccerLoad2View : ViewMonoBehaviour
    {
        [SerializeField] private SoccerLoad2Controller _controller = null;
        [SerializeField] private Allavo.Scene.SoccerLoad2Scene _scene = null;
        [SerializeField] private Button _skipButton = null;

        /// <summary>全てのロードが終了したか</summary>
        public bool IsLoadEndAll { get { return _controller.IsLoadEndAll; } }

        public void Init( SoccerEndGameDataResponse gameDataResponse )
        {
            _controller.Init( gameDataResponse );
            // Each Init call adds another OnBattleSkip listener; none are removed here.
            _skipButton.onClick.AddListener( _controller.OnBattleSkip );
        }

        /// <summary>
        /// 3本勝負を始め、終わったらシーンへ返す
        /// </summary>
        public void BattleStart()
        {
            _controller.BattleStart( _scene.BattleEnd );
        }
    }
}
