/*
 * Holds a pop-up with one return button whose label and click action are set by the caller;
 * setting the callback removes any listener added before, so only the latest action runs.
 */
using Allavo.View.Gadget;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Allavo.View.Clubroom
{
    public class ScenarioSkipPopUpWindowView : PopUpWindow
    {
        [SerializeField]
        private Button _returnButton;

        [SerializeField]
        private Text _returnText;

        public void SetReturnButtonCallback(UnityAction callback)
        {
            _returnButton.onClick.RemoveAllListeners();
            _returnButton.onClick.AddListener(callback);
        }

        public void SetReturnButtonText(string text)
        {
            _returnText.text = text;
        }
    }
}
