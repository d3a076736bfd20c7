/*
 * Applies the theme colour from currentColorKey to the UISprite on the same GameObject when it
 * awakes in play mode.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    [RequireComponent(typeof(UISprite))]
    [ExecuteInEditMode]
    public class RuntimeSpriteColor : RuntimeOneColorBase
    {
        private UISprite _sprite;

        protected override void Awake()
        {
            // Fetched before base.Awake, whose setColor call needs it.
            _sprite = GetComponent<UISprite>();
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
