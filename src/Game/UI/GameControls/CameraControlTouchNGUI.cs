/*
 * Counts NGUI presses for double taps on one object and turns two-finger pinches into clamped zoom
 * of the game camera; nothing works until Attach, and Detach stops both.
 */
using System;
using UnityEngine;

namespace Game.UI.GameControls
{
	// Touch control of the game camera: pinch zoom, double tap, and moves kept within the translation bounds.
	public class CameraControlTouchNGUI : MonoBehaviour
	{
		private const float MinSize = 0.5f;
		private const float PinchZoomSpeed = 0.005f;
		private const float DoubleTapTime = 0.3f;

		public class TouchCamera
		{
			public Vector2 TranslationBounds;
			public float MaxSize;
			public event Action onZoom;

			public Camera Camera
			{
				get { return ServiceLocator.sharedInstance.GameCamera; }
			}

			public void Translate(Vector2 delta)
			{
				Vector3 position = Camera.transform.position + (Vector3)delta;
				// Negative bounds count as zero; with bounds (2, 1), a move to x = 2.5 ends at x =
				// 2.
				float maxX = Mathf.Max(0f, TranslationBounds.x), maxY = Mathf.Max(0f, TranslationBounds.y);
				position.x = Mathf.Clamp(position.x, -maxX, maxX);
				position.y = Mathf.Clamp(position.y, -maxY, maxY);
				Camera.transform.position = position;
			}

			internal void Zoom(float delta)
			{
				// onZoom fires even when the clamp leaves the size unchanged at a limit.
				Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize + delta, MinSize, MaxSize);
				onZoom?.Invoke();
			}
		}

		public bool ZoomEnabled;
		public bool DoubleClickEnabled;
		public event Action<GameObject> onDoubleClickTap;

		private readonly TouchCamera activeCamera = new TouchCamera();
		private bool attached;
		private float pinchDistance;
		private GameObject lastTapObject;
		private float lastTapTime;

		public TouchCamera ActiveCamera
		{
			get { return activeCamera; }
		}

		public float ZoomSpeed { get; private set; }

		public void Attach()
		{
			attached = true;
			UICamera.onPress -= onPress;
			UICamera.onPress += onPress;
		}

		public void Detach()
		{
			attached = false;
			UICamera.onPress -= onPress;
		}

		private void onPress(GameObject go, bool pressed)
		{
			// Only the press down counts; releases, and taps while double clicks are off, are
			// ignored.
			if (!pressed || !DoubleClickEnabled)
				return;
			if (go == lastTapObject && Time.time - lastTapTime <= DoubleTapTime)
			{
				lastTapObject = null;
				onDoubleClickTap?.Invoke(go);
			}
			else
			{
				lastTapObject = go;
				lastTapTime = Time.time;
			}
		}

		// A pinch zooms when zoom is enabled; a pinch while it is disabled still reports onZoom, with no speed.
		private void Update()
		{
			if (!attached || Input.touchCount != 2)
			{
				// Resetting the distance makes a new pinch start from its own first distance, with
				// no jump.
				pinchDistance = 0f;
				ZoomSpeed = 0f;
				return;
			}
			float distance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			if (pinchDistance > 0f && distance != pinchDistance)
			{
				// Fingers moving apart zoom in: 200 px to 220 px gives (200 − 220) × 0.005 = −0.1
				// on the orthographic size.
				ZoomSpeed = ZoomEnabled ? (pinchDistance - distance) * PinchZoomSpeed : 0f;
				activeCamera.Zoom(ZoomSpeed);
			}
			pinchDistance = distance;
		}

		private void OnDestroy()
		{
			// The press event is static, so a destroyed component must leave it.
			UICamera.onPress -= onPress;
		}
	}
}
