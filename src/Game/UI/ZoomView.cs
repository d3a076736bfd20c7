/*
 * Holds references for a zoomable picture view and tracks whether its texture has loaded.
 * LocalTextureLoaded sets that flag and pops a loading overlay if one is the top controller.
 * IsVisible always reports true.
 */
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class ZoomView : ViewBase, IHaveTexture
    {
        public UITexture image;
        public UISprite Border;
        public UIDragObject drag;
        public GameObject rootView;
        public UIPanel PanelForPicture;
        public UIStretch Overlay;
        public GameObject btnOverlay;
        public GameObject btnClose;
        public TweenAlpha viewTweenAlpha;


        public void LocalTextureLoaded(List<UITexture> victims)
        {
            _textureLoaded = true;
            // The pop happens only when the loading overlay is on top, so no other controller is
            // removed by mistake.
            if (NavigationController.TopViewController.GetType() == typeof(LoadingOverlayViewController))
            {
                NavigationController.PopViewController();
            }
        }

        public bool IsTextureLoaded
        {
            get => _textureLoaded;
        }
            
        public bool IsVisible
        {
            get => true;
        }
            
        private bool _textureLoaded = false;
    }
}
