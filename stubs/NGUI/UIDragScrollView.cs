// Stand-in for NGUI's UIDragScrollView: passes presses and drags on its object to the scroll view above it.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	// Optional in NGUI (null: none, or found at run time), so the prefab stand-in leaves it empty.
	[System.NonSerialized] public UIScrollView scrollView;

	Transform mTrans;
	UIScrollView mScroll;
	bool mAutoFind = false;
	bool mStarted = false;

	void OnEnable()
	{
		mTrans = transform;
		if (mStarted && (mAutoFind || mScroll == null))
			FindScrollView();
	}

	void Start()
	{
		mStarted = true;
		FindScrollView();
	}

	void FindScrollView()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);
		if (scrollView == null || (mAutoFind && sv != scrollView))
		{
			scrollView = sv;
			mAutoFind = true;
		}
		else if (scrollView == sv)
			mAutoFind = true;
		mScroll = scrollView;
	}

	protected virtual void OnPress(bool pressed)
	{
		if (mAutoFind && mScroll != scrollView)
		{
			mScroll = scrollView;
			mAutoFind = false;
		}
		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);
			if (!pressed && mAutoFind)
			{
				scrollView = NGUITools.FindInParents<UIScrollView>(mTrans);
				mScroll = scrollView;
			}
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this))
			scrollView.Drag();
	}
}
