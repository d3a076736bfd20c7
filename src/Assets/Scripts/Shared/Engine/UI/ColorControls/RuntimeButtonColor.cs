/*
 * Sets all four states of an NGUI UIButtonColor on the same GameObject from theme keys, recording
 * the keys used in the current* fields.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public class RuntimeButtonColor : RuntimeColorBase
    {
        [SerializeField]
        protected ColorManager.KEY_COLOR colorNormalKeyGood;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorHoverKeyGood;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorPressedKeyGood;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorDisabledKeyGood;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorNormalKeyCraft;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorHoverKeyCraft;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorPressedKeyCraft;
        [SerializeField]
        protected ColorManager.KEY_COLOR colorDisabledKeyCraft;
        [SerializeField]
        protected ColorManager.KEY_COLOR currentNormalColorKey;
        [SerializeField]
        protected ColorManager.KEY_COLOR currentHoverColorKey;
        [SerializeField]
        protected ColorManager.KEY_COLOR currentPressedColorKey;
        [SerializeField]
        protected ColorManager.KEY_COLOR currentDisabledColorKey;

        /// <summary>
        /// Stays null when the GameObject has no UIButtonColor, which turns setColor into a no-op.
        /// </summary>
        private UIButtonColor _btnColor;

        protected override void Awake()
        {
            _btnColor = GetComponent<UIButtonColor>();
            // The button must be fetched before base.Awake, because base.Awake calls setColor,
            // which does nothing while _btnColor is null.
            base.Awake();
        }

        protected override void setColor()
        {
            if (_btnColor == null)
                return;
            currentNormalColorKey = colorNormalKeyGood;
            currentHoverColorKey = colorHoverKeyGood;
            currentPressedColorKey = colorPressedKeyGood;
            currentDisabledColorKey = colorDisabledKeyGood;
            // A NONE key here yields white from ColorManager rather than the button's previous
            // colour, unlike ColorControlBase.RequestColor.
            _btnColor.defaultColor = ColorManager.GetColor(currentNormalColorKey);
            _btnColor.hover = ColorManager.GetColor(currentHoverColorKey);
            _btnColor.pressed = ColorManager.GetColor(currentPressedColorKey);
            _btnColor.disabledColor = ColorManager.GetColor(currentDisabledColorKey);
        }
    }
}
