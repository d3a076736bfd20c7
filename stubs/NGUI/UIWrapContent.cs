// Stand-in for NGUI's UIWrapContent: keeps a scroll view's children in a loop, moving those that leave one side to the other.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool cullContent = true;
	public bool hideInactive = false;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null)
			mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
	}

	protected virtual void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
			return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i)
		{
			Transform t = mTrans.GetChild(i);
			if (hideInactive && !t.gameObject.activeInHierarchy)
				continue;
			mChildren.Add(t);
		}
		mChildren.Sort(mHorizontal ? (System.Comparison<Transform>)UIGrid.SortHorizontal : UIGrid.SortVertical);
		for (int i = 0; i < mChildren.Count; ++i)
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null)
			return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal)
			mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical)
			mHorizontal = false;
		else
			return false;
		return true;
	}

	/// <summary>
	/// NGUI's UIWrapContent also calls onInitializeItem for each child it moves and keeps wrapping
	/// within minIndex and maxIndex; this stub has neither, so a wrapped child is only moved and
	/// keeps its old content.
	/// </summary>
	public virtual void WrapContent()
	{
		if (mPanel == null)
			return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i)
			corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float ext2 = extents * 2f;
		int axis = mHorizontal ? 0 : 1;
		float min = (mHorizontal ? corners[0].x : corners[0].y) - itemSize;
		float max = (mHorizontal ? corners[2].x : corners[2].y) + itemSize;
		foreach (Transform t in mChildren)
		{
			Vector3 pos = t.localPosition;
			float distance = pos[axis] - center[axis];
			if (distance < -extents)
			{
				pos[axis] += ext2;
				t.localPosition = pos;
			}
			else if (distance > extents)
			{
				pos[axis] -= ext2;
				t.localPosition = pos;
			}
			distance = pos[axis] - center[axis];
			if (cullContent)
			{
				distance += (mHorizontal ? mPanel.clipOffset.x - mTrans.localPosition.x : mPanel.clipOffset.y - mTrans.localPosition.y);
				bool pressed = UICamera.currentTouch != null && UICamera.currentTouch.pressed == t.gameObject;
				if (!pressed)
					t.gameObject.SetActive(distance > min && distance < max);
			}
		}
		mScroll.restrictWithinPanel = false;
	}
}
