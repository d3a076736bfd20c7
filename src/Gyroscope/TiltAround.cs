using UnityEngine;

namespace Gyroscope{
	/*
	 * Enables tilt-shift camera control via input.gyro.
	 * Sources:
	 * http://forum.unity3d.com/threads/circular-input-gyro-into-quaternion.206768/
	 * https://forum.unity.com/threads/small-gyroscope-glitch.284063/
	 * Usage: attach to a gameobject along its child camera
	 */

	public class TiltAround : MonoBehaviour
	{
		Transform CashedTransform;
		bool enabled;
		bool IsInit = false;

		Vector2 TargetEulerAngles {
			get {
				// Get the input angle from the parent object
				Vector2 angles = CashedTransform.eulerAngles;
				Vector2 speeds = -Input.gyro.rotationRateUnbiased / 4;
				// Generate target angle for the camera
				Vector2 target_euler_angles = angles + speeds * Time.deltaTime * Mathf.Rad2Deg;
				target_euler_angles.y = 0;
				return target_euler_angles;
			}
		}

		public void Init()
		{
			if (!IsInit)
			{
				CashedTransform = transform;
				Input.compensateSensors = true;
				IsInit = true;
			}
		}

		void OnEnable()
		{
			enabled = true;
		}

		void OnDisable()
		{
			enabled = false;
		}

		void OnApplicationPause(bool pauseState)
		{
			enabled = !pauseState;
		}

		void FixedUpdate()
		{
			if (enabled && IsInit)
			{
				// Get the angle from the parent object
				Vector2 target_euler_angle = TargetEulerAngles;
				float targetX = Mathf.Abs(target_euler_angle.x);

				// Limit max and min angles around X
				if ((targetX >= 0.0f && targetX <= 30.0f) || (targetX >= 330.0f && targetX <= 360.0f))
					CashedTransform.eulerAngles = target_euler_angle;
			}
			// End if enabled
		}
	}
}
