/*
 * Shows or hides this button bar and its two child groups based on the room mode. Item, install
 * and interior modes hide the bar and show the edit group. Up-area editing shows the bar with only
 * the up-area group. Every other mode shows the bar with the edit group. Each SetActive call is
 * made only when the state would actually change.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazing;

namespace Allavo.View.Room
{
	public class RoomButtonController : MonoBehaviour
	{
		[SerializeField] private GameObject _editGroupObj  		= null;
		[SerializeField] private GameObject _upAreaGroup		= null;

		public void DisplayUpdate(RoomView.RoomMode mode)
		{
			switch(mode)
			{
				case RoomView.RoomMode.Item:
				case RoomView.RoomMode.Install:
				case RoomView.RoomMode.Interior:
				case RoomView.RoomMode.UpAreaItem:
				case RoomView.RoomMode.UpAreaInstall:
					if(gameObject.activeSelf){gameObject.SetActive(false);}
					if(!_editGroupObj.activeSelf){_editGroupObj.SetActive(true);}
					if(_upAreaGroup.activeSelf){_upAreaGroup.SetActive(false);}
					break;
				case RoomView.RoomMode.UpAreaEdit:
					if(!gameObject.activeSelf){gameObject.SetActive(true);}
					if(_editGroupObj.activeSelf){_editGroupObj.SetActive(false);}
					if(!_upAreaGroup.activeSelf){_upAreaGroup.SetActive(true);}
					break;
				default:
					if(!gameObject.activeSelf){gameObject.SetActive(true);}
					if(!_editGroupObj.activeSelf){_editGroupObj.SetActive(true);}
					if(_upAreaGroup.activeSelf){_upAreaGroup.SetActive(false);}
					break;
			}
		}

	}
}
