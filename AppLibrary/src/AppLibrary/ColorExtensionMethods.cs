/*
 * Converts System.Drawing colors to a hex string or to Android colors.
 */
using System;

namespace AppLibrary
{
    public static class ColorExtensionMethods
    {
        /// <summary>
        /// Drops alpha: R=255, G=0, B=128 gives "#FF0080".
        /// </summary>
        public static string ToHex(this System.Drawing.Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        public static Android.Graphics.Color ToAndroidColor(this System.Drawing.Color c)
        {
            var color = Android.Graphics.Color.Black;
            try
            {
                // Prepends "#" if it is missing; a color built from ARGB has an eight-digit hex
                // Name, which parses as #AARRGGBB.
                color = Android.Graphics.Color.ParseColor((!c.Name.Contains("#") ? "#" : "") + c.Name);
            }
            catch
            {
                // If Name cannot be parsed, the color is rebuilt from its ARGB channels.
                color = new Android.Graphics.Color(c.R, c.G, c.B, c.A);
            }
            return color;
        }
    }
}
