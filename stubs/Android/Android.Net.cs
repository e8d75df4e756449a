// Stand-in for the Android platform: Android.Net (Uri over .NET's Uri parsing; file URIs map to the host's files).
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// Null gives an empty string here, unlike Android's Uri.encode, which returns null.
        /// </summary>
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.IO.Path.GetFullPath(file.Path));

        System.Uri Parsed => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? u : null;

        public string Scheme => Parsed?.Scheme;
        public string Path => Parsed != null ? System.Uri.UnescapeDataString(Parsed.AbsolutePath) : text;
        public string LastPathSegment => Path?.TrimEnd('/').Substring(Path.TrimEnd('/').LastIndexOf('/') + 1);

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri u && u.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }
}
