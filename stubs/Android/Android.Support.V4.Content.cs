// Stand-in for the Android support library (Xamarin.Android.Support.Compat): Android.Support.V4.Content.
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Android.Content.Context context, int id) => context.Resources.GetColor(id).ToArgb();

        public static Drawable GetDrawable(Android.Content.Context context, int id) => Drawable.FromResource(context, id);

        /// <summary>
        /// Always reports Granted in this stub, unlike Android, which returns Denied for a
        /// permission the app has not been granted.
        /// </summary>
        public static Permission CheckSelfPermission(Android.Content.Context context, string permission) => Permission.Granted;

        public static Java.IO.File[] GetExternalFilesDirs(Android.Content.Context context, string type) => new[] { context.GetExternalFilesDir(type) };
    }

    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + System.Uri.EscapeUriString(System.IO.Path.GetFullPath(file.Path).TrimStart('/')));
    }
}
