// Stand-in for the Android platform: Android.Content (contexts, intents, shared preferences kept in files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string AudioService = "audio";
        public const string LayoutInflaterService = "layout_inflater";

        protected Context() { }

        protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract Context ApplicationContext { get; }
        public abstract AssetManager Assets { get; }
        public abstract Resources Resources { get; }
        public abstract string PackageName { get; }
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void StartActivity(Intent intent);
        public abstract PackageManager PackageManager { get; }
        public abstract ContentResolver ContentResolver { get; }
        public abstract Java.IO.File GetExternalFilesDir(string type);
        public abstract Java.IO.File FilesDir { get; }
        public abstract Java.IO.File CacheDir { get; }
        public abstract void SetTheme(int resid);

        public TypedArray ObtainStyledAttributes(Util.IAttributeSet set, int[] attrs) => new TypedArray(this, set, attrs);
    }

    /// <summary>All contexts of the host share one application's resources, assets, services and preferences.</summary>
    public class ContextWrapper : Context
    {
        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        static Resources resources;
        static AssetManager assets;
        static string packageName;

        protected ContextWrapper() { }

        protected ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        static readonly PackageManager packageManager = new PackageManager();
        static readonly ContentResolver contentResolver = new ContentResolver();

        public override Context ApplicationContext => Application.Context;
        public override PackageManager PackageManager => packageManager;
        public override ContentResolver ContentResolver => contentResolver;
        public override Java.IO.File FilesDir => Dir("files");
        public override Java.IO.File CacheDir => Dir("cache");

        /// <summary>
        /// A folder under the app data directory is always created and returned, where Android may
        /// return null when external storage is not available.
        /// </summary>
        public override Java.IO.File GetExternalFilesDir(string type) => Dir(Path.Combine("external", "files", type ?? ""));

        static Java.IO.File Dir(string name)
        {
            var dir = Path.Combine(Application.DataDirectory, name);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        /// <summary>
        /// Empty in this stub, so no theme is applied, unlike Android.
        /// </summary>
        public override void SetTheme(int resid) { }

        public Context BaseContext => this;

        /// <summary>
        /// The intent is only recorded. It is launched only when it names a component type.
        /// Implicit intents are never matched to an activity, and no ActivityNotFoundException is
        /// thrown, unlike Android.
        /// </summary>
        public override void StartActivity(Intent intent)
        {
            lock (Activity.Started)
                Activity.Started.Add(intent);
            if (intent.ComponentType != null)
                OS.Looper.MainLooper.Post(() => Activity.Launch(intent, null, -1));
        }

        public override AssetManager Assets => assets ?? (assets = new AssetManager());
        public override Resources Resources => resources ?? (resources = new Resources());

        public override string PackageName
        {
            get
            {
                if (packageName == null)
                {
                    var manifest = Path.Combine(Application.AppDirectory, "AndroidManifest.xml");
                    packageName = (File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : null)
                        ?? Application.Context.GetType().Assembly.GetName().Name.ToLowerInvariant();
                }
                return packageName;
            }
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var file = Path.Combine(Application.DataDirectory, "shared_prefs", name + ".xml");
            lock (preferences)
            {
                if (!preferences.TryGetValue(file, out var prefs))
                    preferences[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        public override Java.Lang.Object GetSystemService(string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case LocationService: service = new LocationManager(); break;
                        case AlarmService: service = new AlarmManager(); break;
                        case NotificationService: service = new NotificationManager(); break;
                        case DownloadService: service = new DownloadManager(); break;
                        case InputMethodService: service = new Views.InputMethods.InputMethodManager(); break;
                        case AudioService: service = new Media.AudioManager(); break;
                        case LayoutInflaterService: return Views.LayoutInflater.From(this);
                        default: return null;
                    }
                    services[name] = service;
                }
                return service;
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000,
        ClearTop = 0x4000000, ClearTask = 0x8000, ReorderToFront = 0x20000,
    }

    public interface IDialogInterface : Runtime.IJavaObject
    {
        void Dismiss();
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener : Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener : Runtime.IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }

        public int Which { get; }
        public bool IsChecked { get; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public List<string> Actions { get; } = new List<string>();
        public List<string> Categories { get; } = new List<string>();

        public void AddAction(string action) => Actions.Add(action);

        public void AddCategory(string category) => Categories.Add(category);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// The URI path is opened directly as a local file, with no content provider involved. For
        /// the content scheme, the path is rooted at the file system root.
        /// </summary>
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Scheme == "content" ? "/" + uri.Path.TrimStart('/') : uri.Path);

        /// <summary>
        /// All arguments are ignored and the cursor is always empty, unlike Android, which queries
        /// the provider behind the URI.
        /// </summary>
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => new EmptyCursor();

        sealed class EmptyCursor : Java.Lang.Object, Database.ICursor
        {
            public int Count => 0;
            public bool MoveToFirst() => false;
            public int GetColumnIndex(string columnName) => -1;
            public int GetInt(int columnIndex) => throw new IndexOutOfRangeException();
            public string GetString(int columnIndex) => throw new IndexOutOfRangeException();
            public void Close() { }
        }
    }

    public sealed class TypedArray : Java.Lang.Object
    {
        readonly Context context;
        readonly Util.IAttributeSet set;
        readonly int[] attrs;

        internal TypedArray(Context context, Util.IAttributeSet set, int[] attrs) { this.context = context; this.set = set; this.attrs = attrs ?? new int[0]; }

        string Raw(int index)
        {
            var key = index >= 0 && index < attrs.Length ? context.Resources.GetKey(attrs[index]) : null;
            return key == null ? null : set?.GetAttributeValue(null, key.Substring(key.IndexOf('/') + 1));
        }

        public int GetInt(int index, int defValue) => int.TryParse(Raw(index), out var v) ? v : defValue;

    }

    public class Intent : Java.Lang.Object, OS.IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        OS.Bundle extras = new OS.Bundle();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type) { }

        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; ComponentType = o.ComponentType; Package = o.Package;
            extras = new OS.Bundle(o.extras);
            Categories.AddRange(o.Categories);
        }

        public Type ComponentType { get; private set; }
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; set; }
        public ClipData ClipData { get; set; }
        public List<string> Categories { get; } = new List<string>();
        public OS.Bundle Extras => extras;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras.Values[ExtraIntent] = target;
            chooser.extras.Values[ExtraTitle] = title;
            return chooser;
        }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        /// <summary>
        /// Only the package name is taken, and the class name is ignored, unlike Android, which
        /// sets the component class as well.
        /// </summary>
        public Intent SetComponent(ComponentName component) { Package = component.PackageName; return this; }
        public Intent SetClass(Context packageContext, Type type) { ComponentType = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent ReplaceExtras(OS.Bundle extras) { this.extras = new OS.Bundle(extras); return this; }
        public Intent PutExtras(OS.Bundle extras) { this.extras.PutAll(extras); return this; }

        Intent Put(string name, object value) { extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, OS.IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, OS.IParcelable[] value) => Put(name, value);

        public bool HasExtra(string name) => extras.ContainsKey(name);
        public string GetStringExtra(string name) => extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.GetBoolean(name, defaultValue);
        public int[] GetIntArrayExtra(string name) => extras.GetIntArray(name);
        public byte[] GetByteArrayExtra(string name) => extras.Get(name) as byte[];
        public OS.IParcelable[] GetParcelableArrayExtra(string name) => extras.GetParcelableArray(name);
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }

        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        public int ItemCount => items.Count;

        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(Net.Uri uri) { Uri = uri; }

            public Net.Uri Uri { get; }
        }
    }

    public interface ISharedPreferences : Runtime.IJavaObject
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
        bool Commit();
    }

    /// <summary>Kept in Android's own file shape: &lt;map&gt;&lt;string name="key"&gt;value&lt;/string&gt;...&lt;/map&gt; (&lt;boolean&gt; and &lt;int&gt; with a value attribute).</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, object> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? XDocument.Load(file).Root.Elements().ToDictionary(e => (string)e.Attribute("name"), e =>
                    e.Name.LocalName == "boolean" ? (object)((string)e.Attribute("value") == "true") : e.Name.LocalName == "int" ? int.Parse((string)e.Attribute("value")) : (object)e.Value)
                : new Dictionary<string, object>();
        }

        /// <summary>
        /// A stored value of another type gives the default here, while Android throws a
        /// ClassCastException.
        /// </summary>
        T Get<T>(string key, T defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) && value is T t ? t : defValue;
        }

        public string GetString(string key, string defValue) => Get(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public int GetInt(string key, int defValue) => Get(key, defValue);

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        bool Write(Dictionary<string, object> changes)
        {
            lock (values)
            {
                foreach (var change in changes)
                    if (change.Value == null)
                        values.Remove(change.Key);
                    else
                        values[change.Key] = change.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                new XDocument(new XElement("map", values.Select(v =>
                    v.Value is bool b ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", b ? "true" : "false"))
                    : v.Value is int i ? new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", i))
                    : new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(file + ".tmp");
                if (File.Exists(file))
                    File.Delete(file);
                File.Move(file + ".tmp", file);
                return true;
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }

            public ISharedPreferencesEditor PutInt(string key, int value) { changes[key] = value; return this; }

            public ISharedPreferencesEditor Remove(string key) { changes[key] = null; return this; }

            /// <summary>
            /// The file is written at once on the calling thread, unlike Android, which applies the
            /// change in memory and writes to disk in the background.
            /// </summary>
            public void Apply() => owner.Write(changes);

            /// <summary>
            /// This always returns true or throws when the write fails, while Android returns false
            /// on a failed write.
            /// </summary>
            public bool Commit() => owner.Write(changes);
        }
    }
}
