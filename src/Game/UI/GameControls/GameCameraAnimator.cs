/*
 * Animates the camera's orthographic size: a zoom-out-and-back at game start, and a double-tap
 * toggle between close-up and fit-to-field. Init must supply the controller before any animation
 * plays. Dispose drops the start tween's callbacks and the event subscribers. The start animation
 * raises OnStartAnimFinished when it ends, or at once if scaling is not allowed, so listeners
 * always get the signal. The UI camera is disabled during these tweens, and the double-tap tween
 * re-enables it when it ends.
 */
using UnityEngine;

namespace Game.UI.GameControls
{
    public class GameCameraAnimator : MonoBehaviour
    {
        private const float ResetZoomTweenDuration = 0.3f;
        private const float StartZoomTweenDuration = 1f;
        private const float StartZoomTweenDelay = 0.5f;

        /// <summary>
        /// The curve scales the tween factor. Starting from size 1 toward 3.5, the size reaches 3.5
        /// at the midpoint and ends at 1 + 0.3 × 2.5 = 1.75, leaving pieces outside the field
        /// visible. The full-field curve ends back at the starting size.
        /// </summary>
        private static readonly AnimationCurve StartTweenCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), 
                                                                                     new Keyframe(1f, 0.3f));
        private static readonly AnimationCurve StartTweenCurveWithFullField  = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), 
																									 new Keyframe(1f, 0f));

        private GameCameraController _cameraController;
        private TweenOrthoSize _tweenOrthoSize;

        public event System.Action OnStartAnimFinished;

        public void Init(GameCameraController cameraController)
        {
            _cameraController = cameraController;
        }

        public void Dispose()
        {
            // Clearing the listeners and the finish callback keeps onStartAnimFinished from
            // reaching the camera controller or Puzzle after disposal.
            OnStartAnimFinished = null;
            _cameraController = null;
            if (_tweenOrthoSize != null)
            {
                _tweenOrthoSize.onFinished.Clear();
                _tweenOrthoSize = null;
            }
        }

        public void PlayStartAnimation()
        {
            // The curve depends on whether any piece lies outside the field. Input through the UI
            // camera stays off while the start tween plays.
            if (_cameraController.IsCanChangeScale)
            {
                if (Puzzle.Instance.isExistPiecesOutsideFiled)
                {
                    playStartTween(StartTweenCurve);
                }
                else
                {
                    playStartTween(StartTweenCurveWithFullField);
                }
                _cameraController.SetUICameraEnablingState(false);
            }
            else
            {
                OnStartAnimFinished.CallActionIfNotNull();
            }
        }

        private void playStartTween(AnimationCurve curve)
        {
            _tweenOrthoSize = TweenOrthoSize.Begin(ServiceLocator.sharedInstance.GameCamera.gameObject, StartZoomTweenDuration, 3.5f);
            _tweenOrthoSize.animationCurve = curve;
            _tweenOrthoSize.delay = StartZoomTweenDelay;
            _tweenOrthoSize.SetOnFinished(onStartAnimFinished);
        }

        private void onStartAnimFinished()
        {
            // Once the start zoom settles, the tray closes and the hint returns to its saved state
            // after their own delays.
            Puzzle.Instance.btnReduce.CloseTrayWithDelay();
            Puzzle.Instance.hint.ReturnSavedStateInDelay();
            OnStartAnimFinished.CallActionIfNotNull();
        }

        public void PlayDoubleTapFieldAnimation(GameObject go)
        {
            // Double-tap zoom is ignored while rotation is enabled or the field is locked.
            if (PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled || AssemblePageUIManager.instance.IsFieldLocked)
				return;
						
            if (Input.touchCount > 1 || (PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled && go.name.Contains("piece")))
                return;
            // An exact size of 1 counts as zoomed in, so the tap zooms out. Any other size zooms
            // back in to 1.
            if (ServiceLocator.sharedInstance.GameCamera.orthographicSize == 1f)
            {
                playZoomOutAnim(go);
            }
            else
            {
                playZoomInAnim(go);
            }
        }

        private void playZoomInAnim(GameObject go)
        {
            playChangeOrthoSize(1f);
        }

        private void playZoomOutAnim(GameObject go)
        {
            // The fit-to-field size is capped at 3.5, the same size the start animation reaches.
            playChangeOrthoSize(Mathf.Min(getZoomFromFieldBounds(), 3.5f));
        }

        private float getZoomFromFieldBounds()
        {
            var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(Puzzle.Instance.containerField);

            // Each half-extent is measured from the world origin, where the camera is moved back
            // to, so an off-centre field still fits. With a half-width of 3, a half-height of 2
            // and an aspect of 0.5, the ratio 1.5 exceeds 0.5, so the width decides.
            var containerRatio = (Mathf.Abs(bounds.center.x) + bounds.extents.x) /
                                 (Mathf.Abs(bounds.center.y) + bounds.extents.y) ;

            var screenRatio = _cameraController.cameraTouch.ActiveCamera.Camera.aspect;

            float zoom = 0;
            if (containerRatio > screenRatio)
            {
                // Orthographic size is half the visible height, and the visible half-width is size
                // × aspect. Fitting a half-width of 3 at aspect 0.5 therefore needs a size of 6,
                // which the caller caps at 3.5.
                zoom = ( bounds.extents.x + Mathf.Abs(bounds.center.x) ) / screenRatio;
            }
            else
            {
                zoom = ( bounds.extents.y + Mathf.Abs(bounds.center.y) );
            }

            // A fit below 1.3 would barely differ from the close-up size of 1, so 2.5 is used
            // instead.
            return zoom < 1.3f ? 2.5f : zoom;
        }

        private void playChangeOrthoSize(float orthoSize)
        {
            // Both cameras are moved to the origin and resized over the same 0.3 s. Only the game
            // camera's position tween carries the callback, which re-enables UI input and tells
            // the controller that the size changed.
            _cameraController.SetUICameraEnablingState(false);
            TweenPosition.Begin(ServiceLocator.sharedInstance.OverlayCamera.gameObject, ResetZoomTweenDuration, Vector3.zero);
            TweenOrthoSize.Begin(ServiceLocator.sharedInstance.GameCamera.gameObject, ResetZoomTweenDuration, orthoSize);
			TweenOrthoSize.Begin(ServiceLocator.sharedInstance.OverlayCamera.gameObject, ResetZoomTweenDuration, orthoSize);
            var tween = TweenPosition.Begin(ServiceLocator.sharedInstance.GameCamera.gameObject, ResetZoomTweenDuration, Vector3.zero);
            tween.SetOnFinished(() =>
            {
                _cameraController.SetUICameraEnablingState(true);
                _cameraController.CameraOrthoSizeChanged();
            });
        }
    }
}
