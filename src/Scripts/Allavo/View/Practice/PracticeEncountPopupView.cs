/*
 * Shows a confirmation pop-up for an encountered enemy team, read from the enemy-team master data
 * by id. Display fills in the rank and name, wires both buttons to run their optional callback and
 * then Hide, and activates the object. Hide removes those listeners and deactivates the object, so
 * each Display starts with only its own handlers.
 */
using System;
using Amazing;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
    public class PracticeEncountPopupView: MonoBehaviour
    {
        [SerializeField]
        private Text _enemyRankText;

        [SerializeField]
        private Text _enemyNameText;

        [SerializeField]
        private Button _decisionButton;

        [SerializeField]
        private Button _cancelButton;

        /// <summary>
        /// Visibility follows the object's own active flag.
        /// </summary>
        public bool IsDisplay { get { return this.gameObject.activeSelf; } }

        private int _encounterEnemyId = -1;

        public void Display(int encounterEnemyId, Action decisionCallback = null, Action cancelCallback = null)
        {
            this._encounterEnemyId = encounterEnemyId;
            var masterSoccerGameEnemyTeamRecord = MasterDataManager.Instance.MasterSoccerGameEnemyTeam.Find(this._encounterEnemyId);

            string enemyName = masterSoccerGameEnemyTeamRecord.EnemyTeamName;
            int rank = masterSoccerGameEnemyTeamRecord.EncounterRank;

            this._enemyRankText.text = string.Empty + rank;
            this._enemyNameText.text = enemyName;
            // Listeners are added on every Display; because Hide clears them, callbacks from an
            // earlier display do not also fire.
            this._decisionButton.onClick.AddListener(() =>
            {
                if (decisionCallback != null) decisionCallback();
                this.Hide();
            });
            this._cancelButton.onClick.AddListener(() =>
            {
                if (cancelCallback != null) cancelCallback();
                this.Hide();
            });

            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this._decisionButton.onClick.RemoveAllListeners();
            this._cancelButton.onClick.RemoveAllListeners();

            this.gameObject.SetActive(false);
        }
    }
}
