/*
 * One row of the result comparison: win or lose icons and scores for the user and the opponent.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;

namespace Allavo.View.Soccer {
    public class SoccerResultCommentBlock : ViewMonoBehaviour {
        [SerializeField] private GameObject _userWinIconImage;
        [SerializeField] private GameObject _userLoseIconImage;
        [SerializeField] private Text _userScoreText;
        [SerializeField] private GameObject _targetWinIconImage;
        [SerializeField] private GameObject _targetLoseIconImage;
        [SerializeField] private Text _targetScoreText;

        /// <summary>
        /// Resets the block to visible with all icons off and both scores empty; SetIcon only turns
        /// icons on, so this must run before it.
        /// </summary>
        public void Initialize() {
            gameObject.SetActive(true);
            _userWinIconImage.SetActive(false);
            _userLoseIconImage.SetActive(false);
            _targetWinIconImage.SetActive(false);
            _targetLoseIconImage.SetActive(false);

            _userScoreText.SetText(string.Empty);
            _targetScoreText.SetText(string.Empty);
        }

        public void SetActive(bool isActive) {
            gameObject.SetActive(isActive);
        }


        public void SetScore(int userScore, int targetScore) {
            _userScoreText.SetText("{0}", userScore);
            _targetScoreText.SetText("{0}", targetScore);
        }

        public void SetIcon(int isUserWin) {
            // Values at or above StatusDiffIcon.UP mark the user as winner; anything lower shows
            // the reverse pairing.
            if (isUserWin >= (int)StatusDiffIcon.UP) {
                _userWinIconImage.SetActive(true);
                _targetLoseIconImage.SetActive(true);
            } else {
                _userLoseIconImage.SetActive(true);
                _targetWinIconImage.SetActive(true);
            }
        }

    }
}
