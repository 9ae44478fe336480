using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Allavo.View.Gadget
{
	/// <summary>
	/// 横方向に1ページずつ止まるスクロール (ドラッグ方向で前後のページへ移動)
	/// </summary>
	public class ScrollSnapSelector : ScrollRect, IBeginDragHandler, IEndDragHandler
	{
		public Action<int> OnSnapStart;
		public Action OnDragStart;

		private const float SNAP_SPEED = 4f;

		private int _pageNum = -1;
		private int _hIndex;
		private bool _isScrolling;
		private float _dragStartX;

		public int hIndex { get { return _hIndex; } }
		public bool IsScrolling { get { return _isScrolling; } }

		// InitPage が呼ばれていなければ content の子の数をページ数とする
		private int PageNum { get { return _pageNum >= 0 ? _pageNum : content.childCount; } }

		public void InitPage(int pageNum, int index)
		{
			_pageNum = pageNum;
			_hIndex = index;
			// Jumps straight to the page without animating or raising OnSnapStart.
			normalizedPosition = new Vector2(TargetPosition(), normalizedPosition.y);
		}

		public void ChangeHorizontalPositionByIndex(int index)
		{
			// Clamped to 0..PageNum-1. With no pages the result is 0.
			_hIndex = Math.Max(0, Math.Min(index, PageNum - 1));
			_isScrolling = true;
			if (OnSnapStart != null)
			{
				OnSnapStart(_hIndex);
			}
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);
			_dragStartX = content.anchoredPosition.x;
			if (OnDragStart != null)
			{
				OnDragStart();
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			float moved = content.anchoredPosition.x - _dragStartX;
			// Content moving left (negative x) means the next page. Any nonzero drag moves exactly
			// one page.
			ChangeHorizontalPositionByIndex(moved < 0f ? _hIndex + 1 : moved > 0f ? _hIndex - 1 : _hIndex);
		}

		private float TargetPosition()
		{
			// Five pages at index 2 give 2 / 4 = 0.5. One page or none gives 0.
			return PageNum > 1 ? (float)_hIndex / (PageNum - 1) : 0f;
		}

		private void Update()
		{
			if (!_isScrolling)
			{
				return;
			}
			float target = TargetPosition();
			float x = normalizedPosition.x;
			float step = Time.deltaTime * SNAP_SPEED;
			// Moves 4 normalized units per second and clamps at the target, so the exact equality
			// below ends the scroll.
			x = target > x ? Mathf.Min(x + step, target) : Mathf.Max(x - step, target);
			normalizedPosition = new Vector2(x, normalizedPosition.y);
			_isScrolling = x != target;
		}
	}
}
