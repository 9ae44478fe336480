/*
 * Lets the map's top screen enable or disable its character and costume buttons independently;
 * each method only sets the interactable flag of its own serialized button, which must be assigned
 * in the Inspector.
 */
namespace Allavo.View.AllavoMap
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Amazing.Unity;
    using Allavo.Domain.AllavoMap;
    using Allavo.Domain.Core;
    using Allavo.Core;
    using UniRx;
    using Amazing;

    class AllavoMapTopView : ViewMonoBehaviour
    {
        [SerializeField] Button _allavoMapCharaButton;
        [SerializeField] Button _allavoMapCostumeButton;        

        public void SetInteractableAllavoMapCharaButton(bool v)
        {
            _allavoMapCharaButton.interactable = v;
        }

        public void SetInteractableAllavoMapCostumeButton(bool v)
        {
            _allavoMapCostumeButton.interactable = v;
        }

    }
}
