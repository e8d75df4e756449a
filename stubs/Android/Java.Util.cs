// Stand-in for the Android platform: Java.Util.
namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = (language ?? "").ToLowerInvariant(); }

        public string Language { get; }
    }
}
