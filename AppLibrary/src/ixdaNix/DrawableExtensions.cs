/*
 * Tints a drawable by casting it to GradientDrawable and applying the color as a SrcAtop filter,
 * so any other drawable type throws InvalidCastException.
 */
using Android.Graphics;
using MetadataExtractor;

namespace ixdaNix
{
    public static class DrawableExtensions
    {
        public static void SetColor(this Android.Graphics.Drawables.Drawable drawable, Color color)
        {
            var gradient = (Android.Graphics.Drawables.GradientDrawable)drawable;
            gradient.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        }
    }
}
