/*
 * Lists the available task lists and, when one is tapped, selects it in TaskModel and moves on to
 * task creation or, when creating from a drawing, to drawing selection. The list items are built
 * in a background task and the adapter is attached on the UI thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Activities.Drawings;
using ixdaNix.CustomViews;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// NoHistory keeps this screen off the back stack, so back from the next activity does not
    /// return here.
    /// </summary>
    [Activity(NoHistory = true, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class CreateTaskListActivity : BaseActivity
    {
        private RecyclerView mRecyclerView;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CreateTaskLayout, TaskModel.Current.TextSelectTaskList);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView1);
            mRecyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Loading starts off the UI thread; LoadData moves adapter creation back onto it with
            // RunOnUiThread.
            Task.Run(() =>
            {
                LoadData();
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async Task LoadData()
        {
            var dataItems = new List<NameAndBadgesAdapter.NameAndBadgeItem>();
            foreach (var tasklist in TaskModel.Current.TaskLists)
            {
                dataItems.Add(new NameAndBadgesAdapter.NameAndBadgeItem() { Id = tasklist.Id, Name = tasklist.Name });
            }
            

            // Detaches the click handler from any previous adapter before a new adapter replaces
            // it.
            var existingAdapter = mRecyclerView.GetAdapter() as NameAndBadgesAdapter;
            if (existingAdapter != null && existingAdapter.HasItemClickEvent)
            {
                existingAdapter.OnItemClick -= Adapter_OnItemClick;
            }
            
            RunOnUiThread(() =>
            {
                existingAdapter = new NameAndBadgesAdapter(this, dataItems);
                existingAdapter.OnItemClick += Adapter_OnItemClick;
                mRecyclerView.SetAdapter(existingAdapter);
            });
        }

        private void Adapter_OnItemClick(object sender, int e)
        {
            // The click reports the list's Id, not its position, so it is mapped back to its index
            // in TaskLists for SelectTaskList.
            var index = TaskModel.Current.TaskLists.FindIndex(x => x.Id == e);
            TaskModel.Current.SelectTaskList(index);

            // Outside a drawing context the task form opens directly. From a drawing, the drawing
            // picker opens when drawing folders exist; otherwise the drawing screen opens straight
            // away.
            if (!DrawingOverviewModel.Current.CreateFromDrawing)
            {
                StartNewActivity(typeof(CreateTaskActivity), null, false, false);
            }
            else if(LocationModel.Current.HasDrawingFolders)
            {
                StartNewActivity(typeof(SelectDrawingActivity), null, false, false);
            }
            else
            {
                StartNewActivity(typeof(DrawingActivity), null, false, false);
            }
        }
    }
}
