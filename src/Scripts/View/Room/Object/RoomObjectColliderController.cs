/*
 * Keeps a room object's serialized colliders, hit-area renderers and touch and up area transforms.
 * Awake gives every hit-area renderer one material loaded from Resources, and SetHitAreaMaterial
 * can later replace it. SetReverse mirrors the object and its touch area horizontally.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Allavo.View.Room.Object
{
	public class RoomObjectColliderController : MonoBehaviour
	{
		[SerializeField]
		private Collider2D[] _colliderArray;

		[SerializeField]
		private List<MeshRenderer> _hitAreaList;

		[SerializeField]
		private Transform _touchAreaTransform; 

		[SerializeField]
		private Transform _upAreaTransform; 

		/// <summary>
		/// Gets the collider array.
		/// </summary>
		/// <value>The collider array.</value>
		public Collider2D[] ColliderArray{ get { return _colliderArray; } }

		/// <summary>
		/// Gets the hit area list.
		/// </summary>
		/// <value>The hit area list.</value>
		public List<MeshRenderer> HitAreaList{ get { return _hitAreaList; } }

		/// <summary>
		/// The up area is optional, and its presence is judged only by whether the reference is
		/// assigned.
		/// </summary>
		public bool IsExistUpArea { get { return _upAreaTransform != null; } }

		void Awake()
		{
			Material material = (Material)Resources.Load("Materials/AreaHole");
			int count = _hitAreaList.Count;
			for (int i = 0; i < count; i++) {
				_hitAreaList [i].material = material;
			}
		}

		/// <summary>
		/// Sets the hit area material.
		/// </summary>
		/// <param name="material">Material.</param>
		public void SetHitAreaMaterial(Material material)
		{
			int count = _hitAreaList.Count;
			for (int i = 0; i < count; i++) {
				_hitAreaList [i].material = material;
			}
		}

		public void SetReverse(bool isReverse)
		{
			Vector3 scale = transform.localScale;
			// The sign is forced rather than toggled, so repeated calls give the same result: an x
			// of -2 becomes 2 when not reversed and -2 when reversed.
			scale.x = Mathf.Abs(scale.x) * (isReverse ? -1.0f : 1.0f);
			transform.localScale = scale;
			// The touch area gets the same forced sign, so this reference must be assigned before
			// SetReverse is called.
			scale = _touchAreaTransform.localScale;
			scale.x = Mathf.Abs (scale.x) * (isReverse ? -1.0f : 1.0f);
			_touchAreaTransform.localScale = scale;
		}
	}
}
