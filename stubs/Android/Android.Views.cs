// Stand-in for the Android platform: Android.Views. Views hold their state and listeners; the host taps with PerformClick or
// PerformLongClick and picks an item of a contextual bar with ActionMode.Current.SelectItem.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public interface IViewParent : IJavaObject
    {
    }

    public class View : Java.Lang.Object
    {
        Context context;
        ViewStates visibility;
        bool enabled = true;

        public View(Context context) { this.context = context; }

        /// <summary>
        /// The attribute set is ignored here, unlike Android, which reads the XML attributes and
        /// style into the view. The same holds for the constructor below, which also ignores
        /// defStyleAttr.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => context ?? App.Application.Context;
        public virtual int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }
        public bool Selected { get; set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool IsFocused { get; private set; }
        public bool HasFocus => IsFocused || (this is ViewGroup g && g.Children.Any(c => c.HasFocus));
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        /// <summary>
        /// Each read gives a new blank bitmap of at least 1 by 1, unlike Android, where the drawing
        /// cache holds what the view has drawn.
        /// </summary>
        public Bitmap DrawingCache => DrawingCacheEnabled ? Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888) : null;
        public float Alpha { get; set; } = 1;
        public float Rotation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Content.Res.Resources Resources => Context.Resources;
        public View RootView => Parent is View p ? p.RootView : this;

        public ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        /// <summary>
        /// A view with no parent counts as shown if it is Visible, unlike Android, which also needs
        /// the view to be attached to a window.
        /// </summary>
        public bool IsShown => visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        IOnTouchListener touchListener;

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        readonly List<IOnLayoutChangeListener> layoutListeners = new List<IOnLayoutChangeListener>();

        public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) => layoutListeners.Add(listener);

        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) => layoutListeners.Remove(listener);

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        /// <summary>
        /// Android's performClick only calls the click listener. It never sends touch events, so it
        /// returns false when no click listener is set, even if a touch listener is set.
        /// </summary>
        public virtual bool PerformClick()
        {
            // A view that only follows touches (a drawing, a sketch pad) gets a tap at its centre.
            if (Click == null && touchListener != null)
            {
                touchListener.OnTouch(this, new MotionEvent(MotionEventActions.Down, Width / 2f, Height / 2f));
                return touchListener.OnTouch(this, new MotionEvent(MotionEventActions.Up, Width / 2f, Height / 2f));
            }
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool PerformLongClick()
        {
            var e = new LongClickEventArgs(true);
            if (LongClick == null) return false;
            LongClick(this, e);
            return e.Handled;
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// This always returns true and does not clear focus from any other view. Android refuses
        /// focus to views that cannot take it and moves focus away from the old holder.
        /// </summary>
        public bool RequestFocus() { SetFocus(true); return true; }

        void SetFocus(bool focus)
        {
            if (IsFocused == focus) return;
            IsFocused = focus;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focus));
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => id == -1 ? null : Find(v => v.Id == id);

        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Drawable.FromResource(Context, resid);

        public void SetBackgroundDrawable(Drawable d) => Background = d;

        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public void SetY(float y) => TranslationY = y - Top;

        public void Layout(int l, int t, int r, int b)
        {
            int ol = Left, ot = Top, or = Left + Width, ob = Top + Height;
            var changed = SetFrame(l, t, r, b);
            OnLayout(changed, l, t, r, b);
            if (changed)
                foreach (var listener in layoutListeners.ToList()) listener.OnLayoutChange(this, l, t, r, b, ol, ot, or, ob);
        }

        protected virtual bool SetFrame(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r - l != Width || b - t != Height;
            Left = l; Top = t; Width = r - l; Height = b - t;
            return changed;
        }

        /// <summary>
        /// Both minimums are fixed at 0, unlike Android, which takes the larger of the minimum size
        /// and the background's minimum size.
        /// </summary>
        protected int SuggestedMinimumWidth => 0;

        protected int SuggestedMinimumHeight => 0;

        public static int ResolveSize(int size, int measureSpec)
        {
            var specSize = MeasureSpec.GetSize(measureSpec);
            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
                case MeasureSpecMode.Exactly: return specSize;
                default: return size;
            }
        }

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public LayerType LayerType { get; private set; }

        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool ScrollbarFadingEnabled { get; set; } = true;
        public bool DrawingCacheEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>
        /// This takes the size bits in every mode. Android's default measure gives the suggested
        /// minimum when the mode is Unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        protected virtual void OnDraw(Canvas canvas) { }

        protected virtual void OnAttachedToWindow() { }

        protected virtual void OnDetachedFromWindow() { }

        /// <summary>As on a device, a view is attached once, when the tree it is in joins a window, and detached once, when it leaves.</summary>
        internal bool IsAttached { get; private set; }

        internal void Attach(bool attached)
        {
            if (IsAttached == attached) return;
            IsAttached = attached;
            if (attached) OnAttachedToWindow(); else OnDetachedFromWindow();
            if (this is ViewGroup g) foreach (var c in g.Children) c.Attach(attached);
        }

        public ActionMode StartActionMode(ActionMode.ICallback callback)
        {
            var mode = new ActionMode(callback, Context);
            if (!callback.OnCreateActionMode(mode, mode.Menu)) return null;
            callback.OnPrepareActionMode(mode, mode.Menu);
            return ActionMode.Current = mode;
        }

        /// <summary>
        /// This is always null, unlike Android, which gives the window's token once the view is
        /// attached.
        /// </summary>
        public OS.IBinder WindowToken => null;

        /// <summary>
        /// This does nothing, unlike Android, which schedules a redraw. RequestLayout below also
        /// does nothing, where Android schedules a new measure and layout pass.
        /// </summary>
        public void Invalidate() { }

        public void RequestLayout() { }

        public bool Post(Action action) { OS.Looper.MainLooper.Post(action); return true; }

        public bool PostDelayed(Action action, long delayMillis) { OS.Looper.MainLooper.PostDelayed(action, delayMillis); return true; }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnLayoutChangeListener : IJavaObject
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled) { Handled = handled; }

            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus) { HasFocus = hasFocus; }

            public bool HasFocus { get; }
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;

        internal ViewPropertyAnimator(View view) { this.view = view; }

        /// <summary>
        /// The duration is ignored. Alpha and TranslationY set the value at once, and Start does
        /// nothing, unlike Android, which animates over time.
        /// </summary>
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public void Start() { }
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    public abstract class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => Children.Count;

        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
            if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
            child.Parent = this;
            if (IsAttached) child.Attach(true);
        }

        public void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child); }

        public virtual void RemoveView(View view)
        {
            if (!Children.Remove(view)) return;
            view.Parent = null;
            view.Attach(false);
        }

        public virtual void RemoveAllViews() { foreach (var c in Children.ToList()) RemoveView(c); }

        internal override View Find(Func<View, bool> match) => base.Find(match) ?? Children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public MarginLayoutParams(LayoutParams source) : base(source) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Top = 0x30, Bottom = 0x50, Left = 3, Right = 5, CenterVertical = 0x10, CenterHorizontal = 1, Center = 0x11, Start = 0x800003, End = 0x800005, FillHorizontal = 7 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Pointer2Down = 261, Pointer2Up = 262, Mask = 0xff }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 0x1000000, OutsideOverlay = 0x2000000, OutsideInset = 0x3000000 }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public enum SurfaceType { Normal = 0, PushBuffers = 3 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }

        public MotionEventActions Action { get; set; }
        public float X { get; }
        public float Y { get; }
        public int PointerCount => 1;

        public float GetX() => X;
        public float GetY() => Y;
        public float GetX(int pointerIndex) => X;
        public float GetY(int pointerIndex) => Y;

    }

    public enum Keycode { Back = 4, VolumeUp = 24, VolumeDown = 25, Enter = 66 }

    public sealed class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions { Down = 0, Up = 1 }

    [Flags]
    public enum SoftInput { StateHidden = 2, AdjustResize = 0x10, AdjustPan = 0x20 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The decor view itself carries the content id here, while on Android the content frame
        /// with that id is a view nested inside the decor view.
        /// </summary>
        internal Window(Context context) { DecorView = new Widget.FrameLayout(context) { Id = Android.Resource.Id.Content }; }

        public View DecorView { get; }
        public WindowManagerFlags Flags { get; private set; }
        public View CurrentFocus => DecorView.Find(v => v.IsFocused);

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        /// <summary>
        /// This does nothing, unlike Android, which colours the status bar. SetShowAsAction on menu
        /// items below is likewise ignored.
        /// </summary>
        public void SetStatusBarColor(Color color) { }

    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = LayoutXml.Inflate(context, resource, root, attachToRoot);
            return attachToRoot && root != null ? root : view;
        }
    }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(string title);
        void Clear();
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
        IMenuItem SetActionView(int resId);
        IMenuItem SetChecked(bool @checked);
        bool IsChecked { get; }
        Drawable Icon { get; }
        View ActionView { get; }
    }

    public interface IMenuItemOnMenuItemClickListener : IJavaObject
    {
        bool OnMenuItemClick(IMenuItem item);
    }

    [Flags]
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu) => LayoutXml.InflateMenu(context, menuRes, (Menu)menu);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<Item> Items = new List<Item>();

        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new Item(itemId, title); Items.Add(i); return i; }
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public void Clear() => Items.Clear();

        internal sealed class Item : Java.Lang.Object, IMenuItem
        {
            public Item(int id, string title) { ItemId = id; TitleFormatted = title; }

            public int ItemId { get; }
            public string TitleFormatted { get; private set; }
            public bool IsVisible { get; private set; } = true;
            public bool IsEnabled { get; private set; } = true;
            public Drawable Icon { get; private set; }
            internal IMenuItemOnMenuItemClickListener Listener { get; private set; }

            public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
            public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
            public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
            public IMenuItem SetIcon(int iconRes) { Icon = new Drawable { ResourceId = iconRes }; return this; }
            public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
            public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;
            public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener l) { Listener = l; return this; }
            public View ActionView { get; private set; }
            public bool IsChecked { get; private set; }

            public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }

            public IMenuItem SetActionView(int resId)
            {
                ActionView = LayoutInflater.From(App.Activity.Current ?? App.Application.Context).Inflate(resId, null);
                return this;
            }
        }
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// This is always Rotation0, unlike Android, which reports the display's real rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var m = App.Application.Context.Resources.DisplayMetrics;
            outMetrics.Density = m.Density;
            outMetrics.WidthPixels = m.WidthPixels;
            outMetrics.HeightPixels = m.HeightPixels;
            outMetrics.Xdpi = m.Xdpi;
            outMetrics.Ydpi = m.Ydpi;
        }
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void SetType(SurfaceType type);
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }

        public ISurfaceHolder Holder { get; } = new SurfaceHolder();

        sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            /// <summary>
            /// Only SurfaceCreated is ever posted, and it comes right after the callback is added.
            /// Android also calls SurfaceChanged and calls SurfaceDestroyed when the surface goes
            /// away.
            /// </summary>
            public void AddCallback(ISurfaceHolderCallback callback) => OS.Looper.MainLooper.Post(() => callback.SurfaceCreated(this));

            public void SetType(SurfaceType type) { }
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        /// <summary>
        /// The listener is never called, the scale factor stays 1 and OnTouchEvent returns false.
        /// Android's detector reports pinch gestures to the listener.
        /// </summary>
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { }

        public float ScaleFactor => 1;

        public bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnScaleGestureListener : IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }
    }

    public abstract class OrientationEventListener : Java.Lang.Object
    {
        protected OrientationEventListener(Context context) { }

        public abstract void OnOrientationChanged(int orientation);

        /// <summary>
        /// Enable and Disable do nothing, so OnOrientationChanged is never called, unlike Android,
        /// where enabling starts sensor updates.
        /// </summary>
        public void Enable() { }

        public void Disable() { }
    }

    public class ActionMode : Java.Lang.Object
    {
        readonly ICallback callback;
        readonly Menu menu = new Menu();

        internal ActionMode(ICallback callback, Context context) { this.callback = callback; Context = context; MenuInflater = new MenuInflater(context); }

        internal Context Context { get; }

        public static ActionMode Current { get; internal set; }

        public IMenu Menu => menu;
        public MenuInflater MenuInflater { get; }

        public bool SelectItem(int itemId) => menu.FindItem(itemId) is IMenuItem item && callback.OnActionItemClicked(this, item);

        public void Finish()
        {
            if (Current == this) Current = null;
            callback.OnDestroyActionMode(this);
        }

        public interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }

    public enum FocusSearchDirection { Up = 33, Down = 130 }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }
}
