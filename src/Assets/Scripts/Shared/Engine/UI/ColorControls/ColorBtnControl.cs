using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    /// <summary>
    /// Базовый класс позволяющий установить цвет кнопки.
    /// Кэширует используемый цвет и переопределяет его при необходимости.
    /// </summary>
    public class ColorBtnControl : ColorControlBase
    {
        /// <summary>
        /// Контрол для установки цвета.
        /// </summary>
        public UIButtonColor Control;

        /// <summary>
        /// Ключ цвета для нормального состояния кнопки.
        /// </summary>
        public ColorManager.KEY_COLOR KeyNormal;

        /// <summary>
        /// Ключ цвета для состояния наведения курсора для кнопки.
        /// </summary>
        public ColorManager.KEY_COLOR KeyHover;

        /// <summary>
        /// Ключ цвета для нажатой кнопки.
        /// </summary>
        public ColorManager.KEY_COLOR KeyPressed;

        /// <summary>
        /// Ключ цвета для отключенной кнопки.
        /// </summary>
        public ColorManager.KEY_COLOR KeyDisabled;

        public override void SetColor()
        {
            Control.defaultColor = RequestColor(KeyNormal, Control.defaultColor);
            Control.hover = RequestColor(KeyHover, Control.hover);
            Control.pressed = RequestColor(KeyPressed, Control.pressed);
            Control.disabledColor = RequestColor(KeyDisabled, Control.disabledColor);
        }
    }
}
