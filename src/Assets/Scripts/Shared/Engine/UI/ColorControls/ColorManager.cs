/*
 * Central theme palette that maps each KEY_COLOR to a fixed colour, built lazily on the first
 * lookup from 0–255 channel values. Colour controls call GetColor, and unknown keys, including
 * NONE, come back white.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ColorControls
{
    public static class ColorManager
    {
        /// <summary>
        /// The values are not in sequence. Inspector fields store the integer, so a new key needs
        /// an unused number and existing numbers must not change.
        /// </summary>
        public enum KEY_COLOR
        {
            NONE = 0,
            Active_Craft = 1,
            Inactive_Craft = 2,
            Shared_Bg_Craft = 3,
            Disabled_Craft = 17,
            Difficult_Progress_Craft = 18,
            Color1_Yellow = 19,
            Color2_Orange = 20,
            Green_Good = 21,
            Active_Good = 4,
            Inactive_Good = 5,
            Shared_Bg_Good = 6,
            Disabled_Good = 16,
            Disabled_Button = 7,
            View_Bg = 8,
            Requared_Input_Craft = 9,
            Requared_Input_Good = 10,
            Input_Craft = 11,
            Input_Good = 12,
            Facebook_Btn = 13,
            Completed_Chest_Day_Craft = 14,
            Completed_Chest_Day_Good = 15,
            Background_Good = 23
        }

        private const float _MaxRangeColor = 255f;

        /// <summary>
        /// Filled once by SetColor and never changed afterwards.
        /// </summary>
        private static Dictionary<KEY_COLOR, Color> _colors = new Dictionary<KEY_COLOR, Color>();

        public static Color GetColor(KEY_COLOR key)
        {
            // The palette fills on the first call only; filling it a second time would throw on
            // the duplicate Add.
            if (_colors.Count == 0)
                SetColor();
            if (_colors.ContainsKey(key))
                return _colors[key];
            // NONE and any key without an entry return white rather than throwing.
            return Color.white;
        }

        /// <summary>
        /// Some keys share a colour, such as Inactive_Good and Disabled_Good. Each key still needs
        /// its own Add, or GetColor returns white for it.
        /// </summary>
        private static void SetColor()
        {
            _colors.Add(KEY_COLOR.Active_Craft, createColor(177, 92, 212, 255));
            _colors.Add(KEY_COLOR.Inactive_Craft, createColor(113, 41, 163, 255));
            _colors.Add(KEY_COLOR.Shared_Bg_Craft, createColor(68, 85, 101, 255));
            _colors.Add(KEY_COLOR.Disabled_Craft, createColor(34, 30, 39, 255));
            _colors.Add(KEY_COLOR.Difficult_Progress_Craft, createColor(97, 178, 18, 255));
            _colors.Add(KEY_COLOR.Color1_Yellow, createColor(255, 204, 41, 255));
            _colors.Add(KEY_COLOR.Color2_Orange, createColor(250, 114, 21, 255));
            _colors.Add(KEY_COLOR.Green_Good, createColor(52, 148, 33, 255));
            _colors.Add(KEY_COLOR.Active_Good, createColor(212, 20, 90, 255));
            _colors.Add(KEY_COLOR.Inactive_Good, createColor(34, 30, 39, 255));
            _colors.Add(KEY_COLOR.Shared_Bg_Good, createColor(68, 85, 101, 255));
            _colors.Add(KEY_COLOR.Disabled_Good, createColor(34, 30, 39, 255));
            _colors.Add(KEY_COLOR.Disabled_Button, createColor(128, 128, 128, 255));
            _colors.Add(KEY_COLOR.View_Bg, createColor(67, 69, 77, 255));
            _colors.Add(KEY_COLOR.Requared_Input_Craft, createColor(255, 127, 24, 255));
            _colors.Add(KEY_COLOR.Requared_Input_Good, createColor(255, 127, 24, 255));
            _colors.Add(KEY_COLOR.Input_Craft, createColor(180, 184, 184, 255));
            _colors.Add(KEY_COLOR.Input_Good, createColor(182, 184, 184, 255));
            _colors.Add(KEY_COLOR.Facebook_Btn, createColor(44, 68, 114, 255));
            _colors.Add(KEY_COLOR.Completed_Chest_Day_Craft, createColor(178, 92, 213, 255));
            _colors.Add(KEY_COLOR.Completed_Chest_Day_Good, createColor(144, 20, 90, 255));
            _colors.Add(KEY_COLOR.Background_Good, createColor(19, 7, 20, 255));
        }

        private static Color createColor(int r, int g, int b, int a = 255)
        {
            // Scales each 0–255 channel to Unity's 0–1 range: 177 becomes 177 / 255 ≈ 0.694, and
            // 255 gives 1.
            return new Color(r / _MaxRangeColor, g / _MaxRangeColor, b / _MaxRangeColor, a / _MaxRangeColor);
        }
    }
}
