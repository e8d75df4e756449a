// Stand-in for the Android platform: Android.Content (contexts, intents, shared preferences kept in files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Locations;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string LocationService = "location";

        protected Context() { }

        protected Context(IntPtr handle, Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract Context ApplicationContext { get; }
        public abstract AssetManager Assets { get; }
        public abstract Resources Resources { get; }
        public abstract string PackageName { get; }
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Java.Lang.Object GetSystemService(string name);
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

        public override Context ApplicationContext => Application.Context;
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
                        default: return null;
                    }
                    services[name] = service;
                }
                return service;
            }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        internal Type ComponentType { get; }
    }

    public interface ISharedPreferences : Runtime.IJavaObject
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
        bool Commit();
    }

    /// <summary>Kept in Android's own file shape: &lt;map&gt;&lt;string name="key"&gt;value&lt;/string&gt;...&lt;/map&gt;.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        public SharedPreferences(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? XDocument.Load(file).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        bool Write(Dictionary<string, string> changes)
        {
            lock (values)
            {
                foreach (var change in changes)
                    if (change.Value == null)
                        values.Remove(change.Key);
                    else
                        values[change.Key] = change.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                new XDocument(new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(file + ".tmp");
                if (File.Exists(file))
                    File.Delete(file);
                File.Move(file + ".tmp", file);
                return true;
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            public Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }

            public void Apply() => owner.Write(changes);

            public bool Commit() => owner.Write(changes);
        }
    }
}
