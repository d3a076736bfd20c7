using UnityEngine;

public static class Vector2Extensions
{
	// Turned counterclockwise by the angle in degrees.
	public static Vector2 Rotate(this Vector2 v, float degrees)
	{
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad), cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}
}
