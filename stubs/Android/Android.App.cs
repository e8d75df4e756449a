// Stand-in for the Android platform: Android.App. The host says where the app's own files (Assets, Resources,
// AndroidManifest.xml) and its data folder are with Application.AppDirectory and Application.DataDirectory. Notifications
// are kept in NotificationManager.Posted and download requests in DownloadManager.Enqueued; no service runs.
using System;
using System.Collections.Generic;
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

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x8000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }

        internal Intent Intent { get; }

        /// <summary>
        /// requestCode and flags are ignored here, so every call gives a new wrapper. Android uses
        /// them to match or update an existing pending intent.
        /// </summary>
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        /// <summary>Starts the activity (only activities' pending intents are sent here: a tapped notification).</summary>
        public void Send() => Application.Context.StartActivity(Intent);
    }

    public enum AlarmType { ElapsedRealtime = 3 }

    /// <summary>The host runs no services, so alarms are taken and never go off.</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public abstract class Service : ContextWrapper
    {
    }

    public enum NotificationImportance { Default = 3 }

    public sealed class Notification : Java.Lang.Object
    {
        internal Notification(string title, string text) { Title = title; Text = text; }

        public string Title { get; }
        public string Text { get; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// importance is discarded in this stub, while Android keeps it on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
        public Graphics.Color LightColor { get; set; }

        public void EnableLights(bool lights) { }

        public void EnableVibration(bool vibration) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification) { lock (Posted) Posted[id] = notification; }

        public void Cancel(int id) { lock (Posted) Posted.Remove(id); }

        public NotificationChannel GetNotificationChannel(string channelId) => channels.TryGetValue(channelId, out var c) ? c : null;

        public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;
    }

    [Flags]
    public enum DownloadNetwork { Mobile = 1, Wifi = 2 }

    public class DownloadManager : Java.Lang.Object
    {
        public List<Request> Enqueued { get; } = new List<Request>();

        /// <summary>
        /// The id returned is the request's 1-based place in Enqueued, and no download is made. On
        /// Android the id comes from the download service.
        /// </summary>
        public long Enqueue(Request request) { lock (Enqueued) { Enqueued.Add(request); return Enqueued.Count; } }

        public class Request : Java.Lang.Object
        {
            public Request(Net.Uri uri) { Uri = uri; }

            public Net.Uri Uri { get; }
            public string Title { get; private set; }
            public string Destination { get; private set; }

            /// <summary>
            /// This method and the next two ignore their argument and only return the request.
            /// </summary>
            public Request SetAllowedNetworkTypes(DownloadNetwork flags) => this;
            public Request SetAllowedOverRoaming(bool allowed) => this;
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public Request SetTitle(string title) { Title = title; return this; }

            public Request SetDestinationInExternalFilesDir(Context context, string dirType, string subPath)
            {
                // Destination is only dirType joined to subPath. Android puts the file under the
                // app's external files folder for dirType.
                Destination = System.IO.Path.Combine(dirType, subPath);
                return this;
            }
        }
    }
}
