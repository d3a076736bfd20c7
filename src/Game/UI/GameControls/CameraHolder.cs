/*
 * Keeps the game camera and the overlay camera in step. The setters write both cameras, and on the
 * big field LateUpdate copies the game camera's position and size to the overlay after every
 * Update. Init must run before any property is used.
 */
using UnityEngine;

namespace Game.UI.GameControls
{
	public class CameraHolder : MonoBehaviour
	{
        UICamera UiCamera;
		Camera Game,Overlay;
		Transform GameTransform,OverlayTransform;
		public void Init(){

			Game = ServiceLocator.sharedInstance.GameCamera;
            GameTransform = Game.transform;

            Overlay = ServiceLocator.sharedInstance.OverlayCamera;
            OverlayTransform = Overlay.transform;

            UiCamera = ServiceLocator.sharedInstance.MainCamera.GetComponent<UICamera>();
		}

		public float OrthoSize {

			get { return Game.orthographicSize; }
			set { Game.orthographicSize = Overlay.orthographicSize = value; }
		}

		public Vector3 Position {
			
			get { return GameTransform.position; }
			set { GameTransform.position = OverlayTransform.position = value; }
		}

		public bool UICameraEnabled
		{
			get{return UiCamera.enabled;}
			set{UiCamera.enabled = value;}
		}

	   void LateUpdate()
	   {
		   if (!GameState.IsBigFieldEnabled)
			   return;

		   // Copying in LateUpdate also mirrors changes made directly on the game camera, such as
		   // tweens.
		   OverlayTransform.position = GameTransform.position;
		   Overlay.orthographicSize = Game.orthographicSize;
	   }
	}
}
