// Stand-in for the Android platform: Java.Net (URL reads through .NET's web request).
using System.IO;
using System.Net;

namespace Java.Net
{
    public sealed class URL : Java.Lang.Object
    {
        readonly string spec;

        public URL(string spec) { this.spec = spec; }

        public Stream OpenStream()
        {
            var response = WebRequest.Create(spec).GetResponse();
            var copy = new MemoryStream();
            using (response)
            using (var s = response.GetResponseStream())
                s.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }
    }
}
