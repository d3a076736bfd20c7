/*
 * Sets up and coordinates the puzzle camera and the on-screen controls that drive it. Awake adds
 * CameraHolder, GameCameraAnimator and BoundsMover to this object, then initializes the trackball,
 * zoom slider, draggable field and hideable controls, all of which call back into this controller.
 * Start must run after Awake because it subscribes to game-start, game-complete and zoom events
 * through the animator and touch camera built there. The user-facing controls and touch input are
 * attached when the start animation finishes, and Dispose removes those subscriptions and detaches
 * everything.
 */
using System;
using Assets.Scripts.Shared.Engine;
using Assets.Scripts.Shared.Statistics;
using Game.UI.GameControls.HideableControls;
using UnityEngine;
using SmartLocalization;

namespace Game.UI.GameControls
{
	public class GameCameraController : MonoBehaviour
	{
		private float cameraRatio;

		public float CameraSize
		{
			get { return _cameraHolder.OrthoSize; }
		}

		public Vector3 CameraPosition
		{
			get { return _cameraHolder.Position; }
		}

		public bool IsCanChangeScale
		{
			// Zoom and bounds changes are allowed only on a big field, while the game is playing
			// and while the holder's UI camera is enabled.
			get { return GameState.IsBigFieldEnabled && Puzzle.Instance.IsGamePlaying && _cameraHolder.UICameraEnabled; }
		}

		public GameCameraAnimator CameraAnimator
		{
			get { return _cameraAnimator; }
		}

		[SerializeField] private Trackball3D trackball3D;
		[SerializeField] private ZoomSlider zoomSlider;
		[SerializeField] private DraggableField _draggableField;

		[HideInInspector] public HideableControlsManager HideableControls;
		private GameCameraAnimator _cameraAnimator;
		private BoundsMover _boundsMover;

		private void Awake()
		{
			_cameraHolder = gameObject.AddComponent<CameraHolder>();
			_cameraHolder.Init();

			_cameraAnimator = gameObject.AddComponent<GameCameraAnimator>();
			_cameraAnimator.Init(this);

			_boundsMover = gameObject.AddComponent<BoundsMover>();
			_boundsMover.Init(this);

			HideableControls = GetComponent<HideableControlsManager>();
			trackball3D.Init(this);
			zoomSlider.Init(this, _cameraHolder);
			_draggableField.Init(this);
			HideableControls.Init();
			// Cached once here, so MoveCamera keeps using this aspect ratio even if the camera's
			// aspect changes later.
			cameraRatio = cameraTouch.ActiveCamera.Camera.aspect;
		}

		private void Start()
		{
			initCameraControls();

			Statistics.OnGameComplete += resetCamera;
			Puzzle.OnGameStart += _cameraAnimator.PlayStartAnimation;
			_cameraAnimator.OnStartAnimFinished += onStartAnimFinished;
			cameraTouch.ActiveCamera.onZoom += CameraOrthoSizeChanged;
			cameraTouch.ActiveCamera.onZoom += ShowLockFieldTip;
		}

		public void CameraOrthoSizeChanged()
		{
			if(!IsCanChangeScale)
				return;

			// The pan bound on each axis is the restriction widget's half-extent minus the camera
			// size, with the x term scaled by aspect; for example, extents.x 5, size 2 and aspect
			// 1.5 give a bound of 2, so a smaller zoom value leaves more room to pan.
			cameraTouch.ActiveCamera.TranslationBounds.x =
				NGUIMath.CalculateAbsoluteWidgetBounds(CameraRestrictionsWidget.cachedTransform).extents.x - CameraSize * cameraTouch.ActiveCamera.Camera.aspect;
			cameraTouch.ActiveCamera.TranslationBounds.y =
				NGUIMath.CalculateAbsoluteWidgetBounds(CameraRestrictionsWidget.cachedTransform).extents.y - CameraSize;
		}

		private void ShowLockFieldTip()
		{
			// The tip appears only when the zoom event fires with zero zoom speed, no bubble is
			// already showing and scaling is allowed.
			if (Math.Abs(cameraTouch.ZoomSpeed) < Mathf.Epsilon && !AssemblePageUIManager.instance.Bubble.IsShowing && IsCanChangeScale)
			{
				AssemblePageUIManager.instance.Bubble.ShowBubbleTip(LanguageManager.Instance.GetTextValue("Unlock_Button_Tip1"));
			}
		}

		void Update()
		{
			// Re-evaluated every frame, so the overlay camera stays on only while a piece is held.
			ServiceLocator.sharedInstance.OverlayCamera.enabled = Draggable.IsAnyPiecePicked;
		}

		public void HideGuiControls()
		{
			zoomSlider.EnableZoomSlider(false);
			trackball3D.EnableTrackBall(false);
		}

