// Stand-in for the Unity engine's colliders and Physics2D (UnityEngine): boxes on objects and a 2D point test.
namespace UnityEngine
{
	public abstract class Collider : Behaviour
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract bool OverlapPoint(Vector2 point);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset { get; set; }
		public Vector2 size { get; set; } = Vector2.one;

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			Vector2 d = (Vector2)local - offset;
			return System.Math.Abs(d.x) <= size.x * 0.5f && System.Math.Abs(d.y) <= size.y * 0.5f;
		}
	}

	public static class Physics2D
	{
		// The first enabled collider of an active object that contains the world point.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (GameObject go in Host.AllObjects())
				if (go.activeInHierarchy)
					foreach (Collider2D c in go.GetComponents<Collider2D>())
						if (c.enabled && c.OverlapPoint(point))
							return c;
			return null;
		}
	}
}
