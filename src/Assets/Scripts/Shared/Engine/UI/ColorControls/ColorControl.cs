/*
 * Recolours one NGUI widget on Awake from Key, keeping its existing colour when Key is NONE.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public class ColorControl : ColorControlBase
    {
        public UIWidget Control;
        public ColorManager.KEY_COLOR Key;

        public override void SetColor()
        {
            Control.color = RequestColor(Key, Control.color);
        }
    }
}
