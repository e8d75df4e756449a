// Stand-in for the Android platform: Java.IO (files are the host's own files).
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string path) { Path = path; }

        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }

        public File(File parent, string child) : this(parent.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public string Parent => System.IO.Path.GetDirectoryName(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        /// <summary>
        /// Always true here, even when the folder already existed; Java returns true only when it
        /// created one.
        /// </summary>
        public bool Mkdirs() { Directory.CreateDirectory(Path); return true; }

        public bool Mkdir()
        {
            if (Exists() || !Directory.Exists(Parent)) return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool SetReadable(bool readable) => Exists();

        /// <summary>
        /// A non-empty folder makes this throw here, where Java returns false.
        /// </summary>
        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path);
            else if (Directory.Exists(Path)) Directory.Delete(Path);
            else return false;
            return true;
        }

        public override string ToString() => Path;
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { Path = path; }

        internal string Path { get; }
    }

    public class FileInputStream : Java.Lang.Object
    {
        public FileInputStream(string path) { FD = new FileDescriptor(path); }

        public FileDescriptor FD { get; }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }

        public IOException(string message) : base(message) { }
    }
}
