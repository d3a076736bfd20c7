// Stand-in for NGUI's UITable: lays its children out in columns, each cell as large as its widgets' bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || NGUITools.GetActive(t.gameObject))
				list.Add(t);
		}
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic)
				list.Sort(UIGrid.SortByName);
			else if (sorting == Sorting.Horizontal)
				list.Sort(UIGrid.SortHorizontal);
			else if (sorting == Sorting.Vertical)
				list.Sort(UIGrid.SortVertical);
			else if (onCustomSort != null)
				list.Sort(onCustomSort);
			else
				list.Sort(UIGrid.SortByName);
		}
		return list;
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void LateUpdate()
	{
		if (mReposition)
			Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		// Unlike NGUI, no onReposition callback follows and there is no keepWithinPanel
		// restriction.
		mReposition = false;
		List<Transform> children = GetChildList();
		if (children.Count > 0)
			RepositionVariableSize(children);
	}

	// Cells are aligned to their top left corner, as NGUI's default cell alignment does.
	protected void RepositionVariableSize(List<Transform> children)
	{
		float xOffset = 0;
		float yOffset = 0;
		int cols = columns > 0 ? children.Count / columns + 1 : 1;
		int rows = columns > 0 ? columns : children.Count;
		Bounds[,] bounds = new Bounds[cols, rows];
		Bounds[] boundsRows = new Bounds[rows];
		Bounds[] boundsCols = new Bounds[cols];
		int x = 0;
		int y = 0;
		foreach (Transform t in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);
			Vector3 scale = t.localScale;
			Vector3 lo = Vector3.Scale(b.min, scale), hi = Vector3.Scale(b.max, scale);
			b = new Bounds((lo + hi) * 0.5f, hi - lo);
			bounds[y, x] = b;
			boundsRows[x].Encapsulate(b);
			boundsCols[y].Encapsulate(b);
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
			}
		}

		x = 0;
		y = 0;
		foreach (Transform t in children)
		{
			Bounds b = bounds[y, x];
			Bounds br = boundsRows[x];
			Bounds bc = boundsCols[y];
			Vector3 pos = t.localPosition;
			pos.x = xOffset + b.extents.x - b.center.x + padding.x;
			if (direction == Direction.Down)
				pos.y = -yOffset - b.extents.y - b.center.y - padding.y;
			else
				pos.y = yOffset + b.extents.y - b.center.y - (b.max.y - b.min.y - bc.max.y + bc.min.y) + padding.y;
			xOffset += br.size.x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
				xOffset = 0f;
				yOffset += bc.size.y + padding.y * 2f;
			}
		}
	}
}
