// Stand-in for NGUI's UICamera: sends one finger's touch events (press, drag, release, click, drop) to the objects under it, as NGUI does on a phone.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Touch,
		Controller,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float pressTime;
		public float clickTime;
		public bool dragStarted;
	}

	public delegate void BoolDelegate(GameObject go, bool state);

	/// <summary>
	/// Only onPress is offered; NGUI's other static event delegates, such as onClick and onDrag, do
	/// not exist here.
	/// </summary>
	public static BoolDelegate onPress;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
	public static Camera currentCamera;
	public static UICamera current;
	public static Vector2 lastTouchPosition;
	public static GameObject hoveredObject;
	public static bool isDragging;

	// NGUI's default drag threshold for touches, in pixels.
	const float touchDragThreshold = 40f;
	static readonly MouseOrTouch finger = new MouseOrTouch();
	static GameObject mSelected;

	public static Vector2 lastEventPosition
	{
		get { return lastTouchPosition; }
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value)
				return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null)
				Notify(old, "OnSelect", false);
			if (value != null)
				Notify(value, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go))
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// The topmost visible object with a collider under the screen point becomes hoveredObject: cameras by depth,
	// then widgets by panel depth and widget depth.
	public static bool Raycast(Vector3 inPos)
	{
		GameObject best = null;
		float bestCam = float.MinValue;
		int bestDepth = int.MinValue;
		var cameras = new Dictionary<int, Camera>();
		// Scans every object's BoxCollider2D rectangle instead of NGUI's physics raycasts, so 3D
		// colliders and other 2D shapes never take touches.
		foreach (GameObject go in Host.AllObjects())
		{
			Rect r;
			if (!go.activeInHierarchy || !HitRect(go, out r))
				continue;
			if (!cameras.TryGetValue(go.layer, out Camera cam))
				cameras[go.layer] = cam = NGUITools.FindCameraForLayer(go.layer);
			if (cam == null)
				continue;
			Vector3 world = cam.ScreenToWorldPoint(new Vector3(inPos.x, inPos.y, 0f));
			UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
			if (!r.Contains((Vector2)go.transform.InverseTransformPoint(world)) || (panel != null && !panel.IsVisible(world)))
				continue;
			int depth = RaycastDepth(go);
			if (cam.depth > bestCam || (cam.depth == bestCam && depth >= bestDepth))
			{
				best = go;
				bestCam = cam.depth;
				bestDepth = depth;
			}
		}
		hoveredObject = best;
		return best != null;
	}

	// The local rectangle that takes touches: the widget's when the object has one, else the collider's.
	static bool HitRect(GameObject go, out Rect r)
	{
		r = default(Rect);
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box == null || !box.enabled)
			return false;
		r = new Rect(box.offset.x - box.size.x * 0.5f, box.offset.y - box.size.y * 0.5f, box.size.x, box.size.y);
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector3[] c = w.localCorners;
			// NGUI hits the collider itself and then only checks the widget's visibility and
			// hitCheck.
			r = Rect.MinMaxRect(c[0].x, c[0].y, c[2].x, c[2].y);
			return w.isVisible;
		}
		UIRect rect = NGUITools.FindInParents<UIRect>(go);
		return rect == null || rect.CalculateFinalAlpha(0) >= 0.001f;
	}

	static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
			return WidgetDepth(w);
		int depth = int.MaxValue;
		foreach (UIWidget cw in go.GetComponentsInChildren<UIWidget>())
			if (cw.enabled)
				depth = Mathf.Min(depth, WidgetDepth(cw));
		return depth == int.MaxValue ? 0 : depth;
	}

	static int WidgetDepth(UIWidget w)
	{
		UIPanel p = w.panel;
		return p != null ? p.depth * 1000 + w.depth : w.depth;
	}

	// Events reach the object when no UICamera exists or an enabled one sees its layer.
	internal static bool TakesEvents(GameObject go)
	{
		UICamera[] all = FindObjectsOfType<UICamera>();
		foreach (UICamera uc in all)
		{
			Camera c = uc.GetComponent<Camera>();
			if (uc.enabled && c != null && c.enabled && (c.cullingMask & (1 << go.layer)) != 0)
				return true;
		}
		return all.Length == 0;
	}

	internal static void Press(GameObject go, Vector2 pos)
	{
		MouseOrTouch t = finger;
		t.pos = t.lastPos = pos;
		t.delta = t.totalDelta = Vector2.zero;
		t.current = t.pressed = t.dragged = go;
		t.dragStarted = false;
		t.pressTime = RealTime.time;
		currentCamera = NGUITools.FindCameraForLayer(go.layer);
		current = currentCamera != null ? currentCamera.GetComponent<UICamera>() : null;
		if (!activeTouches.Contains(t))
			activeTouches.Add(t);
		Begin(t);
		hoveredObject = go;
		if (onPress != null)
			onPress(go, true);
		Notify(go, "OnPress", true);
		selectedObject = go;
		currentTouch = null;
	}

	internal static void Move(Vector2 pos)
	{
		MouseOrTouch t = finger;
		t.lastPos = t.pos;
		t.pos = pos;
		t.delta = pos - t.lastPos;
		t.totalDelta += t.delta;
		// NGUI also sends OnDragOver and OnDragOut as the finger crosses objects; this stub only
		// records current.
		t.current = Raycast(pos) ? hoveredObject : null;
		Begin(t);
		isDragging = true;
		if (!t.dragStarted && t.totalDelta.sqrMagnitude > touchDragThreshold * touchDragThreshold)
		{
			t.dragStarted = true;
			t.delta = t.totalDelta;
			Notify(t.dragged, "OnDragStart", null);
		}
		if (t.dragStarted)
			Notify(t.dragged, "OnDrag", t.delta);
		isDragging = false;
		currentTouch = null;
	}

	// Ends the touch over the given object (null: the object found under the finger).
	internal static void Release(GameObject over)
	{
		MouseOrTouch t = finger;
		Begin(t);
		t.current = over != null ? over : Raycast(t.pos) ? hoveredObject : null;
		if (t.dragStarted)
			Notify(t.dragged, "OnDragEnd", null);
		if (onPress != null)
			onPress(t.pressed, false);
		Notify(t.pressed, "OnPress", false);
		if (!t.dragStarted && t.pressed == t.current)
		{
			float time = RealTime.time;
			Notify(t.pressed, "OnClick", null);
			if (t.clickTime + 0.35f > time)
				Notify(t.pressed, "OnDoubleClick", null);
			t.clickTime = time;
		}
		else if (t.dragStarted && t.current != null && t.current != t.dragged)
			Notify(t.current, "OnDrop", t.dragged);
		t.dragStarted = false;
		t.pressed = t.dragged = null;
		activeTouches.Remove(t);
		currentTouch = null;
	}

	static void Begin(MouseOrTouch t)
	{
		currentTouch = t;
		// Always 0 in this stub; NGUI gives each finger its own id and the mouse negative ids.
		currentTouchID = 0;
		lastTouchPosition = t.pos;
	}
}
