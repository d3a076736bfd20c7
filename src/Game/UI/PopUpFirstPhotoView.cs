/*
 * Holds the first-photo popup's gallery, camera and overlay targets plus its fade tween.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class PopUpFirstPhotoView : ViewBase 
	{
		public GameObject btnGallery;
		public GameObject btnCamera;
		public GameObject overlay;
		public TweenAlpha viewTweenAlpha;
	}
}
