/*
 * Variant that applies colours on Awake only in play mode, so its ExecuteInEditMode subclasses
 * leave edit-time colours alone. SetColor forwards to setColor.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public abstract class RuntimeColorBase : ColorControlBase, ICanChangeColor
    {
        protected abstract void setColor();

        protected virtual void Awake()
        {
            if (Application.isPlaying)
                setColor();
        }

        public override void SetColor()
        {
            setColor();
        }
    }
}
