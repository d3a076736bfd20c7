// Stand-in for the Unity engine's Camera (UnityEngine): orthographic projection from the camera's position and rotation onto the Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (GameObject go in Host.AllObjects())
					if (go.activeInHierarchy)
						foreach (Camera cam in go.GetComponents<Camera>())
							if (cam.enabled)
								list.Add(cam);
				return list.ToArray();
			}
		}

		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera cam in all)
					if (cam.CompareTag("MainCamera"))
						return cam;
				// Falls back to the first active enabled camera when none is tagged MainCamera;
				// Unity returns null in that case.
				return all.Length > 0 ? all[0] : null;
			}
		}

		// The projection is orthographic: the view is 2 * orthographicSize high and aspect times as wide.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// Used even when orthographic is false; Unity would then apply a perspective
			// projection.
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(v.x / (2f * orthographicSize * aspect) + 0.5f, v.y / (2f * orthographicSize) + 0.5f, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}