		public void Dispose()
		{
			Statistics.OnGameComplete -= resetCamera;
			Puzzle.OnGameStart -= _cameraAnimator.PlayStartAnimation;
			_cameraAnimator.OnStartAnimFinished -= onStartAnimFinished;
			cameraTouch.ActiveCamera.onZoom -= CameraOrthoSizeChanged;
			cameraTouch.ActiveCamera.onZoom -= ShowLockFieldTip;
			cameraTouch.Detach();
			cameraTouch.onDoubleClickTap -= _cameraAnimator.PlayDoubleTapFieldAnimation;
			DetachControls();
		}

		public void SetUICameraEnablingState(bool isEnabled)
		{
			_cameraHolder.UICameraEnabled = isEnabled;
		}

		public void MoveCamera(Vector2 delta)
		{
			// Scaling by size and aspect makes the same input move farther when zoomed out; for
			// example, delta (0.1, 0), size 2 and ratio 1.5 translate by (0.3, 0).
			cameraTouch.ActiveCamera.Translate(delta * CameraSize * cameraRatio);
		}

		public void ResetCamera()
		{
			resetCamera();
		}

		/// <summary>
		/// The unused object parameter lets this method be subscribed directly to
		/// Statistics.OnGameComplete.
		/// </summary>
		private void resetCamera(object o = null)
		{
			_cameraHolder.OrthoSize = 1;
			_cameraHolder.Position = Vector3.zero;
			// The bounds are recomputed for the reset size, but only if IsCanChangeScale allows it
			// at that moment.
			CameraOrthoSizeChanged();
		}

		private void initCameraControls()
		{
			cameraTouch.ZoomEnabled = GameState.IsBigFieldEnabled;
			cameraTouch.DoubleClickEnabled = GameState.IsBigFieldEnabled;
			// 3.5 matches the top of ZoomSlider's range (0.5 + 1 × 3).
			cameraTouch.ActiveCamera.MaxSize = 3.5f;
		}

		private void onStartAnimFinished()
		{
			// The handler removes itself, so each subscription yields one run.
			_cameraAnimator.OnStartAnimFinished -= onStartAnimFinished;
			SetUICameraEnablingState(true);
			CameraOrthoSizeChanged();
			cameraTouch.Attach();
			// Removing the handler before adding it keeps double-tap from being subscribed twice
			// when this method runs again.
			cameraTouch.onDoubleClickTap -= _cameraAnimator.PlayDoubleTapFieldAnimation;
			cameraTouch.onDoubleClickTap += _cameraAnimator.PlayDoubleTapFieldAnimation;
			AttachControls();

			// The automatic toggle is skipped once PlayStartAnimation has set the flag, when
			// controls are inactive, and during tutorial states 2 and 3.
			if(!_isToggleControlsAfterStartAnim)
				if(Constants.ContolsIsActive && Tutorials.ManagerTutorial.Instance.State != Tutorials.CURRENT_STATE.TUTORIAL_3 && Tutorials.ManagerTutorial.Instance.State != Tutorials.CURRENT_STATE.TUTORIAL_2)
					HideableControls.ToggleControls();
		}

		public void SetActiveControls(bool isActive)
		{
			// This must come first, because the trackball's and slider's Attach return early while
			// their hideable control is inactive.
			HideableControls.SetActiveControls(isActive);
			if(isActive)
			{
				zoomSlider.Attach();
				trackball3D.Attach();
			}
			else
			{
				trackball3D.Detach();
				zoomSlider.Detach();
			}
		}

		private void AttachControls()
		{
			_draggableField.Attach();
			zoomSlider.Attach();
			trackball3D.Attach();
		}

		private void DetachControls()
		{
			trackball3D.Detach();
			zoomSlider.Detach();
			_draggableField.Detach();
		}

		public void PlayStartAnimation()
		{
			// Controls stay detached while the animation plays; onStartAnimFinished attaches them
			// again.
			_isToggleControlsAfterStartAnim = true;
			DetachControls();
			_cameraAnimator.OnStartAnimFinished += onStartAnimFinished;
			_cameraAnimator.PlayStartAnimation();
		}

		public void EnableDragField(bool enableDrag)
		{
			_draggableField.EnableDragField = enableDrag;
			_boundsMover.IsEnabled = enableDrag;

			// Drag and bounds movement always follow the flag, but zoom and touch attachment
			// change only when scaling is allowed.
			if(!IsCanChangeScale)
				return;

			cameraTouch.ZoomEnabled = enableDrag;
			cameraTouch.Attach();
		}

		private CameraHolder _cameraHolder;
		private bool _isToggleControlsAfterStartAnim;

		public UIWidget CameraRestrictionsWidget;
		public CameraControlTouchNGUI cameraTouch;
	}
}
