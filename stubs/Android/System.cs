// Stand-in for a piece of Xamarin.Android's base class library (Mono's mobile profile) that the net48 reference
// assemblies lack: string.Contains with a comparison.
namespace System
{
    public static class StringContains
    {
        public static bool Contains(this string text, string value, StringComparison comparisonType) => text.IndexOf(value, comparisonType) >= 0;
    }
}
