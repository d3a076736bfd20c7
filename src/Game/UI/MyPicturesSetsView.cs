/*
 * Holds the scene references for the picture-sets screen: its fade tween, the builder that fills
 * it and its close button.
 */
using Assets.Scripts.Shared.Engine.UI;
using Game.UI.PictureSetBuilder;
using UnityEngine;

namespace Game.UI
{
    public class MyPicturesSetsView : ViewBase
    {
        [Header("View")]
        public TweenAlpha viewTweenAlpha;
        public IMyPicturesSetsBuilder builder;

        [Header("View buttons")]
        public GameObject btnClose;

    }
}
