/*
 * Shows the entries in TaskViewModel.Current.History as a list and opens TaskViewHistoryActivity
 * for the entry the user taps. The click handler is attached in OnResume and detached in OnPause,
 * so it fires only while the fragment is in the foreground.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Activities;
using ixdaNix.Activities.Tasks;

namespace ixdaNix.Fragments.Tasks
{
    public class TaskHistoryFragment : Fragment
    {
        private TaskHistoryAdapter adapter;
        private RecyclerView mRecyclerView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Tasks_TaskHistoryView, container, false);

            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            // The adapter is given TaskViewModel.Current.History directly when the view is
            // created.
            adapter = new TaskHistoryAdapter(Activity, TaskViewModel.Current.History);
            mRecyclerView.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Attaching in OnResume and detaching in OnPause keeps exactly one subscription active
            // while the fragment is visible.
            adapter.OnItemClick += HistoryItem_Click;
        }

        public override void OnPause()
        {
            base.OnPause();
            adapter.OnItemClick -= HistoryItem_Click;
        }

        private void HistoryItem_Click(object sender, int position)
        {
            Bundle bundel = new Bundle();
            // The tapped row's adapter position travels in the bundle under the key "position".
            bundel.PutInt("position", position);
            (Activity as BaseActivity).StartNewActivity(typeof(TaskViewHistoryActivity), bundel, false, false);
        }
    }
}
