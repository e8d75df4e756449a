// Stand-in for the Android platform: Android.App. The host says where the app's own files (Assets, Resources,
// AndroidManifest.xml) and its data folder are with Application.AppDirectory and Application.DataDirectory.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : ContextWrapper
    {
        static string appDirectory, dataDirectory;

        /// <summary>The app's own folder: ANDROID_APP_DIR, else the folder the program runs from.</summary>
        public static string AppDirectory
        {
            get => appDirectory ?? Environment.GetEnvironmentVariable("ANDROID_APP_DIR") ?? AppDomain.CurrentDomain.BaseDirectory;
            set => appDirectory = value;
        }

        /// <summary>The app's data folder (shared_prefs/ lives here): ANDROID_DATA_DIR, else the Personal folder that the app keeps its databases in.</summary>
        public static string DataDirectory
        {
            get => dataDirectory ?? Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            set => dataDirectory = value;
        }

        public static Context Context { get; private set; }

        public Application() { Context = this; }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = this; }

        public virtual void OnCreate() { }

        public virtual void OnLowMemory() { }

        public virtual void OnTerminate() { }
    }

    public class Activity : Views.ContextThemeWrapper
    {
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }

        internal Intent Intent { get; }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public enum AlarmType { ElapsedRealtime = 3 }

    /// <summary>The host runs no services, so alarms are taken and never go off.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
    }
}
