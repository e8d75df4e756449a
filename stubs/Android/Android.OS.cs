// Stand-in for the Android platform: Android.OS. The main thread is the one that calls Looper.PrepareMainLooper; work posted
// to it (Handler, RunOnUiThread, View.Post, await continuations) runs when the host calls Looper.MainLooper.RunUntilIdle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public interface IParcelable : Runtime.IJavaObject
    {
    }

    public interface IBinder : Runtime.IJavaObject
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle other) { if (other != null) foreach (var v in other.Values) Values[v.Key] = v.Value; }

        public bool ContainsKey(string key) => Values.ContainsKey(key);

        public void PutAll(Bundle bundle) { foreach (var v in bundle.Values) Values[v.Key] = v.Value; }

        public object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;

        T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => Values[key] = value;
        public void PutInt(string key, int value) => Values[key] = value;
        public void PutBoolean(string key, bool value) => Values[key] = value;
        public void PutIntArray(string key, int[] value) => Values[key] = value;

        public string GetString(string key) => Get<string>(key, null);
        public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
        public int[] GetIntArray(string key) => Get<int[]>(key, null);
        public IParcelable[] GetParcelableArray(string key) => Get<IParcelable[]>(key, null);
    }

    public sealed class Looper : Java.Lang.Object
    {
        readonly Queue<Action> queue = new Queue<Action>();
        // The first draw of a resumed screen (a sync barrier on a device): it runs before work posted earlier.
        readonly Queue<Action> frame = new Queue<Action>();
        readonly Context context;
        int pending;
        Thread thread;

        Looper() { context = new Context(this); }

        public static Looper MainLooper { get; } = new Looper();

        public static void PrepareMainLooper()
        {
            // A second call just rebinds the looper to the calling thread, where Android throws
            // because the main looper is already prepared.
            MainLooper.thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(MainLooper.context);
        }

        internal bool IsCurrentThread => thread == null || Thread.CurrentThread == thread;

        internal void Post(Action action)
        {
            lock (queue) { queue.Enqueue(action); Monitor.PulseAll(queue); }
        }

        internal void PostFrame(Action action)
        {
            lock (queue) { frame.Enqueue(action); Monitor.PulseAll(queue); }
        }

        internal void PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) { Post(action); return; }
            Change(1);
            Task.Delay((int)delayMillis).ContinueWith(_ => { Post(action); Change(-1); });
        }

        void Change(int delta)
        {
            lock (queue) { pending += delta; Monitor.PulseAll(queue); }
        }

        public bool RunUntilIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0 && frame.Count == 0)
                    {
                        var left = end - DateTime.UtcNow;
                        if (pending <= 0) return true;
                        if (left <= TimeSpan.Zero) return false;
                        Monitor.Wait(queue, left);
                    }
                    next = frame.Count > 0 ? frame.Dequeue() : queue.Dequeue();
                }
                next();
            }
        }

        sealed class Context : SynchronizationContext
        {
            readonly Looper looper;

            public Context(Looper looper) { this.looper = looper; }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    looper.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override void OperationStarted() => looper.Change(1);

            public override void OperationCompleted() => looper.Change(-1);

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Binds to no looper and never throws, unlike Android, where this constructor throws on a
        /// thread without a prepared looper.
        /// </summary>
        public Handler() { }

    }

    public static class Build
    {
        public const string Manufacturer = "unknown";
        public const string Device = "generic";
        public const string Model = "host";

        public static class VERSION
        {
            /// <summary>
            /// Fixed at level 26 whatever the host, where a device reports its own API level.
            /// </summary>
            public const int SdkInt = 26;
            public const string Release = "8.0.0";
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static readonly string DirectoryDownloads = "Download";

        /// <summary>
        /// Always mounted here, where a device reports the actual state of its storage.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;
        public static Java.IO.File DataDirectory => new Java.IO.File(App.Application.DataDirectory);
        public static Java.IO.File RootDirectory => DataDirectory;

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var dir = Path.Combine(App.Application.DataDirectory, "external");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }
    }

    public sealed class StatFs : Java.Lang.Object
    {
        readonly DriveInfo drive;

        public StatFs(string path) { drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))); }

        /// <summary>
        /// Fixed at 4096, where Android reports the file system's own block size.
        /// </summary>
        public long BlockSize => 4096;
        public long AvailableBlocks => drive.AvailableFreeSpace / 4096;
        public long AvailableBytes => drive.AvailableFreeSpace;
    }

    public static class StrictMode
    {
        /// <summary>
        /// The policy is ignored here, where Android applies it to the process.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            VmPolicy() { }

            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}
