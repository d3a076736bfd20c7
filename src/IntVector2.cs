/*
 * Integer pair arithmetic; each operation or conversion that starts from floats rounds every
 * coordinate to the nearest whole number.
 */
using UnityEngine;

// A pair of whole numbers: texture segment sizes and offsets, field sizes in pieces.
public struct IntVector2
{
	public int x;
	public int y;

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Product of the two coordinates, e.g. (4, 3) gives 12.
	/// </summary>
	public int square
	{
		get { return x * y; }
	}

	public static IntVector2 operator +(IntVector2 a, IntVector2 b)
	{
		return new IntVector2(a.x + b.x, a.y + b.y);
	}

	public static IntVector2 operator -(IntVector2 a, IntVector2 b)
	{
		return new IntVector2(a.x - b.x, a.y - b.y);
	}

	/// <summary>
	/// Each coordinate is scaled, then rounded by Mathf.RoundToInt, which sends halves to the even
	/// number: (3, 5) * 0.5f gives (1.5, 2.5) and then (2, 2).
	/// </summary>
	public static IntVector2 operator *(IntVector2 a, float f)
	{
		return new IntVector2(Mathf.RoundToInt(a.x * f), Mathf.RoundToInt(a.y * f));
	}

	public static explicit operator IntVector2(Vector2 v)
	{
		return new IntVector2(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
	}

	public static explicit operator IntVector2(GameFieldSize size)
	{
		return new IntVector2(size.Xcount, size.Ycount);
	}
}
