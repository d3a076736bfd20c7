/*
 * Applies the theme colour from currentColorKey to the UILabel on the same GameObject when it
 * awakes in play mode.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    [RequireComponent(typeof(UILabel))]
    [ExecuteInEditMode]
    public class RuntimeLabelColor : RuntimeOneColorBase
    {
        private UILabel _sprite;

        protected override void Awake()
        {
            // Fetched before base.Awake, whose setColor call needs it.
            _sprite = GetComponent<UILabel>();
            base.Awake();
        }

        protected override void setColor()
        {
            if (_sprite == null)
                return;
            base.setColor();
            _sprite.color = ColorManager.GetColor(currentColorKey);
        }
    }
}
