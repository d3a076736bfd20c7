/*
 * A single page-indicator dot drawn with a UISprite. Awake captures the default size, the reduced
 * sizes and the selected colour, and SetState switches among them. Every state except Invisible
 * first restores the default look and then applies its one change. Because the sprite colour
 * includes alpha, that reset also makes an invisible dot visible again.
 */
using System;
using Assets.Scripts.Shared.Engine.UI.ColorControls;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ScrollPoints
{
    public class ScrollPoint : MonoBehaviour
    {
        /// <summary>
        /// Centered and Small exist here, but ScrollPointsManager never sets them.
        /// </summary>
        public enum PointState
        {
            Default,
            Selected,
            Centered,
            Medium,
            Small,
            Invisible,
        }

        private UISprite _sprite;
        /// <summary>
        /// Captured from the sprite's size in Awake; all other sizes derive from it.
        /// </summary>
        private IntVector2 _defaultSize;
        /// <summary>
        /// Opaque black, used for every non-coloured state.
        /// </summary>
        private Color _defaultColor = new Color32(0, 0, 0, 255);
        private Color _centeredColor = Color.red;
        private Color32 _selectedColor;
        private IntVector2 _mediumSize;
        private IntVector2 _smallSize;

        private void Awake()
        {
            _sprite = GetComponent<UISprite>();
            _defaultSize = (IntVector2)_sprite.localSize;
            // Medium is 70% and Small 40% of the default size.
            _mediumSize = _defaultSize * 0.7f;
            _smallSize = _defaultSize * 0.4f;
            // The selected colour is read once from ColorManager and isn't refreshed later.
            _selectedColor = ColorManager.GetColor(ColorManager.KEY_COLOR.Active_Good);
        }

        public void SetState(PointState state)
        {
            switch (state)
            {
                case PointState.Default:
                    resetPoint();
                    break;
                case PointState.Selected:
                    resetPoint();
                    _sprite.color = _selectedColor;
                    break;
                case PointState.Centered:
                    resetPoint();
                    _sprite.color = _centeredColor;
                    break;
                case PointState.Medium:
                    resetPoint();
                    _sprite.SetDimensions(_mediumSize.x, _mediumSize.y);
                    break;
                case PointState.Small:
                    resetPoint();
                    _sprite.SetDimensions(_smallSize.x, _smallSize.y);
                    break;
                case PointState.Invisible:
                    // Only alpha changes, so size and colour stay as they were.
                    _sprite.alpha = 0;
                    break;
                default:
                    // Undefined enum values are rejected with an exception.
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }

        public void Dispose()
        {
            // Unity destroys the object at the end of the current frame, not at once.
            Destroy(gameObject);
        }

        private void resetPoint()
        {
            // Reactivates the object in case it was switched off, then restores size and colour.
            _sprite.cachedGameObject.SetActive(true);
            _sprite.SetDimensions(_defaultSize.x, _defaultSize.y);
            _sprite.color = _defaultColor;
        }
    }
}
