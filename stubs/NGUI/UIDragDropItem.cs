// Stand-in for NGUI's UIDragDropItem: an item that is picked up by a drag, follows the pointer and is released where dropped.
using System.Collections.Generic;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	public Restriction restriction = Restriction.None;
	public bool interactable = true;

	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] protected Transform mParent;
	[System.NonSerialized] protected Collider mCollider;
	[System.NonSerialized] protected Collider2D mCollider2D;
	[System.NonSerialized] protected UIButton mButton;
	[System.NonSerialized] protected UIRoot mRoot;
	[System.NonSerialized] protected UIGrid mGrid;
	[System.NonSerialized] protected UITable mTable;
	[System.NonSerialized] protected UIDragScrollView mDragScrollView = null;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] protected bool mDragging = false;
	[System.NonSerialized] protected UICamera.MouseOrTouch mTouch;

	static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

	public static bool IsDragged(GameObject go)
	{
		foreach (UIDragDropItem drag in draggedItems)
			if (drag.gameObject == go)
				return true;
		return false;
	}

	protected virtual void Awake()
	{
		mTrans = transform;
		mCollider = gameObject.GetComponent<Collider>();
		mCollider2D = gameObject.GetComponent<Collider2D>();
	}

	protected virtual void OnDisable()
	{
		if (mDragging)
			StopDragging(UICamera.hoveredObject);
	}

	protected virtual void Start()
	{
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable)
			return;
		if (isPressed)
		{
			if (!mPressed)
			{
				mTouch = UICamera.currentTouch;
				mPressed = true;
			}
		}
		else if (mPressed && mTouch == UICamera.currentTouch)
		{
			mPressed = false;
			mTouch = null;
		}
	}

	protected virtual void OnDragStart()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch)
			return;
		if (restriction != Restriction.None)
		{
			Vector2 delta = mTouch.totalDelta;
			if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
				return;
			if (restriction == Restriction.Vertical && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				return;
			// This stub never starts a press-and-hold drag by itself, because no Update checks the
			// held press; NGUI starts dragging once the press has lasted its hold delay.
			if (restriction == Restriction.PressAndHold)
				return;
		}
		StartDragging();
	}

	public virtual void StartDragging()
	{
		if (!interactable || mDragging)
			return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!interactable || !mDragging || !enabled || mTouch != UICamera.currentTouch)
			return;
		OnDragDropMove(mRoot != null ? delta * mRoot.pixelSizeAdjustment : delta);
	}

	protected virtual void OnDragEnd()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch)
			return;
		StopDragging(UICamera.hoveredObject);
	}

	public void StopDragging(GameObject go)
	{
		if (mDragging)
		{
			mDragging = false;
			OnDragDropRelease(go);
		}
	}

	protected virtual void OnDragDropStart()
	{
		if (!draggedItems.Contains(this))
			draggedItems.Add(this);
		if (mDragScrollView != null)
			mDragScrollView.enabled = false;
		if (mButton != null)
			mButton.isEnabled = false;
		else if (mCollider != null)
			mCollider.enabled = false;
		else if (mCollider2D != null)
			mCollider2D.enabled = false;
		// In this stub the item stays under its own parent while dragged, whereas NGUI moves it
		// under UIDragDropRoot.root when one exists.
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null)
			tp.enabled = false;
		if (mTable != null)
			mTable.repositionNow = true;
		if (mGrid != null)
			mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += mTrans.InverseTransformDirection((Vector3)delta);
	}

	// Over a drop container the item goes under it (its reparentTarget), elsewhere back under the parent it was dragged from.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		foreach (UIDragScrollView d in GetComponentsInChildren<UIDragScrollView>())
			d.scrollView = null;
		if (mButton != null)
			mButton.isEnabled = true;
		else if (mCollider != null)
			mCollider.enabled = true;
		else if (mCollider2D != null)
			mCollider2D.enabled = true;
		UIDragDropContainer container = NGUITools.FindInParents<UIDragDropContainer>(surface);
		mTrans.parent = container == null ? mParent : container.reparentTarget != null ? container.reparentTarget : container.transform;
		mParent = mTrans.parent;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			NGUITools.MarkParentAsChanged(w);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mDragScrollView != null)
			Invoke("EnableDragScrollView", 0.001f);
		if (mTable != null)
			mTable.repositionNow = true;
		if (mGrid != null)
			mGrid.repositionNow = true;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd()
	{
		draggedItems.Remove(this);
	}

	void EnableDragScrollView()
	{
		if (mDragScrollView != null)
			mDragScrollView.enabled = true;
	}
}
