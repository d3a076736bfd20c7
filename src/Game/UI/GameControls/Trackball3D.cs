/*
 * Pans the camera with a draggable trackball and four arrow buttons. A drag moves the camera
 * opposite to the drag and spins the trackball model for feedback. A held arrow adds a direction
 * to moveDir, and Update moves the camera by it every frame. Both paths tell the hideable control
 * that it was used, which delays auto-hiding.
 */
using Game.UI.GameControls.HideableControls;
using UnityEngine;

namespace Game.UI.GameControls
{
	public class Trackball3D : MonoBehaviour
	{
		private const float TrackballRotationSpeed = 100.0f;
		private const float ButtonsCameraSpeed = 2;
		private const float TrackballCameraSpeed = 0.01f;

		[SerializeField] private Transform trackball3D;
		public GameObject dragged;
		public GameObject left;
		public GameObject right;
		public GameObject up;
		public GameObject down;
		private Vector2 moveDir;

		private GameCameraController _cameraController;
		private IHideableControl _hideableControl;
		private Vector2 totalDelta;

		public void Init(GameCameraController cameraController)
		{
			_cameraController = cameraController;
			_hideableControl = GetComponent<IHideableControl>();
		}

		public void Attach()
		{
			// Nothing is subscribed while the hideable control is inactive; Detach unsubscribes
			// regardless.
			if (!_hideableControl.IsActive)
				return;
			trackball3D.gameObject.SetActive(true);
			UIEventListener.Get(dragged).onDrag += trackballDrag;
			UIEventListener.Get(dragged).onPress += trackballPress;

			UIEventListener.Get(left).onPress += onLeft;
			UIEventListener.Get(right).onPress += onRight;
			UIEventListener.Get(up).onPress += onUp;
			UIEventListener.Get(down).onPress += onDown;
		}

		public void Detach()
		{
			trackball3D.gameObject.SetActive(false);
			UIEventListener.Get(dragged).onDrag -= trackballDrag;
			UIEventListener.Get(dragged).onPress -= trackballPress;
			UIEventListener.Get(left).onPress -= onLeft;
			UIEventListener.Get(right).onPress -= onRight;
			UIEventListener.Get(up).onPress -= onUp;
			UIEventListener.Get(down).onPress -= onDown;
		}

		public void EnableTrackBall(bool enable)
		{
			gameObject.SetActive(enable);
		}

		#region Event Handler

		private void trackballDrag(GameObject go, Vector2 delta)
		{
			// totalDelta counts drag distance since the last press, which resets it.
			totalDelta += delta;

			// Once that distance passes 200, further drag is ignored until the next press; for
			// example, four drags of 50 still move the camera, but a fifth does not.
			if(totalDelta.magnitude > 200f)
				return;

			// At 0.01 per unit, a 100-unit drag asks MoveCamera for a 1-unit move, which is then
			// scaled by zoom.
			_cameraController.MoveCamera(-delta * TrackballCameraSpeed);
			trackball3D.RotateAround(trackball3D.position, transform.up, -delta.x * Time.deltaTime * TrackballRotationSpeed);
			trackball3D.RotateAround(trackball3D.position, transform.right, delta.y * Time.deltaTime * TrackballRotationSpeed);
			_hideableControl.AnyControlCalled();
		}


		private void trackballPress(GameObject go, bool state)
		{
			totalDelta = Vector2.zero;
			_hideableControl.AnyControlCalled();
		}

		private void onDown(GameObject go, bool state)
		{
			// A press adds a vector and its release adds the negation, so moveDir returns to zero,
			// and holding two buttons sums their directions.
			moveDir += state ? Vector2.up : Vector2.down;
		}

		private void onUp(GameObject go, bool state)
		{
			moveDir += state ? Vector2.down : Vector2.up;
		}

		private void onRight(GameObject go, bool state)
		{
			moveDir += state ? Vector2.left : Vector2.right;
		}

		private void onLeft(GameObject go, bool state)
		{
			moveDir += state ? Vector2.right : Vector2.left;
		}

		#endregion

		private void Update()
		{
			// Movement is frame-rate independent: moveDir × deltaTime × 2 per frame.
			if (_hideableControl.IsActive && (moveDir != Vector2.zero))
			{
				_cameraController.MoveCamera(moveDir * Time.deltaTime * ButtonsCameraSpeed);
				_hideableControl.AnyControlCalled();
			}
		}
	}
}
