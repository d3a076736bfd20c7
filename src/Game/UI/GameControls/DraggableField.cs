/*
 * Pans the camera by dragging either board background. Init supplies the camera controller, and
 * Attach and Detach add or remove the NGUI drag and press handlers. Attach does nothing on the
 * small field. While dragging is disabled, a drag only shows an unlock tip.
 */
using UnityEngine;

namespace Game.UI.GameControls
{
    public class DraggableField : MonoBehaviour
    {
		[SerializeField]
		private GameObject bigBg;
		[SerializeField]
		private GameObject smallBg;
		
        private bool _enableDragField;
        private GameCameraController _cameraController;

        bool isDragging;
		bool isPressed;

        /// <summary>
        /// Converts a screen-pixel drag into camera units.
        /// </summary>
        public float DragFieldSpeed
        {
            get { return 0.0013f; }
        }

        /// <summary>
        /// Set from outside. While it is false, a drag shows the unlock tip and does not move the
        /// camera.
        /// </summary>
        public bool EnableDragField
        {
            set { _enableDragField = value; }
        }

        public void Init(GameCameraController cameraController)
        {
            _cameraController = cameraController;
        }

        public void Attach()
        {
			if (!GameState.IsBigFieldEnabled)
				return;

			UIEventListener.Get(bigBg).onDrag += dragField;
			UIEventListener.Get(bigBg).onPress += press;
			UIEventListener.Get(bigBg).onTooltip += onHold;

			UIEventListener.Get(smallBg).onDrag += dragField;
			UIEventListener.Get(smallBg).onPress += press;
			UIEventListener.Get(smallBg).onTooltip += onHold;
        }

        public void Detach()
        {
			UIEventListener.Get(bigBg).onDrag -= dragField;
			UIEventListener.Get(bigBg).onPress -= press;
			UIEventListener.Get(bigBg).onTooltip -= onHold;
			
			UIEventListener.Get(smallBg).onDrag -= dragField;
			UIEventListener.Get(smallBg).onPress -= press;
			UIEventListener.Get(smallBg).onTooltip -= onHold;
        }

        void dragField(GameObject go, Vector2 delta)
        {
            var isOnlyOneTouch = Input.touchCount == 1;
            // Dragging starts only once a single-finger drag is seen, and it stays on until press
            // reports the release. A second finger added later therefore does not stop it.
            if (isOnlyOneTouch && !isDragging)
            {
                isDragging = true;
            }

            // The tip is shown only if no bubble is already on screen, so a continuous drag does
            // not restart it every frame.
            if (!_enableDragField && !AssemblePageUIManager.instance.Bubble.IsShowing)
            {
                AssemblePageUIManager.instance.Bubble.ShowBubbleTip(SmartLocalization.LanguageManager.Instance.GetTextValue("Unlock_Button_Tip1"));
            }

            if (!isDragging || !_enableDragField) 
                return;

            // The delta is negated so the field follows the finger. A drag of (100, 0) pixels
            // moves the camera by (-0.13, 0).
            _cameraController.MoveCamera(-delta*DragFieldSpeed);
        }

		void press(GameObject go, bool state)
		{
			isPressed = state;
			
			// Releasing the press ends the drag, so the next drag must again start with a single
			// touch.
			if (!state)
				isDragging = false;
		}

        void onHold(GameObject go, bool state)
        {
        }
    }
}
