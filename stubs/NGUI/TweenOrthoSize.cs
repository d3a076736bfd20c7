// Stand-in for NGUI's TweenOrthoSize: tweens a camera's orthographic size.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	Camera mCam;

	public float value
	{
		get
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			return mCam.orthographicSize;
		}
		set
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			mCam.orthographicSize = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenOrthoSize Begin(GameObject go, float duration, float to)
	{
		TweenOrthoSize comp = Begin<TweenOrthoSize>(go, duration);
		comp.from = comp.value;
		comp.to = to;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
