// Stand-in for the Android platform: the layout and menu inflation of Android.Views, reading the app's Resources/layout and
// Resources/menu files. Elements name widget classes (TextView, android.support.v7.widget.RecyclerView, ixdaNix.CustomViews.X).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    internal static class LayoutXml
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();

        static XElement Load(Context context, int id)
        {
            var key = context.Resources.GetKey(id) ?? throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            lock (files)
            {
                if (files.TryGetValue(key, out var root))
                    return root;
                var dir = Path.Combine(Application.AppDirectory, "Resources", key.Substring(0, key.IndexOf('/')));
                var name = key.Substring(key.IndexOf('/') + 1);
                // Reads the source XML, either .xml or .axml or any file whose name matches
                // without regard to case, from the app directory, unlike Android, which reads
                // compiled binary resources.
                var file = new[] { ".xml", ".axml" }.Select(ext => Path.Combine(dir, name + ext)).FirstOrDefault(File.Exists)
                    ?? (Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null)
                    ?? throw new Content.Res.Resources.NotFoundException("No file for " + key);
                return files[key] = XDocument.Load(file).Root;
            }
        }

        internal static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            var element = Load(context, resource);
            if (element.Name.LocalName == "merge" && root == null)
                throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
            return Build(context, element, root, attachToRoot);
        }

        static View Build(Context context, XElement e, ViewGroup parent, bool add)
        {
            switch (e.Name.LocalName)
            {
                case "merge":
                    foreach (var child in e.Elements())
                        Build(context, child, parent, true);
                    return parent;
                case "include":
                    var included = Load(context, ResourceId(context, (string)e.Attribute("layout"), "layout"));
                    if (included.Name.LocalName == "merge")
                        return Build(context, included, parent, true);
                    var view = Build(context, included, null, false);
                    Apply(context, view, e);
                    if (add) parent.AddView(view);
                    return view;
                case "requestFocus":
                    // Returns null without requesting focus, unlike Android, which gives focus to
                    // the enclosing view.
                    return null;
            }
            var name = e.Name.LocalName == "view" || e.Name.LocalName == "fragment" ? (string)e.Attribute("class") ?? (string)e.Attribute(XName.Get("name", AndroidNs)) : e.Name.LocalName;
            var type = Resolve(name);
            View result;
            if (e.Name.LocalName == "fragment")
            {
                // The fragment is placed in a FrameLayout built from the element's attributes,
                // whereas on Android the fragment's own view takes the element's place.
                var container = new FrameLayout(context);
                Apply(context, container, e);
                if (!(context is Activity activity) || !activity.AttachFragment(type, container))
                    throw new InflateException("No fragment manager for <fragment class=\"" + name + "\">");
                result = container;
            }
            else
            {
                // An unknown name with no package, or one under android. or com.google., becomes a
                // FrameLayout or a plain View here, whereas Android throws InflateException for a
                // class it cannot find.
                if (type == null && (!name.Contains(".") || name.StartsWith("android.") || name.StartsWith("com.google.")))
                    type = e.HasElements ? typeof(FrameLayout) : typeof(View);
                if (type == null || !typeof(View).IsAssignableFrom(type))
                    throw new InflateException("Binary XML: Error inflating class " + name);
                var attrs = new XmlAttributeSet(e);
                var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                try
                {
                    result = ctor != null ? (View)ctor.Invoke(new object[] { context, attrs }) : (View)Activator.CreateInstance(type, context);
                }
                catch (TargetInvocationException ex)
                {
                    throw new InflateException("Binary XML: Error inflating class " + name + ": " + ex.InnerException);
                }
                Apply(context, result, e);
                if (result is ViewGroup group)
                    foreach (var child in e.Elements())
                        Build(context, child, group, true);
            }
            if (parent != null)
                result.LayoutParameters = parent.GenerateLayoutParams(Dimension(context, e, "layout_width"), Dimension(context, e, "layout_height"));
            if (add && parent != null)
                parent.AddView(result);
            return result;
        }

        static Type Resolve(string name)
        {
            if (name == null)
                return null;
            lock (types)
            {
                if (types.TryGetValue(name, out var type))
                    return type;
                var candidates = name.Contains(".") ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
                type = candidates.Select(c => assemblies.Select(a => a.GetType(c, false, true)).FirstOrDefault(t => t != null)).FirstOrDefault(t => t != null);
                if (type == null && name.Contains("."))
                {
                    var simple = name.Substring(name.LastIndexOf('.') + 1);
                    var space = name.Substring(0, name.LastIndexOf('.'));
                    type = assemblies.SelectMany(SafeTypes).FirstOrDefault(t => t.Name == simple && string.Equals(t.Namespace, space, StringComparison.OrdinalIgnoreCase));
                }
                return types[name] = type;
            }
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        static string Attr(XElement e, string name) => (string)e.Attribute(XName.Get(name, AndroidNs));

        static void Apply(Context context, View view, XElement e)
        {
            var id = Attr(e, "id");
            if (id != null && ResourceId(context, id, "id") is int rid && rid != 0)
                view.Id = rid;
            // Only the attributes handled below are applied, and Android applies all of a view's
            // attributes and styles.
            switch (Attr(e, "visibility"))
            {
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "visible": view.Visibility = ViewStates.Visible; break;
            }
            if (Attr(e, "enabled") is string enabled)
                view.Enabled = enabled != "false";
            if (Attr(e, "background") is string background)
                view.Background = background.StartsWith("#") ? new Graphics.Drawables.ColorDrawable(Graphics.Color.ParseColor(background))
                    : background.StartsWith("@") ? Graphics.Drawables.Drawable.FromResource(context, ResourceId(context, background, null)) : null;
            if (Attr(e, "tag") is string tag)
                view.Tag = Text(context, tag);
            if (view is TextView text)
            {
                if (Attr(e, "text") is string t)
                    text.Text = Text(context, t);
                if (Attr(e, "hint") is string hint)
                    text.Hint = Text(context, hint);
            }
            if (view is CompoundButton button && Attr(e, "checked") == "true")
                button.Checked = true;
            if (view is LinearLayout linear && Attr(e, "orientation") == "vertical")
                linear.Orientation = Orientation.Vertical;
            if (view is ImageView image && (Attr(e, "src") ?? (string)e.Attribute(XName.Get("srcCompat", "http://schemas.android.com/apk/res-auto"))) is string src && src.StartsWith("@"))
                image.SetImageResource(ResourceId(context, src, null));
        }

        static string Text(Context context, string value) =>
            value.StartsWith("@string/") || value.StartsWith("@android:string/") ? context.Resources.GetString(ResourceId(context, value, "string")) : value.StartsWith("\\@") ? value.Substring(1) : value;

        static int Dimension(Context context, XElement e, string name)
        {
            var value = Attr(e, name);
            if (value == null || value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            // Every unit but px is scaled by density, so "16sp" gives 16 × 3 + 0.5, which
            // truncates to 48, and a reference such as @dimen falls back to wrap_content, whereas
            // Android handles each unit and resolves the reference.
            return float.TryParse(number, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n)
                ? (int)(value.EndsWith("px") ? n : n * context.Resources.DisplayMetrics.Density + 0.5f) : ViewGroup.LayoutParams.WrapContent;
        }

        internal static int ResourceId(Context context, string reference, string defType)
        {
            var text = reference.TrimStart('@', '+');
            var slash = text.IndexOf('/');
            var type = slash > 0 ? text.Substring(0, slash) : defType;
            var name = text.Substring(slash + 1);
            if (type.StartsWith("android:"))
            {
                var nested = typeof(Android.Resource).GetNestedTypes().FirstOrDefault(t => string.Equals(t.Name, type.Substring(8), StringComparison.OrdinalIgnoreCase));
                return (int?)nested?.GetField(name)?.GetValue(null) ?? 0;
            }
            return context.Resources.GetIdentifier(name, type, null);
        }

        internal static void InflateMenu(Context context, int menuRes, Menu menu)
        {
            // Items in nested submenus are added flat to the top menu here, unlike Android, which
            // puts them in a submenu under their item.
            foreach (var item in Load(context, menuRes).Descendants().Where(d => d.Name.LocalName == "item"))
            {
                var id = Attr(item, "id");
                var title = Attr(item, "title");
                var added = menu.Add(0, id == null ? 0 : ResourceId(context, id, "id"), 0, title == null ? null : Text(context, title));
                if (Attr(item, "visible") == "false")
                    added.SetVisible(false);
                if (Attr(item, "enabled") == "false")
                    added.SetEnabled(false);
                if (Attr(item, "icon") != null)
                    added.SetIcon(ResourceId(context, Attr(item, "icon"), "drawable"));
            }
        }

        internal static int GetInt(IAttributeSet attrs, string name, int defValue)
        {
            var value = attrs?.GetAttributeValue(null, name);
            return int.TryParse(value, out var n) ? n : defValue;
        }
    }
}
