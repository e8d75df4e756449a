// Stand-in for the Android support library (Xamarin.Android.Support.Fragment / Core.UI / Core.Utils / Compat):
// Android.Support.V4.App, .View and .Widget. Support fragments are the platform's fragments; a ViewPager makes every page at
// its first layout (the next frame, after its screen has resumed) and at once when already laid out, and the host shows
// ViewPager.CurrentPageView; permissions are granted at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity() { }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentManager SupportFragmentManager => Manager<FragmentManager>();
    }

    public class Fragment : Android.App.Fragment
    {
        public new FragmentActivity Activity => (FragmentActivity)base.Activity;
        public new FragmentManager FragmentManager => (FragmentManager)Manager;

        internal override Android.App.FragmentManager ManagerIn(Android.App.Activity activity) => ((FragmentActivity)activity).SupportFragmentManager;
    }

    public class FragmentManager : Android.App.FragmentManager
    {
        public new FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    public class FragmentTransaction : Android.App.FragmentTransaction
    {
        internal FragmentTransaction(FragmentManager manager) : base(manager) { }
    }

    public class DialogFragment : Fragment
    {
        public Android.App.Dialog Dialog { get; private set; }

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
            manager.ExecutePendingTransactions();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog = OnCreateDialog(savedInstanceState);
            if (View != null) Dialog.SetContentView(View);
            Dialog.DismissEvent += (s, e) => Manager?.Detach(this);
            Dialog.Show();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();
    }

    public abstract class FragmentPagerAdapter : View.PagerAdapter
    {
        readonly FragmentManager manager;
        FragmentTransaction pending;

        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            (pending ?? (pending = manager.BeginTransaction())).Add(container, fragment, "android:switcher:" + container.Id + ":" + position);
            return fragment;
        }

        /// <summary>
        /// Removes the page's fragment here, unlike the library's FragmentPagerAdapter, which only
        /// detaches it and keeps it in the manager for reuse.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) =>
            (pending ?? (pending = manager.BeginTransaction())).Remove((Fragment)@object);

        public override void FinishUpdate(ViewGroup container)
        {
            if (pending == null) return;
            pending.Commit();
            pending = null;
            manager.ExecutePendingTransactions();
        }

        public override bool IsViewFromObject(Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    /// <summary>
    /// Behaves exactly like FragmentPagerAdapter in this stub, whereas the library's version
    /// removes destroyed pages' fragments and keeps their saved state.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            string title, text;
            Android.App.PendingIntent contentIntent;

            public Builder(Context context) { }

            /// <summary>
            /// The setters that return this at once drop their argument in this stub, so a built
            /// notification carries only the title, text and content intent, unlike the library,
            /// which applies each setting.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetLargeIcon(Graphics.Bitmap icon) => this;
            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentText(string text) { this.text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;
            public Builder SetSound(Net.Uri sound) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) { contentIntent = intent; return this; }
            public Builder SetStyle(Style style) => this;
            public Builder SetChannelId(string channelId) => this;
            public Android.App.Notification Build() => new Android.App.Notification(title, text) { ContentIntent = contentIntent };
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string cs) => this;
        }
    }

    public static class ActivityCompat
    {
        /// <summary>
        /// Every permission is granted on the next main-loop turn with no dialog, unlike Android,
        /// where the user may deny it.
        /// </summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            Looper.MainLooper.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));

        /// <summary>
        /// Always false in this stub, unlike Android, which returns true after the user has denied
        /// the permission once.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat
    {
        public const int Start = (int)GravityFlags.Start;
    }

    public static class MenuItemCompat
    {
        public static IMenuItem SetActionView(IMenuItem item, int resId) => item.SetActionView(resId);

        public static Views.View GetActionView(IMenuItem item) => item.ActionView;
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Views.View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }

        public virtual void StartUpdate(ViewGroup container) { }

        public virtual void FinishUpdate(ViewGroup container) { }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        int current;
        bool laidOut, layoutRequested;

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int OffscreenPageLimit { get; set; } = 1;

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) { adapter.Changed -= Populate; Clear(); }
                adapter = value;
                current = 0;
                if (adapter != null) { adapter.Changed += Populate; Populate(); }
                AdapterChanged?.Invoke();
            }
        }

        internal event Action AdapterChanged;

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, false);
        }

        public Views.View CurrentPageView => Children.FirstOrDefault(c => current < pages.Count && adapter.IsViewFromObject(c, pages[current]));

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            // An out-of-range item is ignored here, whereas the library's ViewPager clamps it to
            // the first or last page.
            if (adapter == null || item < 0 || item >= adapter.Count || item == current) return;
            current = item;
            if (current < pages.Count) adapter.SetPrimaryItem(this, current, pages[current]);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void Clear()
        {
            adapter.StartUpdate(this);
            for (var i = 0; i < pages.Count; i++) adapter.DestroyItem(this, i, pages[i]);
            adapter.FinishUpdate(this);
            pages.Clear();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (adapter != null && !laidOut) Populate();
        }

        // As on a device, a pager not yet laid out only asks for a layout: its pages are made at its first layout, which is
        // the next frame once it is in a window (an activity's OnCreate and OnResume have run by then).
        void Populate()
        {
            if (!laidOut)
            {
                if (layoutRequested || !IsAttached) return;
                layoutRequested = true;
                Looper.MainLooper.PostFrame(() =>
                {
                    layoutRequested = false;
                    if (!IsAttached || adapter == null) return;
                    laidOut = true;
                    Populate();
                });
                return;
            }
            Clear();
            adapter.StartUpdate(this);
            // Every page is instantiated here, whatever OffscreenPageLimit says, unlike the
            // library, which only keeps pages within that limit of the current one.
            for (var i = 0; i < adapter.Count; i++) pages.Add(adapter.InstantiateItem(this, i));
            if (current >= pages.Count) current = Math.Max(0, pages.Count - 1);
            if (pages.Count > 0) adapter.SetPrimaryItem(this, current, pages[current]);
            adapter.FinishUpdate(this);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Only flips IsOpen and ignores gravity, with no sliding or drawer events, unlike the
        /// library's DrawerLayout.
        /// </summary>
        public void OpenDrawer(int gravity) => IsOpen = true;

        public void CloseDrawer(int gravity) => IsOpen = false;

    }
}
