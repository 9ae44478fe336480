/*
 * Provides an obstacle icon for the pass test. Initialize tags it as an enemy, so the pass ball
 * ends the game with 0 on contact, and starts loading its SD character image. IsReady reports
 * whether that load has finished.
 */
using Allavo.Domain.SoccerGame;
using UnityEngine;

namespace Allavo.View.SoccerGame
{
    public class TestPassEnemyView : IconObjectView
    {
        /// <summary>
        ///     SDキャラ(妨害キャラ)
        /// </summary>
        [SerializeField]
        private SdCharaObjectView _sdObjectView = null;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="charaId">キャラid</param>
        public void Initialize(int charaId)
        {
            this.SetPlayerType(CharacterPlayerType.Enemy);
            this._sdObjectView.LoadSdCharaImage(charaId, false, false);
        }

        /// <summary>
        /// 準備できているか
        /// </summary>
        /// <returns>準備できているか</returns>
        public bool IsReady()
        {
            return this._sdObjectView.IsLoad;
        }
    }
}
