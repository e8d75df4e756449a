// Stand-in for the Android support library (Xamarin.Android.Support.Compat): Android.Support.V4.Content.
namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Android.Content.Context context, int id) => context.Resources.GetColor(id).ToArgb();
    }
}
