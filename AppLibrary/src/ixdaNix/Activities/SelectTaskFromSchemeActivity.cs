/*
 * Lists the current menu model's task items and lets the user pick one to build a task from.
 * OnCreate sets up the RecyclerView, then LoadData fills it with an adapter whose click handler is
 * this activity. A tap stores the matching item as the selected task item, sets the shared modes
 * and opens CreateTaskActivity for a result. When that screen returns, its result code is passed
 * on to this activity's caller and this screen closes.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Support.V7.App;
using Android.Views;
using AppLibrary;
using Android.Support.V7.Widget;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities
{
    [Activity(Label = "SelectTaskFromSchemeActivity")]
    public class SelectTaskFromSchemeActivity : BaseActivity
    {
        /// <summary>
        /// Assigned in OnCreate before LoadData runs, so LoadData can rely on it being set.
        /// </summary>
        RecyclerView mRecyclerView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.recycler_view, MenuItemModel.Current.TextSelectAppFunction);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            LoadData();
        }

        private void LoadData()
        {
            var dataItems = new List<NameAndBadgesAdapter.NameAndBadgeItem>();
            foreach (var item in MenuItemModel.Current.TaskItems)
            {
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem()
                {
                    Id = item.Id,
                    Name = item.Name
                });
            }

            // If LoadData runs again, the handler is detached from the previous adapter before a
            // new one replaces it.
            var existingAdapter = mRecyclerView.GetAdapter() as NameAndBadgesAdapter;
            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= Adapter_OnItemClick;
            }

            RunOnUiThread(() => {
                existingAdapter = new NameAndBadgesAdapter(this, dataItems, null, false, null);
                existingAdapter.OnItemClick += Adapter_OnItemClick;
                mRecyclerView.SetAdapter(existingAdapter);
            });
        }

        private void Adapter_OnItemClick(object sender, int e)
        {
            // The event value is the clicked item's Id; if no task item has that Id,
            // FirstOrDefault gives null and nothing is started.
            TaskModel.Current.SelectedTaskMenuItem = MenuItemModel.Current.TaskItems.FirstOrDefault(x => x.Id == e);
            if (TaskModel.Current.SelectedTaskMenuItem != null)
            {
                Bundle bundle = new Bundle();
                bundle.PutBoolean("fromScheme", true);
                // The three modes must be set before CreateTaskActivity starts, since that screen
                // reads the shared Current models rather than the bundle; its Begin makes the task.
                TaskModel.Current.Mode = TaskMode.Scheme;
                DocumentationModel.Current.TypeMode = DocumentationType.Task;
                LocationModel.Current.Mode = PlacementMode.Task;
                StartNewActivityForResult(typeof(CreateTaskActivity), 1, bundle);
            }
        }

        /// <summary>
        /// Forwards any result, whatever the request code, so the caller sees CreateTaskActivity's
        /// outcome directly.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            SetResult(resultCode);
            Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true shows the options menu even though no items are added.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The Up arrow enabled in OnCreate just closes this screen without setting a
                // result.
                case global::Android.Resource.Id.Home:
                    Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
