/*
 * Holds a room's floor, wall and window images together with the item id shown in each, so callers
 * can read back both the id and the sprite. Each Set*Image call stores the id together with the
 * sprite, and the color setters tint the images separately. The OnSelect handlers show exactly one
 * of the three selection frames.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Room
{
	/// <summary>
	/// 部屋の内装（床・壁・窓）の表示
	/// </summary>
	public class RoomInteriorController : MonoBehaviour
	{
		[SerializeField] private Image _floorImage;
		[SerializeField] private Image _wallImage;
		[SerializeField] private Image _windowImage;
		/// <summary>選択中の内装の枠</summary>
		[SerializeField] private GameObject _floorSelectFrame;
		[SerializeField] private GameObject _wallSelectFrame;
		[SerializeField] private GameObject _windowSelectFrame;

		/// <summary>
		/// Changed only through the matching Set*Image call, so each id stays paired with the
		/// sprite set alongside it.
		/// </summary>
		public int FloorItemId { get; private set; }
		public int WallItemId { get; private set; }
		public int WindowItemId { get; private set; }

		public void Display()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetFloorImage(int itemId, Sprite sprite)
		{
			FloorItemId = itemId;
			_floorImage.sprite = sprite;
		}

		public void SetWallImage(int itemId, Sprite sprite)
		{
			WallItemId = itemId;
			_wallImage.sprite = sprite;
		}

		public void SetWindowImage(int itemId, Sprite sprite)
		{
			WindowItemId = itemId;
			_windowImage.sprite = sprite;
		}

		public Sprite GetFloorImage()
		{
			return _floorImage.sprite;
		}

		public Sprite GetWallImage()
		{
			return _wallImage.sprite;
		}

		public Sprite GetWindowImage()
		{
			return _windowImage.sprite;
		}

		public void SetFloorImageColor(Color color)
		{
			// Tinting is separate from the sprite; setting a new image keeps the current color.
			_floorImage.color = color;
		}

		public void SetWallImageColor(Color color)
		{
			_wallImage.color = color;
		}

		public void SetWindowImageColor(Color color)
		{
			_windowImage.color = color;
		}

		public void OnSelectFloor()
		{
			// Each handler turns one frame on and the other two off. After any handler, exactly
			// one frame is visible; before that, the frames keep their scene state.
			SetSelectFrame(true, false, false);
		}

		public void OnSelectWall()
		{
			SetSelectFrame(false, true, false);
		}

		public void OnSelectWindow()
		{
			SetSelectFrame(false, false, true);
		}

		private void SetSelectFrame(bool isFloor, bool isWall, bool isWindow)
		{
			_floorSelectFrame.SetActive(isFloor);
			_wallSelectFrame.SetActive(isWall);
			_windowSelectFrame.SetActive(isWindow);
		}
	}
}
