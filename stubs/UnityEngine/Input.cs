// Stand-in for the Unity engine's Input, Touch, KeyCode and Gyroscope (UnityEngine): pointer and keys set by the player.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	// No gyroscope on this device: rates stay zero.
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
	}

	public static class Input
	{
		static Vector3 pendingPosition, position;
		static bool pendingDown, down, wasDown;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Gyroscope gyroscope = new Gyroscope();

		// Stand-in only: the pointer (first touch and mouse) at a screen position, pressed or not, from the next frame on.
		public static void SimulatePointer(Vector3 screenPos, bool down)
		{
			pendingPosition = screenPos;
			pendingDown = down;
		}

		// Stand-in only: GetKeyDown answers true for the key during the next frame.
		public static void SimulateKeyDown(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		// called by Host.Step at the start of each frame, before Update
		internal static void NextFrame()
		{
			wasDown = down;
			down = pendingDown;
			position = pendingPosition;
			keysDown = new HashSet<KeyCode>(pendingKeys);
			pendingKeys.Clear();
		}

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool compensateSensors { get; set; } = true;
		public static Gyroscope gyro { get { return gyroscope; } }

		public static Vector3 mousePosition { get { return position; } }

		// As on a phone, a lifted finger is still listed in the frame it ends.
		public static int touchCount { get { return down || wasDown ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount)
				throw new System.ArgumentException("Index out of bounds.");
			return new Touch { position = position };
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}
}
