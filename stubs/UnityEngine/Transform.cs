// Stand-in for the Unity engine's Transform (UnityEngine): hierarchy, sibling order and local/world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentValue))
				return;
			if (!ReferenceEquals(parent, null) && parent.IsChildOf(this))
			{
				Debug.LogError("Cannot make " + name + " a child of its own descendant " + parent.name);
				return;
			}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Relink(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = ReferenceEquals(parent, null) ? scale : Divide(scale, parent.lossyScale);
			}
			Host.Sync(gameObject);
		}

		internal void Relink(Transform parent)
		{
			if (ReferenceEquals(parentValue, null))
				Host.roots.Remove(gameObject);
			else
				parentValue.children.Remove(this);
			parentValue = parent;
			if (!ReferenceEquals(parent, null))
				parent.children.Add(this);
			else if (!gameObject.isAssetRoot && !gameObject.destroyed)
				Host.roots.Add(gameObject);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Transform root
		{
			get { return ReferenceEquals(parentValue, null) ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the list here, where
			// Unity throws a UnityException instead.
			return children[index];
		}

		List<Transform> Siblings()
		{
			if (!ReferenceEquals(parentValue, null))
				return parentValue.children;
			return Host.roots.ConvertAll(go => go.transform);
		}

		public int GetSiblingIndex()
		{
			return Siblings().IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (ReferenceEquals(parentValue, null))
			{
				if (Host.roots.Remove(gameObject))
					Host.roots.Insert(Mathf.Clamp(index, 0, Host.roots.Count), gameObject);
				return;
			}
			parentValue.children.Remove(this);
			parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (ReferenceEquals(t, null))
					return null;
			}
			return t;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.SetParent(null, true);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; !ReferenceEquals(t, null); t = t.parentValue)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentValue, null) ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = ReferenceEquals(parentValue, null) ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentValue, null) ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = ReferenceEquals(parentValue, null) ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(parentValue, null) ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, point);
			return ReferenceEquals(parentValue, null) ? v : parentValue.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = ReferenceEquals(parentValue, null) ? point : parentValue.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
