/*
 * Holds the inspector references for the shared photos screen: fade tween, title label, photo
 * builder and close button.
 */
namespace Game.UI
{
    using UnityEngine;
    using SmartLocalization;

    public class SocialPhotosView : Assets.Scripts.Shared.Engine.UI.ViewBase
    {
        [Header("View")]
        public TweenAlpha viewTweenAlpha;
        public UILabel ViewTitle;
        
        public SharedPhotoBuilder sharedPhotoBuilder;

        [Header("View buttons")]
        public GameObject btnClose;
	}
}
