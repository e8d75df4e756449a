/*
 * Marks a label as required by appending an asterisk. The text is drawn in the given color, black
 * by default, and the asterisk in red.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Java.Util;

namespace ixdaNix.Extensions
{
    public static class StringExtensions
    {
        public static SpannableString FormattedWithAsterix(this string text, Color? standardColor = null)
        {
            Color stdColor = standardColor.HasValue ? standardColor.Value : Color.Black;

            SpannableString fullString = new SpannableString(text + "*");
            // For "Name" (length 4) this span covers 0 to 4, and the red span below covers 4 to 5,
            // which is the appended asterisk.
            fullString.SetSpan(new ForegroundColorSpan(stdColor), 0, text.Length, SpanTypes.ExclusiveExclusive);
            fullString.SetSpan(new ForegroundColorSpan(Color.Red), text.Length, text.Length + 1, SpanTypes.ExclusiveExclusive);

            return fullString;
        }
    }
}
