/*
 * Base for single-colour controls: setColor copies colorKeyGoodOld into currentColorKey, which
 * subclasses look up in ColorManager after calling it.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public abstract class RuntimeOneColorBase : RuntimeColorBase
    {
        [SerializeField]
        protected ColorManager.KEY_COLOR colorKeyGoodOld;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorKeyCraft;
        [SerializeField]
        protected ColorManager.KEY_COLOR currentColorKey;

        protected override void setColor()
        {
            currentColorKey = colorKeyGoodOld;
        }
    }
}
