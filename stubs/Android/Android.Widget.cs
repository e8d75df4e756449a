// Stand-in for the Android platform: Android.Widget (toasts are recorded for the host to show).
using System.Collections.Generic;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        /// <summary>Texts of the toasts shown, oldest first; the host reads and clears it.</summary>
        public static readonly List<string> Shown = new List<string>();

        readonly string text;

        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            lock (Shown)
                Shown.Add(text);
        }
    }
}
