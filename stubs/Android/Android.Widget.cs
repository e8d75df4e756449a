// Stand-in for the Android platform: Android.Widget (toasts are recorded for the host to show). Widgets hold text, state and
// listeners; list views create and bind every item view of their adapter. The host types by setting TextView.Text, presses
// the keyboard's action key with OnEditorAction, taps list item N with PerformItemClick, picks an AutoCompleteTextView
// suggestion with PerformCompletion.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        /// <summary>Texts of the toasts shown, oldest first; the host reads and clears it.</summary>
        public static readonly List<string> Shown = new List<string>();

        readonly string text;

        Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            lock (Shown)
                Shown.Add(text);
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
    }

    public enum LayoutRules { AlignParentRight = 11, AlignParentLeft = 9, AlignParentTop = 10, AlignParentBottom = 12, CenterInParent = 13, CenterVertical = 15, CenterHorizontal = 14, RightOf = 1, LeftOf = 0, Below = 3, Above = 2 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public void AddRule(LayoutRules verb) { }

            public void AddRule(LayoutRules verb, int subject) { }
        }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }

        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), 0, old.Length, text.Length));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(text);
            set => Text = value?.ToString();
        }

        public string Hint { get; set; }
        public InputTypes InputType { get; set; }
        public float TextSize { get; set; } = 14;
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public int Length() => text.Length;
        public Color CurrentTextColor { get; private set; }
        public Text.Method.ITransformationMethod TransformationMethod { get; set; }

        /// <summary>
        /// A fresh layout of the current text is returned on every read; on Android this is null
        /// until the view has been laid out.
        /// </summary>
        public new Text.Layout Layout => new Text.Layout(text);

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        public void SetHintTextColor(Color color) { }

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetSingleLine(bool singleLine) { }

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }

        /// <summary>
        /// With no handler nothing happens here; the platform would run its default action for the
        /// key, such as moving focus.
        /// </summary>
        public bool OnEditorAction(Views.InputMethods.ImeAction actionId)
        {
            if (EditorAction == null) return false;
            var e = new EditorActionEventArgs(true, actionId, null);
            EditorAction(this, e);
            return e.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }

            public bool Handled { get; set; }
            public Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ToggleButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string TextOn { get; set; }
        public string TextOff { get; set; }

        public override bool Checked
        {
            get => base.Checked;
            set
            {
                base.Checked = value;
                if ((value ? TextOn : TextOff) is string t) Text = t;
            }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public Matrix ImageMatrix { get; set; } = new Matrix();

        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };

        /// <summary>A view never laid out on the host takes the picture's size (as wrap_content on a screen it fits).</summary>
        public virtual void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new BitmapDrawable(bm);
            if (bm != null && Width == 0) Layout(0, 0, bm.Width, bm.Height);
        }

        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        /// <summary>
        /// No image is loaded here; any non-null address gives an empty drawable, unlike Android,
        /// which decodes the content.
        /// </summary>
        public void SetImageURI(Net.Uri uri) => Drawable = uri == null ? null : new Drawable();

        public void SetScaleType(ScaleType scaleType) { }

        public void SetColorFilter(Color color) { }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public void SetColorFilter(ColorFilter cf) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }

            public static readonly ScaleType Matrix = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public virtual int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public class SeekBar : ProgressBar
    {
        IOnSeekBarChangeListener listener;

        public SeekBar(Context context) : base(context) { }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// The listener is called on every set here, even when the clamped value is unchanged;
        /// Android notifies only when the progress actually changes.
        /// </summary>
        public override int Progress
        {
            get => base.Progress;
            set
            {
                base.Progress = Math.Max(0, Math.Min(Max, value));
                listener?.OnProgressChanged(this, base.Progress, false);
            }
        }

        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;

        public interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }
    }

    public class NumberPicker : LinearLayout
    {
        int value;
        IOnValueChangeListener listener;

        public NumberPicker(Context context) : base(context) { }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string[] DisplayedValues { get; private set; }

        /// <summary>
        /// Out-of-range values are always clamped here; Android wraps them when the selector wheel
        /// wraps, and its setter does not call the value-change listener, while this one does on
        /// every change.
        /// </summary>
        public int Value
        {
            get => value;
            set
            {
                var old = this.value;
                this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
                if (old != this.value) listener?.OnValueChange(this, old, this.value);
            }
        }

        public void SetDisplayedValues(string[] displayedValues) => DisplayedValues = displayedValues;

        public void SetOnValueChangedListener(IOnValueChangeListener onValueChangedListener) => listener = onValueChangedListener;

        public interface IOnValueChangeListener : IJavaObject
        {
            void OnValueChange(NumberPicker picker, int oldVal, int newVal);
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// These start at zero here, whereas Android shows the current date until UpdateDate is
        /// called.
        /// </summary>
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// These start at zero here, whereas Android starts at the current time.
        /// </summary>
        public int Hour { get; set; }
        public int Minute { get; set; }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        protected BaseAdapter() { }

        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => null;
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        internal readonly List<object> Items;
        readonly Context context;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new List<object>()) { }

        /// <summary>
        /// The resource id is ignored, and the items are copied, so later changes to the caller's
        /// list are not seen; Android keeps and uses the list passed in.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
        {
            this.context = context;
            Items = objects.Cast<object>().ToList();
        }

        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.String(Items[position]?.ToString());
        public override long GetItemId(int position) => position;

        /// <summary>
        /// A new TextView is built on every call, and the convert view and the layout resource are
        /// ignored, unlike Android, which inflates the given layout.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            new TextView(context) { Id = Android.Resource.Id.Text1, Text = Items[position]?.ToString() };

        public Filter Filter => new ArrayFilter(this);

        sealed class ArrayFilter : Filter
        {
            readonly ArrayAdapter owner;

            public ArrayFilter(ArrayAdapter owner) { this.owner = owner; }

            /// <summary>
            /// Here only the start of the whole item text is matched; Android's filter also matches
            /// the start of any later space-separated word.
            /// </summary>
            internal override IEnumerable<int> Match(string prefix) =>
                Enumerable.Range(0, owner.Count).Where(i => (owner.Items[i]?.ToString() ?? "").StartsWith(prefix ?? "", StringComparison.CurrentCultureIgnoreCase));
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }

    }

    public interface IFilterable : IJavaObject
    {
        Filter Filter { get; }
    }

    public abstract class Filter : Java.Lang.Object
    {
        internal abstract IEnumerable<int> Match(string prefix);
    }

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public abstract class AdapterView : ViewGroup
    {
        IListAdapter adapter;
        internal readonly SparseBooleanArray Checked = new SparseBooleanArray();

        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal ChoiceMode ChoiceMode { get; set; }
        public SparseBooleanArray CheckedItemPositions => Checked;
        public int Count => adapter?.Count ?? 0;

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Populate;
                adapter = value;
                if (adapter is BaseAdapter now) now.Changed += Populate;
                Populate();
            }
        }

        internal void Populate()
        {
            RemoveAllViews();
            for (var i = 0; i < Count; i++)
                AddView(adapter.GetView(i, null, this));
        }

        internal IEnumerable<string> ItemTexts() => Children.Select(c => (c.Find(v => v is TextView tv && tv.Text != "") as TextView)?.Text ?? "");

        internal bool IsItemChecked(int position) => Checked.Get(position);

        internal void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single && value) Checked.Clear();
            Checked.Put(position, value);
        }

        public bool PerformItemClick(int position)
        {
            if (ChoiceMode == ChoiceMode.Multiple) SetItemChecked(position, !IsItemChecked(position));
            else if (ChoiceMode == ChoiceMode.Single) SetItemChecked(position, true);
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, GetChildAt(position), position, position));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    }

    public class AutoCompleteTextView : EditText
    {
        IListAdapter adapter;

        public AutoCompleteTextView(Context context) : base(context) { }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public void SetAdapter(IListAdapter adapter) => this.adapter = adapter;

        public IListAdapter Adapter { get => adapter; set => adapter = value; }

        public IList<int> Suggestions => adapter is IFilterable f ? f.Filter.Match(Text).ToList() : Enumerable.Range(0, adapter?.Count ?? 0).ToList();

        /// <summary>
        /// The event's parent and view are null here, whereas Android passes the drop-down list and
        /// the row clicked.
        /// </summary>
        public void PerformCompletion(int position)
        {
            Text = adapter.GetItem(position)?.ToString();
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, position));
        }
    }
}
