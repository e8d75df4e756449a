// Stand-in for the Android support library (Xamarin.Android.Support.v7.AppCompat): Android.Support.V7.App.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public AppCompatActivity() { }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        ActionBar actionBar;

        public ActionBar SupportActionBar => actionBar ?? (actionBar = new ActionBar(this, null));

        public void SetSupportActionBar(Widget.Toolbar toolbar) => actionBar = new ActionBar(this, toolbar);
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        readonly Widget.Toolbar toolbar;

        internal ActionBar(Android.App.Activity activity, Widget.Toolbar toolbar)
        {
            this.activity = activity;
            this.toolbar = toolbar;
            if (toolbar != null) toolbar.Title = activity.Title;
        }

        public string Title
        {
            get => toolbar != null ? toolbar.Title : activity.Title;
            set { if (toolbar != null) toolbar.Title = value; else activity.Title = value; }
        }

        public bool DisplayHomeAsUp { get; private set; }
        public bool DisplayShowTitle { get; private set; } = true;

        /// <summary>
        /// Only records the flag in this stub, and nothing is drawn, unlike the library.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;

        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitle = showTitle;

    }

    public class ActionBarDrawerToggle : Java.Lang.Object
    {
        /// <summary>
        /// Every argument is ignored, so no drawer indicator or listener is set up, unlike the
        /// library's toggle.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, V4.Widget.DrawerLayout drawerLayout, Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }

    }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }

            protected override AlertDialog NewDialog(Context context) => new AlertDialog(context);
        }
    }
}
