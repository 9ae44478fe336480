/*
 * Fills one reward row with the reward's name and its count after ×, both taken from the given
 * RewardObject.
 */
using UnityEngine;
using UnityEngine.UI;

using Allavo.Domain.Core;

namespace Allavo.View.Challenge
{
    public class ChallengeReceiveItemView : MonoBehaviour
    {
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Text _numText;

        public void SetItemData(RewardObject reward)
        {
            _nameText.text = reward.GetObjectName();
            _numText.text = string.Format("×{0}", reward.GetObjectNum());
        }
    }
}
