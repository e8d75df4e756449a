// Stand-in for the Android platform: Android.OS.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}
