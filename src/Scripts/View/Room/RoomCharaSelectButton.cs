/*
 * Sets up one character selection button. Setup shows the name and loads the bust image through
 * GameAssetManager, which sets the sprite in a callback. It then either wires the click to report
 * the character id, or disables the button and shows the no-room marker.
 */
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Amazing.Unity;

namespace Allavo.View.Room
{
	public class RoomCharaSelectButton : MonoBehaviour
	{

		[SerializeField] private Button 	_button		= null;
		[SerializeField] private Image 		_charaImage	= null;
		[SerializeField] private Text 		_charaNameText	= null;

		[SerializeField] private GameObject _noRoomObj		= null;

		private int _charaId							= -1;

		public void Setup(int charaId, string charaName, bool isFind, System.Action<int> onButtonCallBack)
		{
			_charaId = charaId;

			_charaNameText.text = charaName;

			GameAssetManager gam = SingletonMonoBehaviour<GameAssetManager>.CreateInstance();
			// The sprite is assigned inside the load callback, so the image can appear after Setup
			// has returned.
			gam.LoadCharaBustupImage(_charaId, (sprite)=>{
				_charaImage.sprite = sprite;
			});

			if(isFind)
			{
				// The listener reads the _charaId field when clicked, so it reports the id stored
				// at that moment. Each Setup call with isFind true adds another listener.
				_button.onClick.AddListener(()=>{
					onButtonCallBack(_charaId);
				});
			}
			else
			{
				_button.enabled = false;
				_noRoomObj.SetActive(true);
			}

			gameObject.SetActive(true);

		}

	}
}
