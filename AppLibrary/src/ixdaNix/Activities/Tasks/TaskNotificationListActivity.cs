/*
 * Shows a list of tasks passed in as JSON through the launching intent and opens the chosen task's
 * detail screen. OnCreate finds the views, installs an empty adapter, deserializes the task list
 * and fills the adapter from it. OnResume and OnPause attach and detach the click handler. A tap
 * looks the task up by row position, fetches it through TaskService, initialises TaskViewModel and
 * then starts TaskViewActivity on the UI thread, or shows an alert if the fetch does not succeed.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewDesign;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Fragment = Android.Support.V4.App.Fragment;
using Task = System.Threading.Tasks.Task;

namespace ixdaNix.Activities.Tasks
{
    [Activity(Label = "TaskNotificationListActivity")]
    public class TaskNotificationListActivity : BaseActivity
    {
        TextView mTxtNoRegistrations;
        RecyclerView mRecyclerView;
        ProgressBar mLoader;
        ProgressBar mTopLoader;
        /// <summary>
        /// Backs both the rows and the click lookups, so its order must match the adapter's row
        /// order.
        /// </summary>
        List<AppLibrary.Model.Task> taskList;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityDocumentationList, DocumentationListModel.TextTitle);
            mTxtNoRegistrations = FindViewById<TextView>(Resource.Id.txtNoRegistrations);
            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mTopLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            mLoader = FindViewById<ProgressBar>(Resource.Id.loader);
            mTxtNoRegistrations.Text = DocumentationListModel.TextNoDocumentation;
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // An empty adapter is set up front so that OnResume and SetData always find one to
            // cast and fill.
            mRecyclerView.SetAdapter(new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>()));
            // The JSON list under the "tasks" extra fixes the row order for the lifetime of this
            // screen.
            taskList = JsonConvert.DeserializeObject<List<global::AppLibrary.Model.Task>>(this.Intent.GetStringExtra("tasks"));
            LoadData();
        }

        protected override void OnResume()
        {
            base.OnResume();
            var adapter = (SelectableAdapter)mRecyclerView.GetAdapter();
            if (adapter != null)
            {
                // Pairing this with the removal in OnPause keeps a single subscription across
                // pause and resume cycles, so one tap never navigates twice.
                adapter.OnItemClick += Adapter_OnItemClick;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            var adapter = (SelectableAdapter)mRecyclerView.GetAdapter();
            if (adapter != null)
            {
                adapter.OnItemClick -= Adapter_OnItemClick;
            }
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

        private void LoadData()
        {
            // The data is already local, so the top loader is hidden and the list is shown
            // straight away.
            mTopLoader.Visibility = ViewStates.Gone;
            mRecyclerView.Visibility = ViewStates.Visible;
            SetData();
        }

        private void SetData()
        {
            var data = new List<SelectableAdapter.ISectionedAdapterItem>();

            // Ids follow list position, for example the third task gets Id 2, so a tapped row maps
            // directly to taskList[2].
            var index = 0;
            foreach (var documentation in taskList)
            {
                // RealDeadline.Value throws if a task has no deadline; the date is shown as
                // day-month-year.
                data.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = index++,
                    Title = documentation.Text1,
                    Details = documentation.RealDeadline.Value.ToString("dd-MM-yyyy")
                });
            }

            ((SelectableAdapter)mRecyclerView.GetAdapter())
                .SetData(data);
        }

        /// <summary>
        /// index is the adapter position and is used directly as a taskList index.
        /// </summary>
        private async void Adapter_OnItemClick(object sender, int index)
        {
            var selectedTask = taskList[index];
            StartSpinner();

            // The service call and view model setup run off the UI thread, and only the navigation
            // is marshalled back through RunOnUiThread.
            await Task.Run(async () =>
            {
                MenuItemModel.Current.Mode = MenuItemModelMode.Global;
                var res = await TaskService.Current.GetTask(selectedTask.Id);
                if (res.Success)
                {
                    await TaskViewModel.Current.Init(selectedTask.Id);
                    RunOnUiThread(() =>
                    {
                        StartNewActivity(typeof(TaskViewActivity));
                        StopSpinner();
                    });
                }
                else
                {
                    ShowAlert(GeneralTexts.TextInfo, PushMessageController.TextNoAccess);
                }
            });
            // Runs on both outcomes, so the spinner also stops after the failure alert.
            StopSpinner();
        }
    }
}
