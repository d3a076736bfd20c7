// Stand-in for NGUI's NGUITools: children from prefabs, destroying, activity tests, parent search, cameras and colliders.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void Destroy(Object obj)
	{
		if (!obj)
			return;
		if (obj is Transform t)
			obj = t.gameObject;
		if (obj is GameObject go)
			go.transform.SetParent(null);
		Object.Destroy(obj);
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}

	// A camera with an enabled UICamera that sees the layer, else the main camera, else any enabled camera that sees it.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uc in Object.FindObjectsOfType<UICamera>())
		{
			Camera c = uc.GetComponent<Camera>();
			if (uc.enabled && c != null && c.enabled && (c.cullingMask & mask) != 0)
				return c;
		}
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & mask) != 0)
			return cam;
		foreach (Camera c in Camera.allCameras)
			if (c.enabled && (c.cullingMask & mask) != 0)
				return c;
		return null;
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		Bounds b;
		if (w != null)
		{
			Vector3[] c = w.localCorners;
			b = new Bounds((c[0] + c[2]) * 0.5f, c[2] - c[0]);
		}
		else
			b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box != null)
		{
			box.offset = b.center;
			box.size = b.size;
		}
	}

	// Sound is silent in the stand-in.
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		return null;
	}

	// Widgets find their panel from the hierarchy each time; a new parent's panel gives the widget its layer.
	public static void MarkParentAsChanged(UIWidget widget)
	{
		widget.CheckLayer();
	}

	// Nothing is drawn, so there are no draw calls to create.
	public static void ImmediatelyCreateDrawCalls(GameObject go)
	{
	}
}
