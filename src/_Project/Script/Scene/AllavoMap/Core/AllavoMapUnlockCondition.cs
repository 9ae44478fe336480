/*
 * Shows one unlock condition: UpdateUnlockCondition makes the row visible, shows the check mark
 * and clear label only when the condition is met, and always replaces the detail text.
 */
namespace Allavo.View.AllavoMap
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Amazing.Unity;
    using Allavo.Domain.Core;
    using Allavo.Domain.AllavoMap;
    using UniRx;

    class AllavoMapUnlockCondition : ViewMonoBehaviour
    {
        [SerializeField] Image _checkMarkImage;
        [SerializeField] Text _unlockConditionClearText;
        [SerializeField] Text _unlockConditionDetail;

        public void UpdateUnlockCondition(bool isUnlock, string detailText)
        {            
            // The row activates itself on every call, so a hidden row reappears as soon as it is
            // updated.
            gameObject.SetActive(true);
            if (isUnlock)
            {
                _checkMarkImage.gameObject.SetActive(true);
                _unlockConditionClearText.gameObject.SetActive(true);
            }
            else
            {
                _checkMarkImage.gameObject.SetActive(false);
                _unlockConditionClearText.gameObject.SetActive(false);
            }
            _unlockConditionDetail.SetText(detailText);
        }
    }
}
