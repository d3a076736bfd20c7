// Stand-in for the Unity engine's colliders and Physics2D (UnityEngine): boxes in world space and a 2D point test.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Behaviour
	{
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 half = size * 0.5f;
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z)));
				return b;
			}
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract Bounds bounds { get; }
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset { get; set; }
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector2 half = size * 0.5f;
				var b = new Bounds(transform.TransformPoint(offset - half), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(offset + half));
				b.Encapsulate(transform.TransformPoint(offset + new Vector2(half.x, -half.y)));
				b.Encapsulate(transform.TransformPoint(offset + new Vector2(-half.x, half.y)));
				Vector3 c = b.center;
				c.z = transform.position.z;
				b.center = c;
				b.extents = new Vector3(b.extents.x, b.extents.y, 0f);
				return b;
			}
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			Vector2 d = (Vector2)local - offset;
			return System.Math.Abs(d.x) <= size.x * 0.5f && System.Math.Abs(d.y) <= size.y * 0.5f;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<Collider2D>();
			foreach (GameObject go in Host.AllObjects())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Collider2D c in go.GetComponents<Collider2D>())
						if (c.enabled && c.OverlapPoint(point))
							hits.Add(c);
			return hits.ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D[] hits = OverlapPointAll(point, layerMask);
			return hits.Length > 0 ? hits[0] : null;
		}
	}
}
