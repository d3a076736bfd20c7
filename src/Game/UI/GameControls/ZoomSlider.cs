/*
 * Keeps a UISlider and the camera's OrthoSize in sync over the range 0.5 to 3.5. Slider changes
 * set the size, and Update moves the slider when the size changes elsewhere.
 */
using Game.UI.GameControls.HideableControls;
using UnityEngine;

namespace Game.UI.GameControls
{
	public class ZoomSlider : MonoBehaviour
	{
		[SerializeField] private UISlider _slider;

		private GameCameraController _cameraController;
		private CameraHolder _cameraHolder;
		private IHideableControl _hideableControl;
		private float oldSize;

		public void Init(GameCameraController cameraController, CameraHolder cameraHolder)
		{
			_cameraController = cameraController;
			_cameraHolder = cameraHolder;
			_hideableControl = GetComponent<IHideableControl>();
		}

		public void Attach()
		{
			if (!_hideableControl.IsActive)
				return;
			_slider.onChange.Add(new EventDelegate(onSliderChanged));
		}

		public void Detach()
		{
			// Clear removes every onChange delegate, not just the one Attach added.
			_slider.onChange.Clear();
		}

		public void EnableZoomSlider(bool enable)
		{
			gameObject.SetActive(enable);
		}

		public void onSliderChanged()
		{
			if (!_cameraController.IsCanChangeScale)
				return;

			// Slider 0 maps to 0.5 and 1 maps to 3.5; for example, 0.5 gives 2.0.
			_cameraHolder.OrthoSize = 0.5f + (_slider.value * 3f);
			_cameraController.CameraOrthoSizeChanged();
			_hideableControl.AnyControlCalled();
		}

		private void Update()
		{
			// oldSize holds the last size mirrored to the slider, so the slider is written only
			// when the size actually changed.
			if (_hideableControl.IsActive && oldSize != _cameraHolder.OrthoSize)
			{
				oldSize = _cameraHolder.OrthoSize;
				_slider.value = (_cameraHolder.OrthoSize - 0.5f) / 3f;
				_hideableControl.AnyControlCalled();
			}
		}
	}
}
