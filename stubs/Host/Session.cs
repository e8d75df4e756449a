// The host's part of Android, usable in process by tests: Start creates the [Application] class and starts the MainLauncher
// activity; Run takes one command standing for a user's tap (see Program.cs), waits for the work it set off on the main
// looper and returns what it printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Looper = Android.OS.Looper;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Host
{
    public class Session
    {
        static readonly int[] alertParts = { Android.Resource.Id.Title, Android.Resource.Id.Message, Android.Resource.Id.List,
            Android.Resource.Id.Button1, Android.Resource.Id.Button2, Android.Resource.Id.Button3 };
        readonly Dictionary<int, string> idNames = new Dictionary<int, string>();
        readonly Dictionary<string, int> nameIds = new Dictionary<string, int>();
        StringWriter output;

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public Application App { get; private set; }
        public Activity Activity => Activity.Current;
        public Dialog Dialog => Dialog.Showing.LastOrDefault();

        public string Start(string appDir, string dataDir) => Do(() =>
        {
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("HOME", dataDir);
            Application.AppDirectory = Path.GetFullPath(appDir);
            Application.DataDirectory = dataDir;
            // As on a device: Xamarin.Android's Mono lets the app keep 10 connections a server open, desktop Mono 2; with 2,
            // a synchronous request on the main thread waited for ever behind two async ones whose ends wait for that thread.
            System.Net.ServicePointManager.DefaultConnectionLimit = 10;
            if (Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal)).TrimEnd('/') != dataDir.TrimEnd('/'))
                output.WriteLine("note: the app's databases go to " + Environment.GetFolderPath(Environment.SpecialFolder.Personal) + " (set HOME to the data folder before starting)");
            foreach (var name in new[] { "Libraries.Stub", "PelvirelVusikview" })
                try { Assembly.Load(name); } catch (IOException) { }
            var types = Types(typeof(ixdaNix.App).Assembly);
            foreach (var field in new[] { typeof(ixdaNix.App).Assembly.GetType("ixdaNix.Resource+Id"), typeof(Android.Resource.Id) }.Where(t => t != null)
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.FieldType == typeof(int)))
            {
                var name = (field.DeclaringType == typeof(Android.Resource.Id) ? "android:" : "") + field.Name;
                var id = (int)field.GetValue(null);
                if (!idNames.ContainsKey(id)) idNames[id] = name;
                if (!nameIds.ContainsKey(name)) nameIds[name] = id;
            }
            Looper.PrepareMainLooper();
            // With no type marked [Application], ixdaNix.App is created, where Android would run
            // the platform's base Application class.
            var appType = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(ixdaNix.App);
            App = (Application)(appType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(appType)
                : Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer));
            App.OnCreate();
            Idle();
            Activity.Start(new Intent(App, types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
        });

        public string Run(string command)
        {
            Looper.PrepareMainLooper();
            // A quoted first argument may hold spaces: click "Forgot password?", type "New password" TEXT.
            var quoted = Regex.Match(command.Trim(), "^(\\S+) \"([^\"]+)\"(?: +(.*))?$");
            var parts = quoted.Success ? new[] { quoted.Groups[1].Value, quoted.Groups[2].Value, quoted.Groups[3].Value }.Where(x => x != "").ToArray()
                : command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0] == "quit") return "";
            string Arg(int i) => i < parts.Length ? parts[i] : throw new CommandException("usage: " + Usage(parts[0]));
            string Rest(int i) => parts.Length <= i ? "" : string.Join(" ", parts.Skip(i));
            return Do(() =>
            {
                switch (parts[0])
                {
                    case "show": Show(); break;
                    case "type": TypeText(Find(Arg(1)), Unquote(Rest(2))); break;
                    case "click": Click(Find(Arg(1)), false); break;
                    case "longclick":
                        var target = Find(Arg(1));
                        Click(parts.Length > 2 ? Row(target, Arg(2)) : target, true);
                        break;
                    case "item": Tap(Find(Arg(1)), Arg(2)); break;
                    case "menu": Menu(Id(Arg(1))); break;
                    case "dialog": ChooseInDialog(Unquote(Rest(1))); break;
                    case "scan":
                        if (!Android.Gms.Vision.Barcodes.BarcodeDetector.Scan(Unquote(Rest(1))) && !Android.Nfc.NfcAdapter.Scan(Unquote(Rest(1))))
                            output.WriteLine("(no camera scanner or NFC reader is listening on this screen)");
                        break;
                    case "back": Back(); break;
                    case "restart": Restart(); break;
                    case "push": Push(Unquote(Rest(1))); break;
                    case "intent": StartIntent(Arg(1), Rest(2)); break;
                    case "pin": TapPin(Unquote(Rest(1))); break;
                    case "notification": TapNotification(Unquote(Rest(1))); break;
                    case "pick": Pick(Arg(1)); break;
                    case "wait": for (var end = DateTime.UtcNow.AddSeconds(parts.Length > 1 ? Seconds(Arg(1)) : 1); DateTime.UtcNow < end; Idle()) System.Threading.Thread.Sleep(50); break;
                    default: throw new CommandException("unknown command; commands: show, type ID TEXT, click ID, longclick ID [N], item ID N, menu ID, dialog N|TEXT, scan TEXT, push JSON, intent ACTION [NAME=VALUE ...], pin N|TEXT, notification TEXT, pick YYYY-MM-DD|HH:MM, wait [SECONDS], back, quit");
                }
            });
        }

        static string Usage(string command) =>
            command == "type" ? "type ID TEXT" : command == "item" ? "item ID N" : command == "menu" ? "menu ID" : command == "pick" ? "pick YYYY-MM-DD|HH:MM" : command + " ID";

        static string Unquote(string s) => s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        string Do(Action action)
        {
            output = new StringWriter();
            var before = Activity.Current;
            try { action(); }
            catch (Exception ex) { Error(ex); }
            Idle();
            if (Activity.Current != before)
                output.WriteLine(Activity.Current == null ? "(the app is closed)" : "-> " + Activity.Current.GetType().Name);
            return output.ToString();
        }

        void Idle()
        {
            var end = DateTime.UtcNow + Timeout;
            while (true)
            {
                try
                {
                    if (!Looper.MainLooper.RunUntilIdle(end > DateTime.UtcNow ? end - DateTime.UtcNow : TimeSpan.Zero))
                        output.WriteLine("(still busy after " + Timeout.TotalSeconds + " s; going on)");
                    return;
                }
                catch (Exception ex) { Error(ex); }
            }
        }

        void Error(Exception ex)
        {
            if (ex is CommandException) { output.WriteLine("error: " + ex.Message); return; }
            while ((ex is TargetInvocationException || ex is AggregateException) && ex.InnerException != null)
                ex = ex.InnerException;
            output.WriteLine("error: " + ex.GetType().FullName + ": " + ex.Message);
            foreach (var line in (ex.StackTrace ?? "").Split('\n').Select(l => Regex.Replace(Regex.Replace(l.Trim(), @" \[0x[0-9a-f]+\] in <[0-9a-f]+>:0$", ""), @" \[0x[0-9a-f]+\] in .*/", " in ")).Where(l => l != "").Take(6))
                output.WriteLine("   " + line);
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
                output.WriteLine("   inner: " + inner.GetType().FullName + ": " + inner.Message);
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }

        int Id(string name)
        {
            if (nameIds.TryGetValue(name, out var id) || nameIds.TryGetValue(name.Replace("android:id/", "android:"), out id)) return id;
            if (int.TryParse(name.TrimStart('#'), out id)) return id;
            var other = nameIds.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            if (other != null) return nameIds[other];
            throw new CommandException("no id named " + name);
        }

        string Name(int id) => idNames.TryGetValue(id, out var n) ? n : "#" + id;

        IEnumerable<View> Roots()
        {
            if (Dialog != null) yield return Dialog.Window.DecorView;
            if (Activity.Current != null) yield return Activity.Current.Window.DecorView;
        }

        static IEnumerable<View> Kids(View v)
        {
            // Only the pager's current page counts as its child, so views on neighbouring pages
            // can't be found or tapped; on Android a ViewPager keeps one page on each side as
            // children by default.
            if (v is ViewPager pager) return pager.CurrentPageView == null ? Enumerable.Empty<View>() : new[] { pager.CurrentPageView };
            return v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt) : Enumerable.Empty<View>();
        }

        static IEnumerable<View> Shown(View v) =>
            v.Visibility != ViewStates.Visible ? Enumerable.Empty<View>() : new[] { v }.Concat(Kids(v).SelectMany(Shown));

        View Find(string name)
        {
            var all = Roots().SelectMany(Shown).ToList();
            if (nameIds.Keys.Any(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) || int.TryParse(name.TrimStart('#'), out _))
            {
                var id = Id(name);
                return all.FirstOrDefault(v => v.Id == id) ?? all.FirstOrDefault(v => string.Equals(Name(v.Id), name, StringComparison.OrdinalIgnoreCase)) ?? throw new CommandException("no view " + name + " is shown");
            }
            return all.FirstOrDefault(v => v is TextView t && string.Equals(t.Text, Unquote(name), StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(v => v is EditText e && string.Equals(e.Hint, Unquote(name), StringComparison.OrdinalIgnoreCase))
                ?? throw new CommandException("no id and no shown text " + name);
        }

        static int Number(string s) => int.TryParse(s, out var n) ? n : throw new CommandException("not a number: " + s);

        static double Seconds(string s) => double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : throw new CommandException("not a number: " + s);

        static View Row(View list, string n)
        {
            if (!(list is AdapterView || list is RecyclerView)) throw new CommandException("not a list");
            return ((ViewGroup)list).GetChildAt(Number(n)) ?? throw new CommandException("no item " + n);
        }

        void TypeText(View view, string text)
        {
            var field = view as TextView ?? Shown(view).OfType<EditText>().FirstOrDefault()
                ?? throw new CommandException(Name(view.Id) + " takes no text");
            if (!field.Enabled || !view.Enabled) { output.WriteLine("(" + Name(view.Id) + " is disabled)"); return; }
            // The whole text is set in one assignment, not typed key by key, and focus is not
            // moved to the field as a tap on it would move it on Android.
            field.Text = text;
        }

        void Click(View view, bool longClick)
        {
            foreach (var v in Shown(view))
            {
                if (!v.Enabled && v is ViewGroup && !(v is AdapterView)) continue; // as on Android, a disabled layout still passes taps to its children
                // Android's performClick runs the listener even on a disabled view, while here a
                // disabled view ends the tap with a note, as a real touch on it would be ignored.
                if (!v.Enabled) { output.WriteLine("(" + (v.Id == -1 ? v.GetType().Name : Name(v.Id)) + " is disabled)"); return; }
                if ((longClick ? v.PerformLongClick() : v.PerformClick()) || !longClick && v is CompoundButton) return;
            }
            // As a touch does, a tap on a view that takes none goes to the nearest parent (inside its list row) that does.
            for (var p = view.Parent as View; p != null && !(p is AdapterView || p is RecyclerView); p = p.Parent as View)
                if (p.Enabled && (longClick ? p.PerformLongClick() : p.PerformClick())) return;
            output.WriteLine("(nothing listens to that " + (longClick ? "long click" : "click") + ")");
        }

        void Tap(View view, string arg)
        {
            var n = Number(arg);
            switch (view)
            {
                case AutoCompleteTextView auto: auto.PerformCompletion(auto.Suggestions[n]); break;
                case AdapterView list:
                    if (n < 0 || n >= list.Count) throw new CommandException("no item " + n);
                    if (!list.PerformItemClick(n)) output.WriteLine("(nothing listens to item clicks)");
                    break;
                case RecyclerView _: Click(Row(view, arg), false); break;
                case TabLayout tabs: (tabs.GetTabAt(n) ?? throw new CommandException("no tab " + n)).Select(); break;
                case ViewPager pager: pager.CurrentItem = n; break;
                default: throw new CommandException(Name(view.Id) + " is not a list");
            }
        }

        void Menu(int id)
        {
            if (ActionMode.Current?.Menu.FindItem(id) != null) { ActionMode.Current.SelectItem(id); return; }
            if (Roots().SelectMany(Shown).OfType<ActionMenuView>().FirstOrDefault(m => m.Menu.FindItem(id) != null) is ActionMenuView bar) { bar.PerformMenuItemClick(id); return; }
            var activity = Activity.Current ?? throw new CommandException("no activity");
            if (activity.OptionsMenu.FindItem(id)?.IsVisible != true && id != Android.Resource.Id.Home) throw new CommandException("no menu item " + Name(id) + " is shown");
            // As on Android, a screen's "not handled" answer shows nothing; only a disabled item is told.
            if (!activity.SelectMenuItem(id) && activity.OptionsMenu.FindItem(id)?.IsEnabled == false) output.WriteLine("(the menu item is disabled)");
        }

        void ChooseInDialog(string choice)
        {
            var dialog = Dialog ?? throw new CommandException("no dialog is open");
            if (dialog is AlertDialog alert)
            {
                var choices = alert.Choices.ToList();
                var n = int.TryParse(choice, out var i) ? i : choices.FindIndex(c => string.Equals(c, choice, StringComparison.OrdinalIgnoreCase));
                if (n < 0 || n >= choices.Count) throw new CommandException("the dialog has no choice " + choice);
                alert.Choose(n);
                return;
            }
            var buttons = Shown(dialog.Window.DecorView).OfType<Button>().ToList();
            var b = int.TryParse(choice, out var k) ? buttons.ElementAtOrDefault(k) : buttons.FirstOrDefault(x => string.Equals(x.Text, choice, StringComparison.OrdinalIgnoreCase));
            Click(b ?? throw new CommandException("the dialog has no button " + choice), false);
        }

        /// <summary>A push message's data (FCM data extras as a JSON object) delivered to the app's receiver.</summary>
        void Push(string json)
        {
            var intent = new Intent();
            foreach (var p in Newtonsoft.Json.Linq.JObject.Parse(json).Properties())
                intent.PutExtra(p.Name, p.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None));
            // The message goes straight to this one receiver's OnReceive with the application as
            // its context, not through a broadcast, so manifest filters and other receivers play
            // no part.
            new ixdaNix.Utils.branoVikBroadcastReceiver().OnReceive(App, intent);
        }

        /// <summary>Another app's intent: starts the activity whose intent filter in AndroidManifest.xml takes the action, with the extras.</summary>
        void StartIntent(string action, string extras)
        {
            System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
            var name = System.Xml.Linq.XDocument.Load(Path.Combine(Application.AppDirectory, "AndroidManifest.xml")).Descendants("activity")
                .FirstOrDefault(a => a.Descendants("action").Any(x => (string)x.Attribute(android + "name") == action))?.Attribute(android + "name").Value
                ?? throw new CommandException("no activity takes the action " + action);
            var intent = new Intent(App, App.GetType().Assembly.GetType(name, true)).SetAction(action);
            foreach (var extra in extras.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(new[] { '=' }, 2)))
                intent.PutExtra(extra[0], extra.Length > 1 ? extra[1] : "");
            App.StartActivity(intent);
        }

        static Android.Gms.Maps.GoogleMap Map(Activity activity) => activity?.FragmentManager.Fragments.OfType<Android.Gms.Maps.MapFragment>().FirstOrDefault()?.Map;

        /// <summary>A tap on a pin of the map on the screen: pin N, or the first whose title starts with the text.</summary>
        void TapPin(string pin)
        {
            var map = Map(Activity.Current) ?? throw new CommandException("no map is shown");
            var marker = int.TryParse(pin, out var n) ? map.Markers.ElementAtOrDefault(n) : map.Markers.FirstOrDefault(m => m.Title?.StartsWith(pin, StringComparison.OrdinalIgnoreCase) == true);
            if (!map.ClickMarker(marker ?? throw new CommandException("no pin " + pin))) output.WriteLine("(nothing listens to pin taps)");
        }

        /// <summary>A tap on the posted notification whose title or text holds the text: its content intent is sent.</summary>
        void TapNotification(string text)
        {
            var posted = (NotificationManager)App.GetSystemService(Context.NotificationService);
            Notification notification;
            lock (posted.Posted) notification = posted.Posted.Values.LastOrDefault(n => (n.Title + "\n" + n.Text).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
            if (notification == null) throw new CommandException("no notification " + text + "; posted: " + string.Join(", ", posted.Posted.Values.Select(n => Quote(n.Title + ": " + n.Text))));
            notification.ContentIntent?.Send();
        }

        /// <summary>Turns the date or time picker on the screen (as in a DatePickerDialog or TimePickerDialog) to the value, as a user
        /// does before OK.</summary>
        void Pick(string value)
        {
            var shown = Roots().SelectMany(Shown).ToList();
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            if (DateTime.TryParseExact(value, "yyyy-MM-dd", invariant, System.Globalization.DateTimeStyles.None, out var date))
                (shown.OfType<DatePicker>().FirstOrDefault() ?? throw new CommandException("no date picker is shown")).UpdateDate(date.Year, date.Month - 1, date.Day);
            else if (TimeSpan.TryParseExact(value, @"h\:mm", invariant, out var time))
            {
                var picker = shown.OfType<TimePicker>().FirstOrDefault() ?? throw new CommandException("no time picker is shown");
                picker.Hour = time.Hours;
                picker.Minute = time.Minutes;
            }
            else throw new CommandException("usage: " + Usage("pick"));
        }

        /// <summary>The user closes every screen and opens the app again from its launcher.</summary>
        void Restart()
        {
            foreach (var dialog in Dialog.Showing.ToList()) dialog.Dismiss();
            // Cleared at once, as a closed task is: finishing one by one would resume the screens below (the login logs in again).
            Activity.Start(new Intent(App, Types(App.GetType().Assembly).First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true))
                .SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        void Back()
        {
            if (ActionMode.Current != null) { ActionMode.Current.Finish(); return; }
            if (Dialog != null)
            {
                if (Dialog.Cancelable) Dialog.Cancel(); else output.WriteLine("(the dialog cannot be cancelled)");
                return;
            }
            var activity = Activity.Current ?? throw new CommandException("no activity");
            // Only the key-down is delivered, never a key-up; on Android an activity's
            // onBackPressed runs on the key-up, so back handling that waits for it sees nothing
            // here.
            activity.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
        }

        void Show()
        {
            var activity = Activity.Current;
            if (activity == null) output.WriteLine("(no activity: the app is closed)");
            else
            {
                output.WriteLine("== " + activity.GetType().Name + (string.IsNullOrEmpty(activity.Title) ? "" : " \"" + activity.Title + "\""));
                Dump(activity.Window.DecorView, 0, null);
                try
                {
                    var menu = activity.OptionsMenu;
                    var items = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(i => i.IsVisible).ToList();
                    if (items.Count > 0) output.WriteLine("menu: " + string.Join(", ", items.Select(MenuText)));
                }
                catch (Exception ex) { output.Write("menu: "); Error(ex); }
                if (Map(activity)?.Markers is List<Android.Gms.Maps.Model.Marker> pins && pins.Count > 0)
                    output.WriteLine("pins: " + string.Join("  ", pins.Select((m, i) => "[" + i + "] " + Quote(m.Title))));
                if (ActionMode.Current != null)
                    output.WriteLine("action bar: " + string.Join(", ", Enumerable.Range(0, ActionMode.Current.Menu.Size()).Select(ActionMode.Current.Menu.GetItem).Where(i => i.IsVisible).Select(MenuText)));
            }
            var dialog = Dialog;
            if (dialog != null)
            {
                output.WriteLine("dialog " + dialog.GetType().Name + (dialog.Title == null ? "" : " " + Quote(dialog.Title)));
                if (dialog is AlertDialog alert)
                {
                    if (alert.Message != null) output.WriteLine("  message " + Quote(alert.Message));
                    Dump(dialog.Window.DecorView, 1, v => !alertParts.Contains(v.Id));
                    if (alert.Choices.Count > 0) output.WriteLine("  choices: " + string.Join("  ", alert.Choices.Select((c, i) => "[" + i + "] " + Quote(c))));
                }
                else Dump(dialog.Window.DecorView, 1, null);
            }
            List<string> toasts;
            // Toasts never time out here: each is listed once by the next show and then dropped,
            // however much time has passed, where on Android one disappears after its duration.
            lock (Toast.Shown) { toasts = Toast.Shown.ToList(); Toast.Shown.Clear(); }
            foreach (var t in toasts) output.WriteLine("toast " + Quote(t));
        }

        string MenuText(IMenuItem i) => Name(i.ItemId) + " " + Quote(i.TitleFormatted) + (i.IsEnabled ? "" : " disabled") + (i.IsChecked ? " checked" : "");

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        void Dump(View v, int depth, Func<View, bool> keep)
        {
            if (keep != null && !keep(v)) return;
            var hidden = v.Visibility != ViewStates.Visible;
            var line = v.Id != -1 && v.Id != Android.Resource.Id.Content || v is EditText || v is CompoundButton || v is TextView t && t.Text != "";
            if (hidden && v.Id == -1) return;
            if (line)
            {
                var s = new StringBuilder(new string(' ', depth * 2)).Append(v.Id == -1 ? "-" : Name(v.Id)).Append(' ').Append(v.GetType().Name);
                if (v is TextView tv)
                {
                    s.Append(' ').Append(Quote(tv.Text));
                    if (tv.Text == "" && !string.IsNullOrEmpty(tv.Hint)) s.Append(" hint ").Append(Quote(tv.Hint));
                }
                if (v is TextInputLayout til && !string.IsNullOrEmpty(til.Hint)) s.Append(" hint ").Append(Quote(til.Hint));
                if (v is CompoundButton cb) s.Append(cb.Checked ? " checked" : " unchecked");
                if (!v.Enabled) s.Append(" disabled");
                if (hidden) s.Append(v.Visibility == ViewStates.Gone ? " gone" : " invisible");
                if (v is TabLayout tabs)
                    for (var i = 0; tabs.GetTabAt(i) is TabLayout.Tab tab; i++)
                        s.Append(" [").Append(i).Append("] ").Append(Quote(string.IsNullOrEmpty(tab.Text) ? RowText(tab.CustomView) : tab.Text)).Append(tab.IsSelected ? "*" : "");
                if (v is Android.Support.V4.Widget.DrawerLayout drawer) s.Append(drawer.IsOpen ? " open" : " closed");
                if (v is ViewPager pager && pager.Adapter != null) s.Append(" page ").Append(pager.CurrentItem).Append(" of ").Append(pager.Adapter.Count);
                if (v is Android.Webkit.WebView web && web.Url != null) s.Append(" url ").Append(Quote(web.Url));
                if (v is Android.Support.V7.Widget.Toolbar bar && !string.IsNullOrEmpty(bar.Title)) s.Append(" title ").Append(Quote(bar.Title));
                output.WriteLine(s);
                depth++;
            }
            if (hidden) return;
            if (v is AdapterView || v is RecyclerView)
            {
                var rows = Kids(v).ToList();
                if (rows.Count == 0) output.WriteLine(new string(' ', depth * 2) + "(empty list)");
                for (var i = 0; i < rows.Count; i++)
                    output.WriteLine(new string(' ', depth * 2) + "[" + i + "] " + RowText(rows[i]));
                return;
            }
            foreach (var c in Kids(v)) Dump(c, depth, keep);
        }

        static string RowText(View row) => row == null ? "" : string.Join(" | ", Shown(row).Select(v =>
            v is CompoundButton c ? (c.Checked ? "[x] " : "[ ] ") + c.Text : v is TextView t ? t.Text : null).Where(x => !string.IsNullOrEmpty(x)));
    }

    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }
}
