/*
 * Writes the event point total into a text field using the #,0 pattern, which inserts thousands
 * separators.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;
using AssetBundles;
using Allavo.Scene;

namespace Allavo.View.EventMap
{
	class EventMapPointView : ViewMonoBehaviour
	{
		[SerializeField]
		private Text	_eventMapPointText;					// イベントPT

		public void UpdateEMP(int emp)
		{
			_eventMapPointText.SetText( "{0:#,0}", emp );
		}
	}
}
