/*
 * Holds the countdown popup's fade and scale tweens, the tween replayed for each number, and the
 * label showing the count.
 */
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
    public class PopUpAdvertizingTimeView: ViewBase
    {
        public TweenAlpha viewTweenAlpha;
        public TweenScale tweenScale;
        public TweenLabel TweenLabel;
        public UILabel labelTime;
    }
}
