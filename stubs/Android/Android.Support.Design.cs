// Stand-in for the Android support library (Xamarin.Android.Support.Design): Android.Support.Design.Widget.
// Tabs are not views: the host selects tab N with GetTabAt(N).Select().
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        V4.View.ViewPager pager;

        public TabLayout(Context context) : base(context) { }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int SelectedTabPosition => tabs.FindIndex(t => t.IsSelected);

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        public Tab NewTab() => new Tab(this);

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddTab(Tab tab) => AddTab(tab, tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected)
        {
            // A tab made by another TabLayout is added without complaint, where the support
            // library throws for a tab from a different layout.
            tabs.Add(tab);
            if (setSelected) tab.Select();
        }

        public void RemoveAllTabs() => tabs.Clear();

        /// <summary>A TabItem of the layout becomes a tab (the first is selected), as Android does.</summary>
        public override void AddView(View child, int index)
        {
            if (child is TabItem item) AddTab(NewTab().SetText(item.Text));
            else base.AddView(child, index);
        }

        /// <summary>
        /// Ignored here, where the support library paints the selection indicator in this color.
        /// </summary>
        public void SetSelectedTabIndicatorColor(Color color) { }

        public void SetupWithViewPager(V4.View.ViewPager viewPager)
        {
            pager = viewPager;
            viewPager.PageSelected += (s, e) => GetTabAt(e.Position)?.Select();
            viewPager.AdapterChanged += FromPager;
            FromPager();
        }

        void FromPager()
        {
            tabs.Clear();
            var adapter = pager?.Adapter;
            for (var i = 0; adapter != null && i < adapter.Count; i++)
                tabs.Add(new Tab(this) { Text = adapter.GetPageTitle(i) });
            if (tabs.Count > 0) tabs[Math.Min(pager.CurrentItem, tabs.Count - 1)].Selected = true;
        }

        void Select(Tab tab)
        {
            var old = tabs.FirstOrDefault(t => t.IsSelected);
            if (old == tab)
            {
                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                return;
            }
            if (old != null)
            {
                old.Selected = false;
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(old));
            }
            tab.Selected = true;
            pager?.SetCurrentItem(tab.Position, true);
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public sealed class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;
            internal bool Selected;

            internal Tab(TabLayout parent) { this.parent = parent; }

            public string Text { get; internal set; }
            public int Position => parent.tabs.IndexOf(this);
            public bool IsSelected => Selected;
            public Views.View CustomView { get; private set; }

            public Tab SetText(string text) { Text = text; return this; }

            public Tab SetCustomView(Views.View view) { CustomView = view; return this; }

            public Tab SetCustomView(int layoutResId) => SetCustomView(LayoutInflater.From(parent.Context).Inflate(layoutResId, null));

            public void Select() => parent.Select(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }

            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : TabSelectedEventArgs
        {
            public TabUnselectedEventArgs(Tab tab) : base(tab) { }
        }

        public class TabReselectedEventArgs : TabSelectedEventArgs
        {
            public TabReselectedEventArgs(Tab tab) : base(tab) { }
        }
    }

    public sealed class TabItem : View
    {
        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs) { Text = attrs?.GetAttributeValue(null, "text"); }

        public string Text { get; }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Hint { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public EditText EditText => Find(v => v is EditText) as EditText;
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

    }
}
