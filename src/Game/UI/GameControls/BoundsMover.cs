/*
 * Pans the camera while a piece is carried and the touch sits near a screen edge. Init must run
 * first, because it caches the camera controller and the screen sizes that Update relies on. Each
 * frame, checkMoveCameraByBounds tests the first touch against an inner zone covering 95% of the
 * screen. Panning begins after the touch has stayed outside that zone for one second, and the pan
 * continues until no piece is picked. IsEnabled, set from outside, gates the whole behaviour.
 */
using UnityEngine;

namespace Game.UI.GameControls
{
    public class BoundsMover : MonoBehaviour
    {
        /// <summary>
        /// The inner zone runs from 5% to 95% of each screen dimension.
        /// </summary>
        private const float BoundsSize = 0.95f;
        private const float TrayHeight = 0.15f;
        /// <summary>
        /// The camera movement per frame while edge panning, applied along a unit direction.
        /// </summary>
        private const float TranslateBoundsSpeed = 0.03f;
        /// <summary>
        /// The delay in seconds before edge panning starts.
        /// </summary>
        private const float MouseOnBoundsMoveDelay = 1f;

        private Vector2 _screenSize;
        private Vector2 _halfScreenSize;
        private Vector2 _bouncedScreenSize;
        private float _bouncedTrayPosition;
        private float _mouseOnBoundsStartTime;
        private bool _isCameraMoveByBounds;
        private GameCameraController _cameraController;
        private bool _isEnabled;

        private bool isNeedMovePieceOutsideTrayBounds;
        
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        public void Init(GameCameraController cameraController)
        {
            _cameraController = cameraController;
            // The sizes are captured once, so they do not follow a later resolution or orientation
            // change.
            _screenSize = new Vector2(Screen.width, Screen.height);
            _halfScreenSize = _screenSize*0.5f;
            _bouncedScreenSize = new Vector2(Screen.width*BoundsSize, Screen.height*BoundsSize);
            _bouncedTrayPosition = Screen.height * TrayHeight;
        }

        private void Update()
        {
            // Edge panning is skipped whenever the controller does not allow scale changes.
            if (!_cameraController.IsCanChangeScale)
                return;

            var touchPosition = getMouseOrTouchPosition();
            checkMoveCameraByBounds(ref touchPosition);
        }

        private void checkOpenTray(ref Vector2 touchPosition)
        {
            if (!Draggable.IsAnyPiecePicked || Draggable.PickedPiecesGroupSize > 1 || Puzzle.Instance.isExistPieceInTray)
                return;

            var touch = getNGUITouch();
            var touchTime = RealTime.time - touch.pressTime;
            var isTrayOpened = Puzzle.Instance.btnReduce.IsTrayOpened;

            checkPiecePickPosition(touchPosition, isTrayOpened, touch, touchTime);

            if (!isTrayOpened &&
				!isNeedMovePieceOutsideTrayBounds && touchPosition.y <= _bouncedTrayPosition)
            {
                Puzzle.Instance.btnReduce.OpenTray();
            }

            if (isTrayOpened && touchTime > .5f &&
                touchPosition.y >= _bouncedTrayPosition)
            {
                Puzzle.Instance.btnReduce.CloseTray();
            }
        }

        private void checkPiecePickPosition(Vector2 touchPosition, bool isTrayOpened, UICamera.MouseOrTouch touch, float touchTime)
        {
            if (!isTrayOpened && touchTime < 0.5f && touch.pos.y <= _bouncedTrayPosition)
            {
                isNeedMovePieceOutsideTrayBounds = true;
            }
            else if (isNeedMovePieceOutsideTrayBounds)
            {
                if (touchPosition.y > _bouncedTrayPosition || touchTime > 1.5f)
                    isNeedMovePieceOutsideTrayBounds = false;
            }
        }

        private static UICamera.MouseOrTouch getNGUITouch()
        {
            var touch = UICamera.activeTouches[0];
            touch = touch ?? new UICamera.MouseOrTouch();
            return touch;
        }

        private void checkMoveCameraByBounds(ref Vector2 touchPosition)
        {
            if (Draggable.IsAnyPiecePicked && IsEnabled)
            {
                // On a 1000 × 800 screen, the inner zone is x from 50 to 950 and y from 40 to 760.
                // A touch inside it only cancels a pending start; it does not stop a pan that is
                // already running.
                if ((touchPosition.x >= (Screen.width - _bouncedScreenSize.x) && touchPosition.x <= _bouncedScreenSize.x) &&
                    (touchPosition.y >= (Screen.height - _bouncedScreenSize.y) && touchPosition.y <= _bouncedScreenSize.y))
                {
                    _mouseOnBoundsStartTime = 0f;
                    return;
                }

                if (_isCameraMoveByBounds)
                {
                    // The direction points from the screen centre to the touch. On a 1000 × 800
                    // screen, a touch at (980, 400) gives (480, 0), normalised to (1, 0), so the
                    // camera moves by (0.03, 0) each frame.
                    var direction = new Vector2(touchPosition.x - _halfScreenSize.x, touchPosition.y - _halfScreenSize.y).normalized;
                    _cameraController.MoveCamera(direction*TranslateBoundsSpeed);
                }
                else
                {
                    // Zero means no timer is running. The first frame on the edge sets the
                    // deadline one second ahead, and a later frame past that deadline starts
                    // panning.
                    if (_mouseOnBoundsStartTime == 0f)
                    {
                        _mouseOnBoundsStartTime = Time.time + MouseOnBoundsMoveDelay;
                    }
                    else if (_mouseOnBoundsStartTime < Time.time)
                    {
                        _isCameraMoveByBounds = true;
                        _mouseOnBoundsStartTime = 0f;
                    }
                }
            }
            else
            {
                _mouseOnBoundsStartTime = 0f;
                _isCameraMoveByBounds = false;
            }
        }

        private Vector2 getMouseOrTouchPosition()
        {
            // With no touches the position is (0, 0), which lies outside the inner zone.
            return Input.touchCount == 0 ? Vector2.zero : Input.touches[0].position;
        }
    }
}
