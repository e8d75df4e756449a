// Stand-in for a piece of Xamarin.Android's base class library (Mono's mobile profile) that the
// net48 reference assemblies lack: deconstruction of dictionary entries.
namespace System.Collections.Generic
{
    public static class KeyValuePairDeconstruction
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
