// Stand-in for the Unity engine (Transform, RectTransform): a rect is in screen pixels from the bottom-left of its root, worked out from the parent's rect, the anchors and the offsets.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		
		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		
		public void SetParent (Transform _parent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = _parent;
			if (_parent != null) _parent.children.Add(this);
		}
		
		public Transform GetChild (int _index)
		{
			return children[_index];
		}
		
		public int GetSiblingIndex ()
		{
			return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		}
		
		public void SetSiblingIndex (int _index)
		{
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Mathf.Clamp(_index, 0, parentTransform.children.Count), this);
		}
	}
	
	public class RectTransform : Transform
	{
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		
		public Rect rect
		{
			get
			{
				Rect _parentRect = parentTransform is RectTransform ? (parentTransform as RectTransform).rect : new Rect();
				return Rect.MinMaxRect(
					_parentRect.x + _parentRect.width * anchorMin.x + offsetMin.x,
					_parentRect.y + _parentRect.height * anchorMin.y + offsetMin.y,
					_parentRect.x + _parentRect.width * anchorMax.x + offsetMax.x,
					_parentRect.y + _parentRect.height * anchorMax.y + offsetMax.y);
			}
		}
		
		//centre of the rect in screen pixels
		public Vector3 position
		{
			get { return rect.center; }
			set { Vector2 _shift = (Vector2) value - rect.center; offsetMin = offsetMin + _shift; offsetMax = offsetMax + _shift; }
		}
		
		//centre of the rect from the centre of the parent's rect
		public Vector3 localPosition
		{
			get { return rect.center - ParentCentre(); }
			set { position = (Vector2) value + ParentCentre(); }
		}
		
		private Vector2 ParentCentre ()
		{
			return parentTransform is RectTransform ? (parentTransform as RectTransform).rect.center : Vector2.zero;
		}
	}
}
