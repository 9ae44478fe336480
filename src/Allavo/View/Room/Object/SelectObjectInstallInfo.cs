/*
 * Shows whether the object being placed can go where it is now, using an OK or NG icon and a
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Room.Object
{
	/// <summary>
	/// 調整中のオブジェクトを今の位置に置けるかを表示する
	/// </summary>
	public class SelectObjectInstallInfo : MonoBehaviour
	{
		[SerializeField] private GameObject _okIcon;
		[SerializeField] private GameObject _ngIcon;
		[SerializeField] private Text _infoText;

		public void DisplayUpdate(bool isOnArea, bool isOnObj, bool isFloorObject)
		{
			// Placing needs both a valid area and no overlap. When the object is outside the area,
			// that message wins over the overlap message, and its wording depends on floor versus
			// wall objects.
			bool isCanInstall = isOnArea && !isOnObj;
			_okIcon.SetActive(isCanInstall);
			_ngIcon.SetActive(!isCanInstall);
			if (isCanInstall)
			{
				_infoText.text = "ここに置けます";
			}
			else if (!isOnArea)
			{
				_infoText.text = isFloorObject ? "床の上に置いてください" : "壁に掛けてください";
			}
			else
			{
				_infoText.text = "他の物と重なっています";
			}
			// Every update also shows the panel, so Hide is the only way it goes away.
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
