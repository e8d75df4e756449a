// Stand-in for the Android platform: Android.App.Activity and the activity stack. The host starts the first activity with
// Activity.Start, reads Activity.Current (its Window.DecorView holds the screen), taps views with PerformClick, picks
// menu items with SelectMenuItem and goes back with OnBackPressed; StartActivity and Finish are posted to the main looper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public UiOptions UiOptions { get; set; }
    }

    public enum UiOptions { None = 0, SplitActionBarWhenNarrow = 1 }

    public class Activity : ContextThemeWrapper
    {
        static readonly List<Activity> stack = new List<Activity>();

        public static readonly List<Intent> Started = new List<Intent>();

        Window window;
        Menu optionsMenu;
        Activity resultTo;
        int requestCode = -1;
        Result resultCode = Result.Canceled;
        Intent resultData;
        bool noHistory, resumed, started;
        internal readonly List<FragmentManager> FragmentManagers = new List<FragmentManager>();

        public Activity() { }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static IReadOnlyList<Activity> Stack { get { lock (stack) return stack.ToList(); } }

        public static Activity Current { get { lock (stack) return stack.LastOrDefault(); } }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public bool IsTaskRoot => Stack.FirstOrDefault() == this;
        internal bool IsStarted => started;
        internal bool IsResumed => resumed;
        public string Title { get; set; }
        public Window Window => window ?? (window = new Window(this));
        public IWindowManager WindowManager => WindowManagerImpl.Instance;
        public MenuInflater MenuInflater => new MenuInflater(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public FragmentManager FragmentManager => Manager<FragmentManager>();
        public Media.Stream VolumeControlStream { get; set; }

        internal T Manager<T>() where T : FragmentManager, new()
        {
            var manager = FragmentManagers.OfType<T>().FirstOrDefault(m => m.GetType() == typeof(T));
            if (manager == null)
                FragmentManagers.Add(manager = new T { Host = this });
            return manager;
        }

        public static Activity Start(Intent intent) => Launch(intent, null, -1);

        internal static Activity Launch(Intent intent, Activity caller, int requestCode)
        {
            var type = intent.ComponentType;
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            // SingleTask is treated here only like SingleTop. Unless ClearTop is set, an instance
            // lower in the stack is not brought forward, and a new one is created instead. Android
            // reuses the task's existing instance and clears the screens above it.
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || attr?.LaunchMode == LaunchMode.SingleTop || attr?.LaunchMode == LaunchMode.SingleTask;
            var top = Current;
            if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                foreach (var a in Stack.AsEnumerable().Reverse())
                    a.FinishNow(false);
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && Stack.LastOrDefault(a => a.GetType() == type) is Activity existing)
            {
                foreach (var a in Stack.SkipWhile(a => a != existing).Skip(1).Reverse())
                    a.FinishNow(false);
                if (singleTop)
                    return existing.Renew(intent);
                existing.FinishNow(false);
            }
            else if (singleTop && top?.GetType() == type)
                return top.Renew(intent);
            top = Current;
            top?.Pause();
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.resultTo = requestCode >= 0 ? caller : null;
            activity.requestCode = requestCode;
            activity.noHistory = attr?.NoHistory == true || intent.Flags.HasFlag(ActivityFlags.NoHistory);
            activity.Title = attr?.Label;
            lock (stack)
                stack.Add(activity);
            // Its window joins the screen with it: the content set in OnCreate is attached as it comes in.
            activity.Window.DecorView.Attach(true);
            activity.OnCreate(null);
            if (!activity.IsFinishing)
            {
                activity.StartNow();
                activity.Resume();
            }
            if (top != null && !top.IsDestroyed)
            {
                top.Stop();
                if (top.noHistory)
                    top.FinishNow();
            }
            return activity;
        }

        internal void DeliverNewIntent(Intent intent) => Renew(intent);

        Activity Renew(Intent intent)
        {
            Pause();
            OnNewIntent(intent);
            // As on a device, it comes back once the screens started right after it are up, and only if it is still on top.
            Looper.MainLooper.Post(() =>
            {
                if (Current != this) return;
                if (!started)
                {
                    OnRestart();
                    StartNow();
                }
                Resume();
            });
            return this;
        }

        void StartNow()
        {
            started = true;
            OnStart();
            foreach (var m in FragmentManagers.ToList()) m.Dispatch(f => f.OnStart());
        }

        void Resume()
        {
            if (resumed) return;
            resumed = true;
            OnResume();
            foreach (var m in FragmentManagers.ToList()) m.Dispatch(f => { f.IsResumed = true; f.OnResume(); });
            // As on a device, the options menu is created once the resumed screen is first drawn.
            if (optionsMenu == null) Looper.MainLooper.PostFrame(() => { if (resumed && optionsMenu == null) _ = OptionsMenu; });
        }

        void Pause()
        {
            if (!resumed) return;
            resumed = false;
            foreach (var m in FragmentManagers.ToList()) m.Dispatch(f => { f.IsResumed = false; f.OnPause(); });
            OnPause();
        }

        void Stop()
        {
            if (!started) return;
            started = false;
            foreach (var m in FragmentManagers.ToList()) m.Dispatch(f => f.OnStop());
            OnStop();
        }

        void FinishNow() => FinishNow(true);

        void FinishNow(bool resumePrevious)
        {
            if (IsDestroyed) return;
            IsFinishing = true;
            var wasTop = Current == this;
            // The screen's contextual bar goes with its window.
            if (ActionMode.Current?.Context == this) ActionMode.Current = null;
            Pause();
            lock (stack)
                stack.Remove(this);
            var previous = Current;
            if (resultTo != null && !resultTo.IsDestroyed)
                resultTo.OnActivityResult(requestCode, resultCode, resultData);
            if (resumePrevious && wasTop && previous != null)
            {
                if (!previous.started)
                {
                    previous.OnRestart();
                    previous.StartNow();
                }
                previous.Resume();
            }
            Stop();
            foreach (var m in FragmentManagers.ToList()) m.DestroyAll();
            OnDestroy();
            Window.DecorView.Attach(false);
            IsDestroyed = true;
            foreach (var d in Dialog.Showing.Where(d => d.Context == this).ToList())
                d.Dismiss();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        /// <summary>
        /// Nothing in this stub calls OnSaveInstanceState, and OnCreate always gets a null bundle.
        /// Android saves state before an activity may be killed and passes it back to OnCreate when
        /// the activity is recreated.
        /// </summary>
        protected virtual void OnSaveInstanceState(Bundle outState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            foreach (var m in FragmentManagers.ToList()) m.Dispatch(f => f.OnActivityResult(requestCode, resultCode, data));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            OnBackPressed();
            return true;
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public IMenu OptionsMenu
        {
            get
            {
                if (optionsMenu == null)
                {
                    optionsMenu = new Menu();
                    OnCreateOptionsMenu(optionsMenu);
                }
                OnPrepareOptionsMenu(optionsMenu);
                return optionsMenu;
            }
        }

        public bool SelectMenuItem(int itemId)
        {
            var item = (Menu.Item)OptionsMenu.FindItem(itemId) ?? (itemId == Android.Resource.Id.Home ? new Menu.Item(itemId, "Up") : null);
            if (item == null || !item.IsEnabled) return false;
            if (item.Listener != null && item.Listener.OnMenuItemClick(item)) return true;
            return OnOptionsItemSelected(item);
        }

        public void InvalidateOptionsMenu() => optionsMenu = null;

        public virtual void SetContentView(int layoutResID)
        {
            var content = (ViewGroup)Window.DecorView;
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        public virtual void SetContentView(View view)
        {
            var content = (ViewGroup)Window.DecorView;
            content.RemoveAllViews();
            content.AddView(view);
        }

        public void AddContentView(View view, ViewGroup.LayoutParams @params) => ((ViewGroup)Window.DecorView).AddView(view, @params);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Post(action);
        }

        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            lock (Started)
                Started.Add(intent);
            // A camera or gallery request opens no other screen in this stub. The picture bytes
            // are written to a file and the result is posted straight back as Ok. Android hands
            // the request to another app, whose reply may also be a cancel.
            if (intent.ComponentType != null)
                Looper.MainLooper.Post(() => Launch(intent, this, requestCode));
            else if (requestCode >= 0 && DevicePicture(intent) is Intent picked)
                Looper.MainLooper.Post(() => OnActivityResult(requestCode, Result.Ok, picked));
        }

        /// <summary>The device camera or gallery (also behind a chooser) hands back DevicePictureBytes: written to the camera's
        /// output file, or to a file in the data folder that the picker returns as Data.</summary>
        public static byte[] DevicePictureBytes { get; set; } = Convert.FromBase64String("/9j/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AP//Z");

        static Intent DevicePicture(Intent intent)
        {
            var target = intent.Action == Intent.ActionChooser ? intent.Extras.Get(Intent.ExtraIntent) as Intent ?? intent : intent;
            string file = target.Action == Android.Provider.MediaStore.ActionImageCapture ? (target.Extras.Get(Android.Provider.MediaStore.ExtraOutput) as Net.Uri)?.Path
                : target.Action == Intent.ActionGetContent && target.Type?.StartsWith("image/") == true ? System.IO.Path.Combine(Application.DataDirectory ?? ".", "gallery", "IMG_" + DateTime.Now.Ticks + ".jpg") : null;
            if (file == null) return null;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
            System.IO.File.WriteAllBytes(file, DevicePictureBytes);
            return target.Action == Intent.ActionGetContent ? new Intent { Data = Net.Uri.FromFile(new Java.IO.File(file)) } : new Intent();
        }

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        /// <summary>
        /// Does nothing in this stub, unlike Android, where it sets the progress shown in the
        /// window's title.
        /// </summary>
        public void SetProgress(int progress) { }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }

        public virtual void Finish()
        {
            IsFinishing = true;
            Looper.MainLooper.Post(FinishNow);
        }

        /// <summary>
        /// Ignored here. Android plays the given enter and exit animations for the next transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        internal virtual bool AttachFragment(Type type, FrameLayout container)
        {
            if (!typeof(Fragment).IsAssignableFrom(type)) return false;
            var fragment = (Fragment)Activator.CreateInstance(type);
            fragment.ManagerIn(this).Attach(fragment, container, null);
            return true;
        }
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public static readonly WindowManagerImpl Instance = new WindowManagerImpl();

        public Display DefaultDisplay { get; } = new Display();
    }
}
