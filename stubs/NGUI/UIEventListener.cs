// Stand-in for NGUI's UIEventListener: turns the touch events an object receives into delegate calls.
using UnityEngine;

/// <summary>
/// This stub has only these six delegates; NGUI's listener also forwards hover, select, drop,
/// scroll, key and other events.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public VoidDelegate onDragStart;
	public VoidDelegate onDragEnd;
	public BoolDelegate onTooltip;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null)
			onDrag(gameObject, delta);
	}

	void OnDragStart()
	{
		if (onDragStart != null)
			onDragStart(gameObject);
	}

	void OnDragEnd()
	{
		if (onDragEnd != null)
			onDragEnd(gameObject);
	}

	void OnTooltip(bool show)
	{
		if (onTooltip != null)
			onTooltip(gameObject, show);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
