/*
 * Holds the app's shared palette as static colors. Channel values from 0 to 255 are divided by 255
 * to fall in Unity's 0 to 1 range.
 */
using UnityEngine;

namespace EvraVia.Appendix
{
    public static class ColorProvider
    {
        // Theming

        public static Color BackgroundDarkGrayColor = new Color(39.0f / 255.0f, 39.0f / 255.0f, 39.0f / 255.0f);
        /// <summary>
        /// These are plain mutable static fields, so assigning one changes the color for every
        /// caller that reads it afterwards.
        /// </summary>
        public static Color InactiveDarkGrayColor = new Color(61.0f / 255.0f, 61.0f / 255.0f, 61.0f / 255.0f);
        public static Color IconDarkGrayColor = new Color(45.0f / 255.0f, 45.0f / 255.0f, 45.0f / 255.0f);
        public static Color LightGrayColor = new Color(99.0f / 255.0f, 99.0f / 255.0f, 99.0f / 255.0f);
        public static Color OffWhiteColor = new Color(246.0f / 255.0f, 247.0f / 255.0f, 235.0f / 255.0f);

        // Effects

        public static Color HelpColor = new Color(1f, 210.0f / 255.0f, 63.0f / 255.0f);
        public static Color PauseColor = new Color(242.0f / 255.0f, 1.0f, 0.0f);
        public static Color PositiveColor = new Color(176.0f / 255.0f, 254.0f / 255.0f, 118.0f / 255.0f);
        public static Color NegativeColor = new Color(254.0f / 255.0f, 118.0f / 255.0f, 118.0f / 255.0f);
        public static Color LowTimeColor = new Color(254.0f / 255.0f, 75.0f / 255.0f, 75.0f / 255.0f);

        /// <summary>
        /// White at alpha 0.5. The other colors use the three-argument constructor, which sets
        /// alpha to 1.
        /// </summary>
        public static Color FlashTileColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    }
}
