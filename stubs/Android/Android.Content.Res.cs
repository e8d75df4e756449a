// Stand-in for the Android platform: Android.Content.Res (resources and assets read from the app's own folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Util;

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }

    /// <summary>Files under Application.AppDirectory/Assets.</summary>
    public sealed class AssetManager : Java.Lang.Object
    {
        static string Root => System.IO.Path.Combine(Application.AppDirectory, "Assets");

        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(Root, path ?? "");
            if (!Directory.Exists(dir))
                return new string[0];
            return Directory.GetFileSystemEntries(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public Stream Open(string fileName) => File.OpenRead(System.IO.Path.Combine(Root, fileName));
    }

    /// <summary>
    /// Ids are the constants of the app's generated Resource class (found beside the Application class);
    /// values come from Application.AppDirectory/Resources/values*/*.xml, the configured language first.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        static readonly Dictionary<string, string> typeClassNames = new Dictionary<string, string> { { "anim", "Animation" }, { "attr", "Attribute" }, { "bool", "Boolean" }, { "dimen", "Dimension" } };
        Dictionary<int, string> idNames;
        Dictionary<string, int> nameIds;
        readonly Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();
        Configuration configuration = new Configuration { Locale = new Java.Util.Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName) };

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// The metrics argument is ignored in this stub, while on Android updateConfiguration also
        /// applies the given display metrics.
        /// </summary>
        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics) { configuration = config; }

        /// <summary>
        /// The defPackage argument is ignored here, unlike Android, which resolves the name within
        /// that package.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            LoadIds();
            return nameIds.TryGetValue(defType + "/" + name, out var id) ? id : 0;
        }

        public string GetString(int id)
        {
            var text = Value(id).Trim();
            text = text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : Regex.Replace(text, @"\s+", " ");
            return Regex.Replace(text, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
        }

        public bool GetBoolean(int id) => Value(id).Trim() == "true";

        public Graphics.Drawables.Drawable GetDrawable(int id) => Graphics.Drawables.Drawable.FromResource(Application.Context, id);

        public Color GetColor(int id)
        {
            var text = Value(id).Trim();
            if (text.Length == 4 || text.Length == 5)
                text = "#" + string.Concat(text.Substring(1).Select(c => new string(c, 2)));
            return Color.ParseColor(text);
        }

        internal string GetKey(int id)
        {
            LoadIds();
            return idNames.TryGetValue(id, out var key) ? key : null;
        }

        string Value(int id)
        {
            LoadIds();
            if (!idNames.TryGetValue(id, out var key))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            for (var depth = 0; depth < 10; depth++)
            {
                // Only the plain language folder and the default values folder are tried, unlike
                // Android, which also matches region and other qualifiers such as a values-en-rGB
                // folder.
                var lang = configuration.Locale?.Language;
                if (!(lang != null && Values("values-" + lang).TryGetValue(key, out var value)) && !Values("values").TryGetValue(key, out value))
                    throw new NotFoundException("Resource " + key + " #0x" + id.ToString("x"));
                if (!value.StartsWith("@"))
                    return value;
                key = value.Substring(1);
            }
            throw new NotFoundException("Resource loop at " + key);
        }

        Dictionary<string, string> Values(string folder)
        {
            lock (values)
            {
                if (values.TryGetValue(folder, out var map))
                    return map;
                map = new Dictionary<string, string>();
                var dir = System.IO.Path.Combine(Application.AppDirectory, "Resources", folder);
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        foreach (var e in XDocument.Load(file, LoadOptions.PreserveWhitespace).Root.Elements().Where(e => e.Attribute("name") != null))
                            map[(e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName) + "/" + (string)e.Attribute("name")] = e.Value;
                return values[folder] = map;
            }
        }

        void LoadIds()
        {
            if (idNames != null)
                return;
            var appType = Application.Context.GetType();
            var r = appType.Assembly.GetType(appType.Namespace + ".Resource") ?? appType.Assembly.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
            var ids = new Dictionary<int, string>();
            var names = new Dictionary<string, int>();
            foreach (var nested in r.GetNestedTypes())
            {
                var type = typeClassNames.FirstOrDefault(p => p.Value == nested.Name).Key ?? char.ToLowerInvariant(nested.Name[0]) + nested.Name.Substring(1);
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    names[type + "/" + field.Name] = id;
                    ids[id] = type + "/" + field.Name;
                }
            }
            nameIds = names;
            idNames = ids;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
