// Stand-in for the Android platform: fragments of Android.App (the support library's derive from these). A fragment added to
// an activity goes through its lifecycle with the activity's; its view goes into the container view.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager Manager;
        internal ViewGroup Container;
        internal bool Created;

        public Activity Activity => Manager?.Host;
        public Context Context => Activity;
        public View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => Container?.Id ?? 0;
        public bool IsAdded => Manager != null;
        internal bool IsResumed;
        public Content.Res.Resources Resources => Activity.Resources;
        public FragmentManager FragmentManager => Manager;

        internal virtual FragmentManager ManagerIn(Activity activity) => activity.FragmentManager;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

    }

    public class FragmentManager : Java.Lang.Object
    {
        internal Activity Host;
        readonly List<Fragment> fragments = new List<Fragment>();
        readonly List<Action> pending = new List<Action>();

        public IList<Fragment> Fragments => fragments.ToList();

        public virtual FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public bool ExecutePendingTransactions()
        {
            List<Action> work;
            lock (pending) { work = pending.ToList(); pending.Clear(); }
            foreach (var w in work) w();
            return work.Count > 0;
        }

        internal void Enqueue(List<Action> operations)
        {
            lock (pending) pending.AddRange(operations);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        internal void Dispatch(Action<Fragment> action) { foreach (var f in fragments.ToList()) if (f.Created) action(f); }

        internal void Attach(Fragment fragment, ViewGroup container, string tag)
        {
            fragment.Manager = this;
            fragment.Container = container;
            fragment.Tag = tag;
            fragments.Add(fragment);
            fragment.OnAttach(Host);
            // The fragment's Arguments are passed in as savedInstanceState. Android passes saved
            // state here instead, which is null on a first creation, and leaves the arguments in
            // Arguments.
            fragment.OnCreate(fragment.Arguments);
            fragment.Created = true;
            fragment.View = fragment.OnCreateView(Host.LayoutInflater, container, null);
            if (fragment.View != null)
            {
                container?.AddView(fragment.View);
                fragment.OnViewCreated(fragment.View, null);
            }
            fragment.OnActivityCreated(null);
            if (Host.IsStarted)
            {
                fragment.OnStart();
                if (Host.IsResumed)
                {
                    fragment.IsResumed = true;
                    fragment.OnResume();
                }
            }
        }

        internal void Detach(Fragment fragment)
        {
            if (!fragments.Remove(fragment)) return;
            if (fragment.IsResumed) fragment.OnPause();
            fragment.IsResumed = false;
            fragment.OnStop();
            if (fragment.View != null)
            {
                (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
                fragment.OnDestroyView();
            }
            fragment.OnDestroy();
            fragment.OnDetach();
            fragment.Manager = null;
            fragment.Created = false;
        }

        internal void DestroyAll() { foreach (var f in fragments.ToList()) Detach(f); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        ViewGroup Container(int id) => manager.Host.FindViewById<ViewGroup>(id) ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x"));

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { operations.Add(() => manager.Attach(fragment, Container(containerViewId), tag)); return this; }

        public FragmentTransaction Add(Fragment fragment, string tag) { operations.Add(() => manager.Attach(fragment, null, tag)); return this; }

        internal FragmentTransaction Add(ViewGroup container, Fragment fragment, string tag) { operations.Add(() => manager.Attach(fragment, container, tag)); return this; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(() =>
            {
                foreach (var f in manager.Fragments.Where(f => f.Id == containerViewId)) manager.Detach(f);
                manager.Attach(fragment, Container(containerViewId), tag);
            });
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment) { operations.Add(() => manager.Detach(fragment)); return this; }

        /// <summary>
        /// This stub always returns 0. Android returns the back stack entry id only when the
        /// transaction was added to the back stack, and a negative number otherwise.
        /// </summary>
        public int Commit() { manager.Enqueue(operations); return 0; }

    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
            // The transaction runs at once in this stub, so the dialog is already showing when
            // Show returns. Android's DialogFragment.Show only commits, and the dialog appears
            // later.
            manager.ExecutePendingTransactions();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            Dialog = OnCreateDialog(savedInstanceState);
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => Manager?.Detach(this);
            Dialog.Show();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();
    }
}
