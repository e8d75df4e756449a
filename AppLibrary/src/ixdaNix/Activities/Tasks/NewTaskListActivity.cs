/*
 * Drives a sectioned task list from TaskListViewModel. OnCreate wires the adapter events,
 * initializes the model and shows its Tasks. Every later change (a section toggle, the next page,
 * a delete, a date change, updated settings) goes through the model and then UpdateList, which
 * hands the adapter the model's current Tasks. Taps and long-press options are turned into an
 * ActionType by the model, and each activity handler below acts on that value. Selection mode on
 * the adapter swaps the toolbar between the filter and extra-option items and the send-mail item,
 * and SetEditMode keeps the adapter and toolbar in step.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewArchitecture.Task;
using Newtonsoft.Json;

namespace ixdaNix.Activities.Tasks
{
    /// <summary>
    /// The task list for the filters set up before it opens (TaskListHelper.InitFilters), in
    /// sections per status that load more pages on demand. A tap opens the task or the inspection,
    /// a long press offers the task's options, and the menu opens the filters, the drawing overview,
    /// the map or the mailing of task reports.
    /// </summary>
    [Activity(Label = "NewTaskListActivity")]
    public class NewTaskListActivity : BaseActivity
    {
        /// <summary>
        /// Request code for ChangeDateActivity, used both for changing a deadline and for taking a
        /// task.
        /// </summary>
        private const int REQUEST_DATE = 10;

        private readonly TaskListViewModel _viewModel = new TaskListViewModel();
        private RecyclerView _recyclerView;
        private NewTaskListAdapter _adapter;
        private TextView _txtNoTasks;
        private ProgressBar _topLoader;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityNewTaskList, TaskListViewModel.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _txtNoTasks = FindViewById<TextView>(Resource.Id.noTasksText);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.topLoader);
            _txtNoTasks.Text = TaskListViewModel.TextNoTasks;
            _txtNoTasks.Visibility = ViewStates.Gone;

            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new NewTaskListAdapter(this, _viewModel);
            _recyclerView.SetAdapter(_adapter);
            _adapter.OnSectionClick += Adapter_OnSectionClick;
            _adapter.OnTaskClick += Adapter_OnTaskClick;
            _adapter.OnTaskLongClick += Adapter_OnTaskLongClick;
            _adapter.OnLoadMore += Adapter_OnLoadMore;

            // The list is first shown only after Initialize completes.
            await _viewModel.Initialize();
            UpdateList();
        }

        /// <summary>
        /// Does nothing until the model reports Loaded. After that, every return to this screen
        /// refreshes the list. If SettingsWereUpdated is set, ReloadForSettings runs first while
        /// the top loader shows.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            if (_viewModel.Loaded && _viewModel.SettingsWereUpdated)
            {
                _topLoader.Visibility = ViewStates.Visible;
                await _viewModel.ReloadForSettings();
            }
            if (_viewModel.Loaded)
            {
                UpdateList();
            }
        }

        /// <summary>
        /// Marshalled to the UI thread because it is called after awaits. The empty text shows when
        /// Tasks is null or empty, and the adapter receives the model's list as is.
        /// </summary>
        private void UpdateList()
        {
            RunOnUiThread(() =>
            {
                _topLoader.Visibility = ViewStates.Gone;
                _txtNoTasks.Visibility = (_viewModel.Tasks?.Count ?? 0) == 0 ? ViewStates.Visible : ViewStates.Gone;
                _adapter.Items = _viewModel.Tasks;
            });
        }

        /// <summary>
        /// Toggling only changes model state; UpdateList then hands the list over again so the
        /// adapter redraws.
        /// </summary>
        private void Adapter_OnSectionClick(int section)
        {
            _viewModel.ToggleSection(section);
            UpdateList();
        }

        /// <summary>
        /// Raised by the adapter when a section wants more rows. The model adds the page and the
        /// whole list is handed to the adapter again.
        /// </summary>
        private async void Adapter_OnLoadMore(int section)
        {
            await _viewModel.LoadNextPage(section);
            UpdateList();
        }

        /// <summary>
        /// The spinner covers SelectTask, which prepares the state the next screen reads. Any
        /// action other than the three listed opens nothing.
        /// </summary>
        private async void Adapter_OnTaskClick(int section, int index)
        {
            StartSpinner();
            var action = await _viewModel.SelectTask(section, index);
            StopSpinner();

            switch (action)
            {
                case TaskListViewModel.ActionType.GoToTask:
                    StartNewActivity(typeof(TaskViewActivity));
                    break;
                case TaskListViewModel.ActionType.GoToInspection:
                    StartNewActivity(typeof(InspectionListActivity));
                    break;
                case TaskListViewModel.ActionType.GoToEquipmentInspection:
                    // The equipment inspection screen gets the task id and the StorageId of the
                    // task's storage event, or 0 when there is none.
                    int taskId = InspectionViewModel.Current.CurrentTask.Id;
                    var bundle = new Bundle();
                    bundle.PutInt("currentStorageId", AppLibrary.Database.ProductManager.Current.GetStorageEqTaskEvent(taskId)?.StorageId ?? 0);
                    bundle.PutInt("currentTaskId", taskId);
                    StartNewActivity(typeof(EquipmentInspectionListActivity), bundle);
                    break;
            }
        }

        /// <summary>
        /// The options list comes from OnTaskLongpress for the pressed task. The chosen index goes
        /// back through SelectLongpressOption, whose ActionType decides the reaction below.
        /// </summary>
        private void Adapter_OnTaskLongClick(int section, int index)
        {
            ShowOptionDialog(async option =>
            {
                var action = await _viewModel.SelectLongpressOption(option);
                switch (action)
                {
                    case TaskListViewModel.ActionType.ShowCustomerInfo:
                        var customer = CustomerInfoViewModel.Current.CustomerInfo;
                        // Joins address, "zip city", phone and email, one per line, leaving out
                        // blank entries. The middle line is trimmed so a missing part leaves no
                        // stray space; an empty zip and city "Town" give " Town", trimmed to
                        // "Town".
                        ShowAlert(customer.Name, string.Join("\n", new[] { customer.Address, (customer.Zip + " " + customer.City).Trim(), customer.Phone, customer.Email }
                            .Where(x => !string.IsNullOrWhiteSpace(x))));
                        break;
                    case TaskListViewModel.ActionType.Alert:
                        ShowAlert(_viewModel.AlertMessage);
                        break;
                    case TaskListViewModel.ActionType.ChangeDeadline:
                    case TaskListViewModel.ActionType.TakeTask:
                        var bundle = new Bundle();
                        // Both actions open the same date screen; the take flag tells it whether
                        // the date is for taking the task or a new deadline.
                        bundle.PutBoolean("take", action == TaskListViewModel.ActionType.TakeTask);
                        StartNewActivityForResult(typeof(ChangeDateActivity), REQUEST_DATE, bundle);
                        break;
                    case TaskListViewModel.ActionType.DeleteTask:
                        ShowConfirm(GeneralTexts.TextDelete, TaskListViewModel.TextSureToDeleteTask, GeneralTexts.TextYes, GeneralTexts.TextNo, async (s, e) =>
                        {
                            // Even when the delete reports an alert, the tasks are fetched again
                            // from the start, so the list is refreshed after every delete attempt.
                            if (await _viewModel.DeleteTask() == TaskListViewModel.ActionType.Alert)
                            {
                                ShowAlert(_viewModel.AlertMessage);
                            }
                            await _viewModel.GetInitialTasks();
                            UpdateList();
                        }, null, true);
                        break;
                    case TaskListViewModel.ActionType.Directions:
                        // Navigation is started from the task's project address, URI-encoded. A
                        // null address becomes an empty query.
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("google.navigation:q=" + Android.Net.Uri.Encode(_viewModel.LongPressTask.ProjectAddress ?? ""))));
                        break;
                }
            }, _viewModel.OnTaskLongpress(section, index));
        }

        /// <summary>
        /// Any return from the date screen clears the current TaskViewModel, whatever the result.
        /// The list is refetched only on Ok.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == REQUEST_DATE)
            {
                AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.Clear();
            }
            if (requestCode == REQUEST_DATE && resultCode == Result.Ok)
            {
                await _viewModel.GetInitialTasks();
                UpdateList();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_tasklist, menu);
            menu.FindItem(Resource.Id.menu_send_mail).SetTitle(TaskListViewModel.TextSendEmail);
            // Selection mode shows only the send-mail item and hides the filter and extra options.
            // SetEditMode calls InvalidateOptionsMenu, so this method reruns on each switch.
            menu.FindItem(Resource.Id.menu_send_mail).SetVisible(_adapter.InEditMode);
            menu.FindItem(Resource.Id.menu_filter).SetTitle(FilterViewModel.TextFiltering);
            menu.FindItem(Resource.Id.menu_filter).SetVisible(!_adapter.InEditMode);
            menu.FindItem(Resource.Id.extraOptionsButton).SetVisible(!_adapter.InEditMode);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Home first leaves selection mode and closes the list only when selection is
                    // off.
                    if (_adapter.InEditMode)
                    {
                        SetEditMode(false);
                        return true;
                    }
                    Finish();
                    break;
                case Resource.Id.menu_filter:
                    _viewModel.PrepareForFilters();
                    StartNewActivity(typeof(FiltersOverviewActivity));
                    break;
                case Resource.Id.extraOptionsButton:
                    ShowOptionDialog(ExtraOptionPressed, TaskListViewModel.ExtraOptions);
                    break;
                case Resource.Id.menu_send_mail:
                    // Same hand-off as the report lists. The ids are copied, selection ends, and
                    // only a non-empty selection is posted with ReportType.Task before
                    // SendMailActivity opens.
                    var ids = _adapter.CheckedIds.ToList();
                    SetEditMode(false);
                    if (ids.Count > 0)
                    {
                        ViewModelMessageController.ConstructMessage(typeof(SendMailModel))
                            .Add(SendMailModel.KEY_IDS, ids)
                            .Add(SendMailModel.KEY_REPORT, SendMailModel.ReportType.Task)
                            .Send();
                        StartNewActivity(typeof(SendMailActivity), null, false, false);
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Changing the adapter without invalidating the menu would leave the wrong toolbar items
        /// visible.
        /// </summary>
        private void SetEditMode(bool editMode)
        {
            _adapter.SetEditMode(editMode);
            InvalidateOptionsMenu();
        }

        private async void ExtraOptionPressed(int index)
        {
            switch (_viewModel.SelectExtraOption(index))
            {
                case TaskListViewModel.ActionType.ShowOnDrawing:
                    StartSpinner();
                    // The drawing overview opens only when the model reports drawings. The folder
                    // is passed as JSON under drawingFolder, together with overview set to true.
                    bool hasDrawings = await _viewModel.PrepareForDrawingOverview();
                    StopSpinner();
                    if (hasDrawings)
                    {
                        var bundle = new Bundle();
                        bundle.PutBoolean("overview", true);
                        bundle.PutString("drawingFolder", JsonConvert.SerializeObject(DrawingModel.Current.DrawingFolder));
                        StartNewActivity(typeof(SelectDrawingActivity), bundle, false, false);
                    }
                    break;
                case TaskListViewModel.ActionType.ShowOnMap:
                    _viewModel.PrepareForMap();
                    StartNewActivity(typeof(MapActivity));
                    break;
                case TaskListViewModel.ActionType.SendEmail:
                    // This only enters selection mode; the send-mail toolbar item then sends the
                    // checked tasks.
                    SetEditMode(true);
                    break;
            }
        }
    }
}
