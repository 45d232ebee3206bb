// Stand-in for Unity's Transform and RectTransform (UnityEngine): parent and children, local and world position
// through the parents' positions and scales (rotation is kept but does not move children), scale, euler angles;
// a RectTransform's anchoredPosition is its local x and y.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 local;
		private Vector3 scale = Vector3.one;
		private Vector3 euler;

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		internal Vector3 localEulerAngles { get { return euler; } set { euler = value; } }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? local : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, local); }
			set { local = parentTransform == null ? value : Vector3.Divide(value - parentTransform.position, parentTransform.lossyScale); }
		}

		public Vector3 eulerAngles
		{
			get { return parentTransform == null ? euler : parentTransform.eulerAngles + euler; }
			set { euler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		public Transform parent { get { return parentTransform; } }
		internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			bool was = owner.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Runtime.roots.Remove(owner);
			parentTransform = parent;
			if (parent != null) parent.children.Add(this);
			else if (!owner.prefab) Runtime.roots.Add(owner);
			if (worldPositionStays)
			{
				position = world;
				scale = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
			}
			Runtime.ActivationChanged(owner, was);
		}

		internal void ReplaceWith(Transform other)
		{
			other.owner = owner;
			other.parentTransform = parentTransform;
			other.children.AddRange(children);
			other.local = local;
			other.scale = scale;
			other.euler = euler;
			foreach (Transform child in children) child.parentTransform = other;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			owner.components[owner.components.IndexOf(this)] = other;
			owner.transformComponent = other;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
