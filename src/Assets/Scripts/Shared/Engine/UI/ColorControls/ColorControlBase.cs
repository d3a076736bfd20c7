/*
 * Base for components that take theme colours from ColorManager on Awake. Subclasses apply them in
 * SetColor, and a NONE key keeps the element's current colour.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public abstract class ColorControlBase : MonoBehaviour
    {
        public abstract void SetColor();

        protected virtual Color RequestColor(ColorManager.KEY_COLOR key, Color defaultColor)
        {
            if (key != ColorManager.KEY_COLOR.NONE)
                return ColorManager.GetColor(key);
            return defaultColor;
        }

        private void Awake()
        {
            SetColor();
        }
    }
}
