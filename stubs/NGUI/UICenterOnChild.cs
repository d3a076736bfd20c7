// Stand-in for NGUI's UICenterOnChild: springs the scroll view so that the child nearest the panel centre is centred.
using System.Collections.Generic;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	// Modified NGUI: how the centred child is aligned. The stand-in centres it in both cases.
	public enum Alignment
	{
		Automatic,
		AutomaticHalfIndent,
	}

	public float springStrength = 8f;
	public float nextPageThreshold = 0f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
	public Alignment aligmentAt = Alignment.Automatic;
	// Modified NGUI: while true, centring jumps to the child instead of springing there.
	public bool RecenterImmediatly = false;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void Start()
	{
		Recenter();
	}

	void OnEnable()
	{
		if (mScrollView)
		{
			mScrollView.centerOnChild = this;
			Recenter();
		}
	}

	void OnDisable()
	{
		if (mScrollView)
			mScrollView.centerOnChild = null;
	}

	bool FindScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			// With no UIScrollView above, the stub just returns false each time, whereas NGUI's
			// centring logs a warning and disables the component.
			if (mScrollView == null)
				return false;
			mScrollView.centerOnChild = this;
		}
		return mScrollView.panel != null;
	}

	public void Recenter()
	{
		if (!FindScrollView())
			return;
		Transform trans = transform;
		if (trans.childCount == 0)
			return;

		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Vector3 momentum = mScrollView.currentMomentum * mScrollView.momentumAmount;
		Vector3 moveDelta = UIScrollView.SpringDampen(ref momentum, 9f, 2f);
		Vector3 pickingPoint = panelCenter - moveDelta * 0.01f;

		UIGrid grid = GetComponent<UIGrid>();
		List<Transform> list = new List<Transform>();
		if (grid != null)
			list = grid.GetChildList();
		else
			for (int i = 0; i < trans.childCount; ++i)
				list.Add(trans.GetChild(i));

		float min = float.MaxValue;
		Transform closest = null;
		int index = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			if (!t.gameObject.activeInHierarchy)
				continue;
			float sqrDist = (t.position - pickingPoint).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
				index = i;
			}
		}

		if (nextPageThreshold > 0f && UICamera.currentTouch != null && mCenteredObject != null && closest != null && mCenteredObject.transform == list[index])
		{
			Vector3 totalDelta = transform.rotation * (Vector3)UICamera.currentTouch.totalDelta;
			float delta = mScrollView.movement == UIScrollView.Movement.Horizontal ? totalDelta.x :
				mScrollView.movement == UIScrollView.Movement.Vertical ? totalDelta.y : totalDelta.magnitude;
			bool wrap = GetComponent<UIWrapContent>() != null;
			if (delta > nextPageThreshold)
				closest = index > 0 ? list[index - 1] : wrap ? list[list.Count - 1] : list[0];
			else if (delta < -nextPageThreshold)
				closest = index < list.Count - 1 ? list[index + 1] : wrap ? list[0] : list[list.Count - 1];
		}

		CenterOn(closest, panelCenter);
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.cachedTransform;
			mCenteredObject = target.gameObject;
			Vector3 cp = panelTrans.InverseTransformPoint(target.position);
			Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
			Vector3 localOffset = cp - cc;
			if (!mScrollView.canMoveHorizontally)
				localOffset.x = 0f;
			if (!mScrollView.canMoveVertically)
				localOffset.y = 0f;
			localOffset.z = 0f;
			if (RecenterImmediatly)
			{
				mScrollView.DisableSpring();
				mScrollView.MoveRelative(-localOffset);
				if (onFinished != null)
					onFinished();
			}
			else
				SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
		}
		else
			mCenteredObject = null;
		if (onCenter != null)
			onCenter(mCenteredObject);
	}

	public void CenterOn(Transform target)
	{
		if (!FindScrollView())
			return;
		Vector3[] corners = mScrollView.panel.worldCorners;
		CenterOn(target, (corners[2] + corners[0]) * 0.5f);
	}
}
