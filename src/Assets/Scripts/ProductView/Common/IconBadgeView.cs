/*
 * Displays a badge count by writing the given string into its Text field.
 */
using Amazing;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
    public class IconBadgeView : ViewMonoBehaviour
    {
        [SerializeField]
        private Text _numText;

        public void SetText(string text)
        {
            _numText.text = text;
        }
    }
}
