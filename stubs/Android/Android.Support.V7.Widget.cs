// Stand-in for the Android support library (Xamarin.Android.Support.v7.RecyclerView / v7.AppCompat): Android.Support.V7.Widget.
// A RecyclerView creates and binds a view holder for every item of its adapter; the host taps item N with GetChildAt(N).PerformClick
// and an ActionMenuView item with PerformMenuItemClick.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int ScrollStateIdle = 0;

        Adapter adapter;
        LayoutManager layout;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        bool populating, dirty;

        public RecyclerView(Context context) : base(context) { }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter value)
        {
            adapter?.Attached.Remove(this);
            adapter = value;
            adapter?.Attached.Add(this);
            Populate();
        }

        public LayoutManager GetLayoutManager() => layout;

        public void SetLayoutManager(LayoutManager value) { layout = value; if (value != null) value.Recycler = this; }

        /// <summary>
        /// Ignored in this stub, which has no view cache.
        /// </summary>
        public void SetItemViewCacheSize(int size) { }

        /// <summary>
        /// Listeners are stored but never called, because this stub does not scroll, unlike the
        /// library, which reports scroll state changes to them.
        /// </summary>
        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        internal void Populate()
        {
            if (populating) { dirty = true; return; }
            populating = true;
            try
            {
                do
                {
                    dirty = false;
                    foreach (var h in holders) adapter?.OnViewRecycled(h);
                    holders.Clear();
                    RemoveAllViews();
                    // A holder is created and bound for every item on each rebuild, with none
                    // reused, unlike the library, which only creates holders for visible items and
                    // recycles them.
                    for (var i = 0; adapter != null && i < adapter.ItemCount; i++)
                    {
                        var type = adapter.GetItemViewType(i);
                        var holder = adapter.OnCreateViewHolder(this, type);
                        holder.ItemViewType = type;
                        holder.Position = i;
                        holder.Owner = this;
                        holders.Add(holder);
                        AddView(holder.ItemView);
                        adapter.OnBindViewHolder(holder, i);
                    }
                } while (dirty);
            }
            finally { populating = false; }
        }

        internal void Rebind(int position)
        {
            if (populating || position < 0 || position >= holders.Count || holders.Count != adapter.ItemCount) { Populate(); return; }
            adapter.OnBindViewHolder(holders[position], position);
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(int newState) { NewState = newState; }

            public int NewState { get; }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Attached = new List<RecyclerView>();

            protected Adapter() { }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }

            void All() { foreach (var r in Attached.ToList()) r.Populate(); }

            public void NotifyDataSetChanged() => All();
            public void NotifyItemChanged(int position) { foreach (var r in Attached.ToList()) r.Rebind(position); }
            /// <summary>
            /// Range inserts and removals rebuild every holder here, whereas the library updates
            /// only the affected positions.
            /// </summary>
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => All();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => All();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal RecyclerView Owner;
            internal int Position = -1;

            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public View ItemView { get; set; }
            public int ItemViewType { get; internal set; }
            public int AdapterPosition => Owner != null ? Position : -1;

        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Recycler;

            /// <summary>
            /// Returns an empty bundle, and restoring ignores its state, unlike the library's
            /// LinearLayoutManager, which saves and restores the scroll position.
            /// </summary>
            public virtual OS.IParcelable OnSaveInstanceState() => new OS.Bundle();

            public virtual void OnRestoreInstanceState(OS.IParcelable state) { }
            public int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;

        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }

        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }

        /// <summary>
        /// Since every item is laid out here, this is the last adapter position, or -1 with no
        /// items, rather than the last item actually on screen.
        /// </summary>
        public int FindLastVisibleItemPosition() => ItemCount - 1;

    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }

        public int SpanCount { get; set; }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }

    }

    public class ActionMenuView : ViewGroup
    {
        readonly Views.Menu menu = new Views.Menu();

        public ActionMenuView(Context context) : base(context) { }

        public ActionMenuView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IMenu Menu => menu;

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public bool PerformMenuItemClick(int itemId)
        {
            var item = menu.FindItem(itemId);
            if (item == null || MenuItemClick == null) return false;
            var e = new MenuItemClickEventArgs(true, item);
            MenuItemClick(this, e);
            return e.Handled;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }
}
