/*
 * Sets both ends of a TweenColor from theme keys on Awake; either end keeps its inspector colour
 * when its key is NONE.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public class ColorControlTween : ColorControlBase
    {
        public TweenColor Control;
        public ColorManager.KEY_COLOR KeyFrom;
        public ColorManager.KEY_COLOR KeyTo;

        public override void SetColor()
        {
            Control.from = RequestColor(KeyFrom, Control.from);
            Control.to = RequestColor(KeyTo, Control.to);
        }
    }
}
