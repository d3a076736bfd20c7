// Stand-in for NGUI's UIGrid: lays its children out in cells of a fixed size, row by row or column by column.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public System.Comparison<Transform> onCustomSort;

	public bool repositionNow
	{
		set
		{
			if (value)
				enabled = true;
		}
	}

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if ((!hideInactive || t.gameObject.activeSelf) && !UIDragDropItem.IsDragged(t.gameObject))
				list.Add(t);
		}
		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic)
				list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal)
				list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical)
				list.Sort(SortVertical);
			else if (onCustomSort != null)
				list.Sort(onCustomSort);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform trans)
	{
		return GetChildList().IndexOf(trans);
	}

	public static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}

	public static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	public static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0)
					pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0)
					pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else
				pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, pos.z) : new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			// The position is set directly from the grid origin, whereas NGUI's grid also offsets
			// the layout by its pivot, can spring children there when animating smoothly, and
			// afterwards calls onReposition.
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
