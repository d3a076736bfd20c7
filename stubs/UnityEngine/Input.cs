// Stand-in for the Unity engine's Input, Touch, TouchPhase, KeyCode and Gyroscope (UnityEngine): pointer and keys set by the player.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// No gyroscope on this device: rates stay zero.
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
	}

	public static class Input
	{
		static Vector3 pendingPosition, position, lastPosition;
		static bool pendingDown, down, wasDown;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Gyroscope gyroscope = new Gyroscope();

		// Stand-in only: the pointer (first touch and mouse button 0) at a screen position, pressed or not, from the next frame on.
		public static void SimulatePointer(Vector3 screenPos, bool down)
		{
			pendingPosition = screenPos;
			pendingDown = down;
		}

		// Stand-in only: the key is down (GetKeyDown and GetKey) during the next frame and up (GetKeyUp) in the one after.
		public static void SimulateKeyDown(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		// called by Host.Step at the start of each frame, before Update
		internal static void NextFrame()
		{
			wasDown = down;
			lastPosition = position;
			down = pendingDown;
			position = pendingPosition;
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>(pendingKeys);
			pendingKeys.Clear();
		}

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool compensateSensors { get; set; } = true;
		public static Gyroscope gyro { get { return gyroscope; } }

		public static Vector3 mousePosition { get { return position; } }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }

		public static int touchCount { get { return down || wasDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount)
				throw new System.ArgumentException("Index out of bounds.");
			TouchPhase phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended : position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch
			{
				position = position,
				deltaPosition = phase == TouchPhase.Began ? Vector2.zero : (Vector2)(position - lastPosition),
				deltaTime = Time.deltaTime,
				tapCount = 1,
				phase = phase
			};
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool anyKey { get { return keysDown.Count > 0 || down; } }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}
}
