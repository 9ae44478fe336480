/*
 * One row of the position-edit character list: it shows a character's stats and icon and serves as
 * a drag source onto field slots. Drag events go to the shared PositionEditView, which owns the
 * dragged visual. On release, a DropFieldPosition under the pointer gets OnDropChara(false),
 * marking the source as the list. SetCharaDragActive gates all three handlers and shows the lock
 * overlay while dragging is off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	using Domain.Core;

	/// <summary>
	/// ポジション変更のキャラ一覧の1人 (ステータス表示、フィールドへのドラッグ元)
	/// </summary>
	public class CharaStatusView : ViewMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] private Image _iconImage;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _shootText;
		[SerializeField] private Text _dribbleText;
		[SerializeField] private Text _passText;
		[SerializeField] private Text _defenseText;
		// フィールドに配置済み (ドラッグ不可) の表示
		[SerializeField] private GameObject _lockObject;

		private int _charaId;
		private bool _isDragActive;
		private PositionEditView _positionEditView;
		private RectTransform _canvasRect;
		private Camera _uiCamera;

		public void Initialize(int charaId, PositionEditView positionEditView, RectTransform canvasRect, Camera uiCamera)
		{
			_charaId = charaId;
			_positionEditView = positionEditView;
			_canvasRect = canvasRect;
			_uiCamera = uiCamera;

			var chara = GlobalData.Instance.CharaList.GetChara(charaId);
			_nameText.text = chara.Name;
			_shootText.text = chara.Shoot.ToString();
			_dribbleText.text = chara.Dribble.ToString();
			_passText.text = chara.Pass.ToString();
			_defenseText.text = chara.Defense.ToString();
			_iconImage.sprite = positionEditView.GetCharaIconSprite(charaId);
			// New rows start draggable, with the lock overlay hidden.
			SetCharaDragActive(true);
		}

		public int GetCharaId()
		{
			return _charaId;
		}

		public void SetCharaDragActive(bool active)
		{
			_isDragActive = active;
			_lockObject.SetActive(!active);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			if (!_isDragActive)
			{
				return;
			}
			_positionEditView.SetDragChara(_charaId, _iconImage.sprite);
			// Field 0 here, where a slot passes its own _fieldId.
			_positionEditView.SetDragField(0);
			_positionEditView.InitDraggingObject(_iconImage.sprite, transform.position, _iconImage.rectTransform.sizeDelta);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!_isDragActive)
			{
				return;
			}
			Vector2 localPoint;
			// Converts the screen pointer into local coordinates of the canvas rectangle through
			// the UI camera; the result goes to PositionEditView.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, eventData.position, _uiCamera, out localPoint);
			_positionEditView.UpdateDraggingObject(localPoint, transform.position, _canvasRect.sizeDelta.x);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!_isDragActive)
			{
				return;
			}
			DropFieldPosition target = DropFieldPosition.GetDropTarget(eventData);
			// With no slot under the pointer nothing is dropped, but the dragged visual is still
			// ended.
			if (target != null)
			{
				target.OnDropChara(false);
			}
			_positionEditView.EndDraggingObject();
		}
	}
}
