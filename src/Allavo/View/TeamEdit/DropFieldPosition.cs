/*
 * One field or bench slot in position edit: a drop target for characters and a drag source toward
 * other slots. OnDropChara reports the slot's current character, field id and sprite to
 * PositionEditView. It uses OnCharaFieldChange for slot-to-slot moves and OnCharaDrop for drops
 * from the list, and passes ChangeChara so the view can set the new occupant.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	/// <summary>
	/// ポジション変更のフィールド (ベンチ含む) の1枠。キャラのドロップ先で、別の枠へのドラッグ元
	/// </summary>
	public class DropFieldPosition : ViewMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private PositionEditView _positionEditView;
		[SerializeField] private Image _charaImage;

		private int _charaId;
		private int _fieldId;
		private RectTransform _canvasRect;
		private Camera _uiCamera;

		public void Initialize(int charaId, int fieldId, Sprite charaSprite, RectTransform canvasRect, Camera uiCamera)
		{
			_fieldId = fieldId;
			_canvasRect = canvasRect;
			_uiCamera = uiCamera;
			SetCharaChange(charaId, charaSprite);
		}

		public void SetCharaChange(int charaId, Sprite sprite)
		{
			_charaId = charaId;
			_charaImage.sprite = sprite;
		}

		/// <summary>
		/// ドラッグ中のキャラがこの枠の上で離された (isFromField: ドラッグ元が別の枠)
		/// </summary>
		public void OnDropChara(bool isFromField)
		{
			if (isFromField)
			{
				_positionEditView.OnCharaFieldChange(_charaId, _fieldId, _charaImage.sprite, ChangeChara);
			}
			else
			{
				_positionEditView.OnCharaDrop(_charaId, _fieldId, _charaImage.sprite, ChangeChara);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// A character id of 0 or less marks an empty slot, which cannot be dragged; all three
			// drag handlers check it.
			if (_charaId <= 0)
			{
				return;
			}
			_positionEditView.SetDragChara(_charaId, _charaImage.sprite);
			_positionEditView.SetDragField(_fieldId);
			_positionEditView.InitDraggingObject(_charaImage.sprite, transform.position, _charaImage.rectTransform.sizeDelta);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (_charaId <= 0)
			{
				return;
			}
			Vector2 localPoint;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, eventData.position, _uiCamera, out localPoint);
			_positionEditView.UpdateDraggingObject(localPoint, transform.position, _canvasRect.sizeDelta.x);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (_charaId <= 0)
			{
				return;
			}
			DropFieldPosition target = GetDropTarget(eventData);
			// Releasing over the same slot drops nothing.
			if (target != null && target != this)
			{
				target.OnDropChara(true);
			}
			_positionEditView.EndDraggingObject();
		}

		/// <summary>
		/// ドラッグを離した位置の枠
		/// </summary>
		public static DropFieldPosition GetDropTarget(PointerEventData eventData)
		{
			// Uses the object the pointer last entered and only that object's own component, so a
			// slot found only on a parent does not count.
			return eventData.pointerEnter == null ? null : eventData.pointerEnter.GetComponent<DropFieldPosition>();
		}

		private void ChangeChara(int charaId)
		{
			// The new occupant's sprite is looked up by id from PositionEditView.
			SetCharaChange(charaId, _positionEditView.GetCharaIconSprite(charaId));
		}
	}
}
