// Stand-in for NGUI's SpringPanel: springs a scroll view's panel towards a target position with the frame clock.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	UIScrollView mDrag;

	void Start()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
		mTrans = transform;
	}

	void Update()
	{
		float delta = RealTime.deltaTime;
		bool trigger = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = Vector3.Lerp(before, target, SpringLerp(strength, delta));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		mTrans.localPosition = after;
		Vector3 offset = after - before;
		Vector2 cr = mPanel.clipOffset;
		cr.x -= offset.x;
		cr.y -= offset.y;
		mPanel.clipOffset = cr;
		if (mDrag != null)
			mDrag.UpdateScrollbars(false);
		// NGUI also sets SpringPanel.current to this panel while onFinished runs; this stub has no
		// current.
		if (trigger && onFinished != null)
			onFinished();
	}

	// NGUIMath.SpringLerp: the share of the way covered in deltaTime, stepped per millisecond.
	static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
			deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i)
			cumulative = Mathf.Lerp(cumulative, 1f, step);
		return cumulative;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
