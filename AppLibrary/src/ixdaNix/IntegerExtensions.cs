/*
 * Extension helpers that turn an enum into a Java integer and scale integer or float dp values by
 * the display density. They round by adding 0.5 before truncation.
 */
using Android.Content;
using System;

namespace ixdaNix
{
    public static class IntegerExtensions
    {
        public static Java.Lang.Integer ToJavaInt(this Enum value)
        {
            return new Java.Lang.Integer(Convert.ToInt32(value));
        }

        public static int ToDp(this int value)
        {
            var existingSize = value;
            var scale = App.Application.Resources.DisplayMetrics.Density;
            // With density 2.0, a value of 10 gives 10 * 2 + 0.5 = 20.5, truncated to 20.
            return (int)(existingSize * scale + 0.5f);
        }

        public static float ToPixels(this float dpi, Context context)
        {
            return (dpi * context.Resources.DisplayMetrics.Density + 0.5f);
        }

        public static int ToPixels(this int dpi, Context context)
        {
            return (int)(dpi * context.Resources.DisplayMetrics.Density + 0.5f);
        }
    }
}
