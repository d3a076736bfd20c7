// Stand-in only (no NGUI API): drives the NGUI stand-in as a finger on the screen would, and lists the visible UI.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class UIDriver
{
	const int DragSteps = 10;

	// Press on the object, one frame, release on it (OnPress, OnClick), one frame.
	public static void Click(GameObject go)
	{
		Vector2 pos = ScreenPosition(go);
		if (!Press(go, pos))
			return;
		Host.Step();
		Input.SimulatePointer(pos, false);
		UICamera.Release(go);
		Host.Step();
	}

	// Press on the object, move the finger by the delta (screen pixels) over several frames, release where it ends.
	public static void Drag(GameObject go, Vector2 delta)
	{
		Vector2 start = ScreenPosition(go);
		if (!Press(go, start))
			return;
		Host.Step();
		for (int i = 1; i <= DragSteps; ++i)
		{
			Vector2 pos = start + delta * ((float)i / DragSteps);
			Input.SimulatePointer(pos, true);
			UICamera.Move(pos);
			Host.Step();
		}
		Input.SimulatePointer(start + delta, false);
		UICamera.Release(null);
		Host.Step();
	}

	// Tap the input field, enter the text and submit it.
	public static void Type(GameObject go, string text)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input == null)
			input = go.GetComponentInChildren<UIInput>();
		if (input == null)
		{
			Debug.LogWarning("UIDriver: " + go.name + " has no UIInput");
			return;
		}
		Click(input.gameObject);
		input.value = text;
		input.Submit();
		Host.Step();
	}

	static bool Press(GameObject go, Vector2 pos)
	{
		if (!NGUITools.GetActive(go))
		{
			Debug.LogWarning("UIDriver: " + (go ? go.name : "object") + " is not active");
			return false;
		}
		// As a phone: a tap reaches no object whose collider is off (a disabled UIButton).
		Collider col = go.GetComponent<Collider>();
		Collider2D col2d = go.GetComponent<Collider2D>();
		if ((col != null || col2d != null) && !(col != null && col.enabled) && !(col2d != null && col2d.enabled))
		{
			Debug.LogWarning("UIDriver: " + go.name + " has its collider disabled");
			return false;
		}
		if (!UICamera.TakesEvents(go))
		{
			Debug.LogWarning("UIDriver: no enabled UICamera takes events for " + go.name);
			return false;
		}
		Input.SimulatePointer(pos, true);
		UICamera.Press(go, pos);
		return true;
	}

	// The screen point of the object's centre (widget, else collider, else transform) through the camera that sees it.
	static Vector2 ScreenPosition(GameObject go)
	{
		Camera cam = go ? NGUITools.FindCameraForLayer(go.layer) : null;
		if (cam == null)
			cam = Camera.main;
		if (cam == null || !go)
			return new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f);
		UIWidget w = go.GetComponent<UIWidget>();
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		Vector3 world;
		if (w != null)
		{
			Vector3[] c = w.worldCorners;
			world = (c[0] + c[2]) * 0.5f;
		}
		else if (box != null)
			world = go.transform.TransformPoint(box.offset);
		else
			world = go.transform.position;
		return cam.WorldToScreenPoint(world);
	}

	// One line per visible widget, in drawing order (panel depth, then widget depth):
	// path [Type] "label text" / sprite name / texture name, then width x height.
	public static string Screen()
	{
		var items = new List<(int panel, int depth, int order, string line)>();
		foreach (GameObject go in Host.AllObjects())
			foreach (UIWidget w in go.GetComponents<UIWidget>())
			{
				if (!NGUITools.GetActive(w) || w.CalculateFinalAlpha(0) <= 0.01f)
					continue;
				UIPanel p = w.panel;
				if (!NGUITools.GetActive(p) || !p.IsVisible(w))
					continue;
				items.Add((p.depth, w.depth, items.Count, Line(w)));
			}
		var sb = new StringBuilder();
		foreach (var item in items.OrderBy(i => i.panel).ThenBy(i => i.depth).ThenBy(i => i.order))
			sb.AppendLine(item.line);
		return sb.ToString();
	}

	static string Line(UIWidget w)
	{
		var path = new List<string>();
		for (Transform t = w.transform; t != null; t = t.parent)
			path.Insert(0, t.name);
		string what = "";
		if (w is UILabel label)
			what = " \"" + label.text.Replace("\n", "\\n") + "\"";
		else if (w is UISprite sprite)
			what = " " + (string.IsNullOrEmpty(sprite.spriteName) ? "-" : sprite.spriteName);
		else if (w is UITexture tex)
			what = " " + (tex.mainTexture != null && !string.IsNullOrEmpty(tex.mainTexture.name) ? tex.mainTexture.name : "-");
		// A widget drawn in part (a progress bar's fill) shows the drawn share of its width and height.
		Vector4 r = w.drawRegion;
		if (r != new Vector4(0f, 0f, 1f, 1f))
			what += string.Format(System.Globalization.CultureInfo.InvariantCulture, " drawn {0:0.##}x{1:0.##}", r.z - r.x, r.w - r.y);
		return string.Join("/", path) + " [" + w.GetType().Name + "]" + what + " " + w.width + "x" + w.height + Through(w);
	}

	// For a widget drawn through another camera than the UI's (the game camera's field): that camera, where the widget's
	// centre is on the screen and how many screen pixels one of its units takes there.
	static string Through(UIWidget w)
	{
		Camera cam = NGUITools.FindCameraForLayer(w.gameObject.layer);
		if (cam == null || cam == NGUITools.FindCameraForLayer(0))
			return "";
		Vector3[] c = w.worldCorners;
		Vector3 a = cam.WorldToScreenPoint(c[0]), b = cam.WorldToScreenPoint(c[2]);
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, " through {0} at {1:0},{2:0} x{3:0.##}", cam.name, (a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, w.width > 0 ? Mathf.Abs(b.x - a.x) / w.width : 1f);
	}
}
