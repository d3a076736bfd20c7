// Stand-in for NGUI's UIDragObject: moves its target by the pointer's movement while dragged.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	// Optional in NGUI (null: none, or found at run time), so the prefab stand-in leaves it empty.
	[System.NonSerialized] public Transform target;
	public Vector3 dragMovement = Vector3.one;

	Vector3 mLastPos;
	bool mPressed = false;
	bool mStarted = false;

	void OnPress(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || target == null)
			return;
		mPressed = pressed;
		if (pressed && UICamera.currentCamera != null)
		{
			mStarted = false;
			mLastPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (!mPressed || !enabled || !NGUITools.GetActive(gameObject) || target == null || UICamera.currentCamera == null)
			return;
		Vector3 currentPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
		Vector3 offset = currentPos - mLastPos;
		mLastPos = currentPos;
		if (!mStarted)
		{
			mStarted = true;
			offset = Vector3.zero;
		}
		if (offset.x != 0f || offset.y != 0f)
		{
			offset = target.InverseTransformDirection(offset);
			offset.Scale(dragMovement);
			offset = target.TransformDirection(offset);
		}
		target.position += offset;
	}
}
