/*
 * Fills the director rank panel from the global user: the rank, the next-rank experience text from
 * GetNextRankExpText with a format string and "MAX", and the practice status bonus with a leading
 * plus.
 */
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice
{
    public class PracticeDirectorRankView: MonoBehaviour
    {
        [SerializeField]
        private Text _userRankText;

        [SerializeField]
        private Text _nextUserRankExpText;

        [SerializeField]
        private Text _userRankStatusText;

        public void Setup()
        {
            var user = GlobalData.Instance.User;

            _userRankText.text = user.Rank.ToString();
            _nextUserRankExpText.text = user.GetNextRankExpText("{0}", "MAX");
            _userRankStatusText.text = "+" + GlobalData.Instance.GameDefine.PracticeCharaStatusUserRankBonus; 
        }
    }
}
