/*
 * Holds the tutorial cloud's references: message and title labels, a background sprite flipped to
 * point a direction, and a fade tween.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class TutorialCloudView : ViewBase
    {
        public UILabel labelMSG;
        public UILabel TitleLabel;
        public UILabel TitleMessageLabel;
        public UISprite BgCloud;
        public TweenAlpha tweenAlpha;
    }
}
