// Stand-in for the Android platform: Android.Views.InputMethods (there is no soft keyboard).
using System;
using Android.OS;

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Always true and no keyboard appears, unlike Android, which returns whether the request
        /// was accepted.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) => true;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;

    }
}
