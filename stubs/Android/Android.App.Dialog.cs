// Stand-in for the Android platform: the dialogs of Android.App. A shown dialog is listed in Dialog.Showing; its views
// (title, message, custom view, list, buttons android:id/button1..3) are in Window.DecorView, and the host answers an
// AlertDialog with Choose (an entry of Choices: list items, then the buttons).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public static readonly List<Dialog> Showing = new List<Dialog>();

        Window window;
        bool created;
        IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context) { Context = context; }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Activity.Current; }

        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; private set; }
        public Window Window => window ?? (window = new Window(Context));

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>
        /// The flag is ignored in this stub, unlike Android, where it decides whether a touch
        /// outside the dialog cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public void SetContentView(View view)
        {
            var content = (ViewGroup)Window.DecorView;
            content.RemoveAllViews();
            content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public virtual void Show()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            lock (Showing)
            {
                Showing.Remove(this);
                Showing.Add(this);
            }
            IsShowing = true;
            Window.DecorView.Attach(true);
        }

        public void Dismiss()
        {
            bool was;
            lock (Showing)
                was = Showing.Remove(this);
            IsShowing = false;
            Window.DecorView.Attach(false);
            if (was)
                DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            cancelListener?.OnCancel(this);
            Dismiss();
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class AlertDialog : Dialog
    {
        readonly LinearLayout panel;
        readonly TextView title, message;
        readonly Button[] buttons = new Button[3];
        EventHandler<DialogClickEventArgs> itemHandler;
        EventHandler<DialogMultiChoiceClickEventArgs> multiHandler;
        bool singleChoice;

        protected internal AlertDialog(Context context) : base(context)
        {
            panel = new LinearLayout(context) { Orientation = Orientation.Vertical };
            title = new TextView(context) { Id = Android.Resource.Id.Title, Visibility = ViewStates.Gone };
            message = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone };
            ListView = new ListView(context) { Id = Android.Resource.Id.List, Visibility = ViewStates.Gone };
            ListView.ItemClick += (s, e) => ItemClicked(e.Position);
            panel.AddView(title);
            panel.AddView(message);
            panel.AddView(ListView);
            for (var i = 0; i < 3; i++)
            {
                var which = -1 - i;
                buttons[i] = new Button(context) { Id = new[] { Android.Resource.Id.Button1, Android.Resource.Id.Button2, Android.Resource.Id.Button3 }[i], Visibility = ViewStates.Gone };
                buttons[i].Click += (s, e) => { ButtonHandlers[-1 - which]?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                panel.AddView(buttons[i]);
            }
            base.SetContentView(panel);
        }

        internal readonly EventHandler<DialogClickEventArgs>[] ButtonHandlers = new EventHandler<DialogClickEventArgs>[3];

        public ListView ListView { get; }

        public string Message => message.Visibility == ViewStates.Visible ? message.Text : null;

        public IReadOnlyList<string> Choices =>
            (ListView.Visibility == ViewStates.Visible ? ListView.ItemTexts() : Enumerable.Empty<string>())
            .Concat(buttons.Where(b => b.Visibility == ViewStates.Visible).Select(b => b.Text)).ToList();

        public void Choose(int n)
        {
            var items = ListView.Visibility == ViewStates.Visible ? ListView.Count : 0;
            if (n < items) ListView.PerformItemClick(n);
            else buttons.Where(b => b.Visibility == ViewStates.Visible).ElementAt(n - items).PerformClick();
        }

        public Button GetButton(int whichButton) => buttons[-1 - whichButton].Visibility == ViewStates.Visible ? buttons[-1 - whichButton] : null;

        public override void SetTitle(string text)
        {
            base.SetTitle(text);
            title.Text = text;
            title.Visibility = string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetMessage(string text)
        {
            message.Text = text;
            message.Visibility = text == null ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Each call inserts one more view at index 3, after the title, message and list and ahead
        /// of the buttons; on Android a later SetView replaces the earlier custom view.
        /// </summary>
        public void SetView(View view) => panel.AddView(view, 3);

        /// <summary>
        /// The four spacing arguments are ignored here, while Android applies them as padding
        /// around the custom view.
        /// </summary>
        public void SetView(View view, int viewSpacingLeft, int viewSpacingTop, int viewSpacingRight, int viewSpacingBottom) => SetView(view);

        internal void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = buttons[-1 - (int)which];
            button.Text = text;
            button.Visibility = ViewStates.Visible;
            ButtonHandlers[-1 - (int)which] = handler;
        }

        internal void SetList(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler, ChoiceMode mode, bool[] checkedItems, int checkedItem, EventHandler<DialogMultiChoiceClickEventArgs> multi)
        {
            ListView.ChoiceMode = mode;
            ListView.Adapter = adapter;
            ListView.Visibility = ViewStates.Visible;
            if (checkedItems != null)
                for (var i = 0; i < checkedItems.Length; i++) ListView.SetItemChecked(i, checkedItems[i]);
            if (checkedItem >= 0)
                ListView.SetItemChecked(checkedItem, true);
            itemHandler = handler;
            multiHandler = multi;
            singleChoice = mode == ChoiceMode.Single;
        }

        void ItemClicked(int position)
        {
            if (multiHandler != null)
            {
                multiHandler(this, new DialogMultiChoiceClickEventArgs(position, ListView.IsItemChecked(position)));
                return;
            }
            itemHandler?.Invoke(this, new DialogClickEventArgs(position));
            if (!singleChoice)
                Dismiss();
        }

        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }

            protected override AlertDialog NewDialog(Context context) => new AlertDialog(context);
        }
    }

    public abstract class AlertBuilder<TBuilder, TDialog> : Java.Lang.Object where TBuilder : AlertBuilder<TBuilder, TDialog> where TDialog : AlertDialog
    {
        readonly List<Action<TDialog>> steps = new List<Action<TDialog>>();

        protected AlertBuilder(Context context) { Context = context; }

        public Context Context { get; }

        protected abstract TDialog NewDialog(Context context);

        TBuilder Step(Action<TDialog> step) { steps.Add(step); return (TBuilder)this; }

        static string Text(Context c, int id) => c.Resources.GetString(id);

        public TBuilder SetTitle(string title) => Step(d => d.SetTitle(title));
        public TBuilder SetMessage(string message) => Step(d => d.SetMessage(message));
        public TBuilder SetView(View view) => Step(d => d.SetView(view));
        public TBuilder SetCancelable(bool cancelable) => Step(d => d.SetCancelable(cancelable));
        public TBuilder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => Step(d => d.SetOnCancelListener(listener));
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogButtonType.Positive, text, handler));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogButtonType.Negative, text, handler));
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogButtonType.Neutral, text, handler));
        public TBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, Handler(listener));

        static EventHandler<DialogClickEventArgs> Handler(IDialogInterfaceOnClickListener listener) =>
            listener == null ? (EventHandler<DialogClickEventArgs>)null : (s, e) => listener.OnClick((IDialogInterface)s, e.Which);

        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) =>
            Step(d => d.SetList(new ArrayAdapter<string>(d.Context, 0, items), handler, ChoiceMode.None, null, -1, null));

        public TBuilder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler) =>
            Step(d => d.SetList(adapter, handler, ChoiceMode.None, null, -1, null));

        public TBuilder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) =>
            Step(d => d.SetList(new ArrayAdapter<string>(d.Context, 0, items), null, ChoiceMode.Multiple, checkedItems, -1, handler));

        public TDialog Create()
        {
            var dialog = NewDialog(Context);
            foreach (var step in steps) step(dialog);
            return dialog;
        }

        public TDialog Show()
        {
            var dialog = Create();
            dialog.Show();
            return dialog;
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// Progress and Style are only stored. No progress bar or spinner is added to the panel,
        /// unlike Android's ProgressDialog, which draws one and updates it as Progress changes.
        /// </summary>
        public int Progress { get; set; }
        public ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            SetView(DatePicker);
            // The button labels are fixed English strings here, while Android takes them from
            // localized system resources.
            SetButton(DialogButtonType.Positive, "OK", (s, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public DatePicker DatePicker { get; }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored in this stub, unlike Android, where it picks a 24-hour or AM/PM
        /// picker.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            var picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            SetView(picker);
            SetButton(DialogButtonType.Positive, "OK", (s, e) => listener?.OnTimeSet(picker, picker.Hour, picker.Minute));
            SetButton(DialogButtonType.Negative, "Cancel", null);
        }

        public interface IOnTimeSetListener : IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }
}
