/*
 * Hosts the task creation and editing screen: an expandable list with a location section and a
 * task details section, plus save and save-and-new buttons, all backed by the shared TaskModel,
 * LocationModel and DrawingOverviewModel singletons. OnCreate decides whether to call
 * TaskModel.Begin, and Init prepares location data and builds the adapter. The save buttons run
 * SaveAndExit, which saves locally or on the server and then finishes, restarts itself for a new
 * task, or detours through a scheme activity. Results from barcode, drawing, map and scheme
 * activities return through OnActivityResult and are routed to the adapter's views or back into
 * SaveAndExit. Back and the up arrow share one exit path that may confirm, delete or clean up the
 * task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.ViewModels;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Adapters.ViewModels;
using ixdaNix.CustomViews;
using AppLibrary.NewDesign;
using XamDroid.ExpandableRecyclerView;
using Android.Content;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// The activity handles screen size, orientation and keyboard changes itself, so it is not
    /// recreated by them and the list built in Init stays in place.
    /// </summary>
    [Activity(Label = "CreateTaskActivity", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden))]
    public class CreateTaskActivity : BaseActivity
    {
        /// <summary>
        /// Request code shared by both scheme activities, so OnActivityResult can resume the save
        /// when either returns.
        /// </summary>
        const int REQUEST_FROM_SCHEME = 51;

        private ProgressBar _topLoader;
        private RecyclerView _recyclerView;
        private LinearLayout _containerBtnSave;
        private DefaultButton _btnSave;
        private DefaultButton _btnSaveAndNew;
        private Space _spaceBtnSave;

        private bool _fromScheme = false;
        /// <summary>
        /// Set only by the save-and-new button; after a successful save it selects CleanUpForNew
        /// and starts a fresh instance of this activity.
        /// </summary>
        private bool _forNew = false;
        /// <summary>
        /// Becomes true once Init has built the list; OnBackPressed uses it to tell a loaded new
        /// task without data, which is deleted silently, from one that never finished loading.
        /// </summary>
        private bool _loaded = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.CreateTaskLayout, TaskModel.Current.TextSaveTask);

            // Begin(null) is skipped when creating from a drawing, in scheme mode, when editing or
            // when coming from the overview, unless the "fromScheme" extra is set, which forces
            // it.
            if ((!DrawingOverviewModel.Current.CreateFromDrawing && TaskModel.Current.Mode != TaskMode.Scheme && !TaskModel.Current.ForEdit && !TaskModel.Current.FromOverview)
                                || Intent.GetBooleanExtra("fromScheme", false))
            {
                TaskModel.Current.Begin(null);
            }
            ResponsibleViewModel.Current.Initialize();
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView1);
            _topLoader = FindViewById<ProgressBar>(Resource.Id.progressBarTop);
            _containerBtnSave = FindViewById<LinearLayout>(Resource.Id.layoutSaveBtn);
            _btnSave = FindViewById<DefaultButton>(Resource.Id.btnSave);
            _btnSaveAndNew = FindViewById<DefaultButton>(Resource.Id.btnSavenNew);
            _spaceBtnSave = FindViewById<Space>(Resource.Id.suDeleteEwcription);

            _recyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));
            // With a view cache size of zero, items scrolled off screen are not kept bound, so
            // they go through the adapter's bind step again when they return.
            _recyclerView.SetItemViewCacheSize(0);
            _btnSave.Text = GeneralTexts.TextSave;
            _btnSaveAndNew.Text = GeneralTexts.TextSaveAndNew;
            _btnSaveAndNew.SmallFont();
            // Save-and-new is hidden when creating from a drawing or from a scheme.
            _btnSaveAndNew.Visibility = DrawingOverviewModel.Current.CreateFromDrawing || Intent.GetBooleanExtra("fromScheme", false)
                ? ViewStates.Gone : ViewStates.Visible;
            
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            Init();
            // Init is async void and returns at its first await, so this runs before loading ends;
            // Init can later force the save row visible once the task has text.
            ShowHideSaveButton();
        }
        protected override void OnResume()
        {
            base.OnResume();
            var hostAdapter = _recyclerView.GetAdapter() as CreateTaskAdapter;
            // Refreshes the location view on each resume, for example after returning from another
            // activity. The null check covers a resume that happens before Init has set the
            // adapter.
            hostAdapter?.ReloadLocationView();
                

            _btnSave.Click += BtnSave_Click;
            _btnSaveAndNew.Click += BtnSaveAndNew_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _btnSave.Click -= BtnSave_Click;
            _btnSaveAndNew.Click -= BtnSaveAndNew_Click;
        }

        private async void Init()
        {
            _topLoader.Visibility = ViewStates.Visible;
            _recyclerView.Visibility = ViewStates.Gone;
            // Location data is set up in task placement mode before the location section is built.
            await LocationModel.Current.Setup(PlacementMode.Task);
            var parents = new List<IParentObject>();
            var locationParent = new AdapterParent()
            {
                Title = LocationModel.Current.TextDescribeLocation,
                IconResource = Resource.Drawable.icon_scheme,
                Expanded = true
            };
            locationParent.ChildObjectList.Add(new CreateTaskViewModel() { Type = CreateTaskViewModel.ViewModelType.Location });
            parents.Add(locationParent);
            var taskParent = new AdapterParent()
            {
                Title = TaskModel.Current.TextSpecifyTask,
                IconResource = Resource.Drawable.icon_lists_header,
            };
            taskParent.ChildObjectList.Add(new CreateTaskViewModel() { Type = CreateTaskViewModel.ViewModelType.TaskDetails });
            parents.Add(taskParent);

            var rvAdapter = new CreateTaskAdapter(this, parents);
            rvAdapter.AllowOnlyOneExpanded = true;
            _recyclerView.SetAdapter(rvAdapter);

            rvAdapter.ExpandParent(2);
            if (!DrawingOverviewModel.Current.CreateFromDrawing)
            {
                rvAdapter.SetEnabled(false, 2);
            }
            else
            {
                rvAdapter.ExpandParent(2);
            }

            _topLoader.Visibility = ViewStates.Gone;
            _recyclerView.Visibility = ViewStates.Visible;
            _loaded = true;

            // A task that already has Text1 shows the save row even if ShowHideSaveButton hid it
            // earlier.
            if (!string.IsNullOrWhiteSpace(TaskModel.Current.Task?.Text1))
            {
                _containerBtnSave.Visibility = _spaceBtnSave.Visibility = ViewStates.Visible;
            }
        }

        public void ShowHideSaveButton()
        {
            _containerBtnSave.Visibility = _spaceBtnSave.Visibility = TaskModel.Current.TaskHasData || TaskModel.Current.ForEdit ? ViewStates.Visible : ViewStates.Gone;
        }

        private async void BtnSave_Click(object sender, System.EventArgs e)
        {
            // More than two options opens a list dialog, and the tapped index goes to
            // SelectSaveOption; with two or fewer the first option is used without asking.
            // Example: with three options the dialog appears, and tapping the second passes index
            // 1.
            var options = TaskModel.Current.SaveOptions;
            if(options.Length > 2)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                ArrayAdapter adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, options);
                builder.SetAdapter(adapter, async (s, clickE) =>
                {
                    await SaveAndExit(TaskModel.Current.SelectSaveOption(clickE.Which));
                });
                var dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                await SaveAndExit(TaskModel.Current.SelectSaveOption(0));
            }
        }

        private void BtnSaveAndNew_Click(object sender, System.EventArgs e)
        {
            _forNew = true;
            // Reuses the normal save flow, including the options dialog; _forNew then changes what
            // happens after a successful save.
            BtnSave_Click(null, null);
        }

        async Task SaveAndExit(AppLibrary.NewDesign.ExitMode savemode)
        {
            // ExitMode.None does nothing and leaves the screen open.
            if (savemode != AppLibrary.NewDesign.ExitMode.None)
            {
                StartSpinnerWithProgress();
                TaskSaveResult result;
                if (savemode == AppLibrary.NewDesign.ExitMode.Local)
                {
                    result = await TaskModel.Current.SaveLocally(false);
                    // Flags the menu for refresh after a local save.
                    MenuItemModel.Current.ShouldRefresh = true;
                }
                else
                {
                    // The upload progress handler is attached only around the server save and
                    // removed once it returns.
                    TaskModel.Current.OnUploadState += OnUploadState;
                    result = await TaskModel.Current.SaveOnServer(false);
                    TaskModel.Current.OnUploadState -= OnUploadState;
                }
                StopSpinner();

                switch (result)
                {
                    case TaskSaveResult.Ok:
                        // After a successful save, CleanUpForNew is used when creating from a
                        // drawing or for save-and-new, and CleanUp otherwise. The activity then
                        // finishes and, for save-and-new, starts a fresh CreateTaskActivity.
                        if (DrawingOverviewModel.Current.CreateFromDrawing || _forNew)
                        {
                            TaskModel.Current.CleanUpForNew();
                        }
                        else
                        {
                            TaskModel.Current.CleanUp();
                        }
                        SetResult(Result.Ok);
                        Finish();
                        if (_forNew)
                        {
                            StartNewActivity(typeof(CreateTaskActivity), null, false, false);
                        }
                        break;
                    case TaskSaveResult.Error:
                        ShowAlert(TaskModel.Current.ErrorMessage);
                        break;
                    // The save first needs a scheme. With several schemes the user picks one;
                    // otherwise the first scheme is selected, its question responses are begun and
                    // location switches to scheme mode before the scheme editor opens. Either way
                    // the result returns under REQUEST_FROM_SCHEME.
                    case TaskSaveResult.Scheme:
                        if (TaskModel.Current.HasMultipleSchemes)
                        {
                            StartNewActivityForResult(typeof(SelectSchemeFromTaskActivity), REQUEST_FROM_SCHEME);
                        }
                        else
                        {
                            await TaskModel.Current.SelectSchemeForTask(0);
                            await QuestionResponseViewModel.Current.Begin(0);
                            await LocationModel.Current.Setup(PlacementMode.Scheme);
                            StartNewActivityForResult(typeof(CreateEditSchemeActivity), REQUEST_FROM_SCHEME);
                        }
                        break;
                }
            }
        }

        private void OnUploadState(AppLibrary.NewDesign.UploadMessage obj)
        {
            // Forwards each upload message's progress, title and message to the progress spinner
            // started in SaveAndExit.
            SetProgress(obj.Progress, obj.Title, obj.Message);
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The barcode request returns text for the location view in the "data" extra.
            if (requestCode == ixdaNix.CustomViews.SetLocation.REQUEST_BARCODE)
            {
                // Cancelled barcode, drawing and map requests are ignored.
                if (resultCode == Result.Ok)
                {
                    ((CreateTaskAdapter)_recyclerView.GetAdapter()).mLocationView.SetText(data.GetStringExtra("data"));
                }
            }
            else if (requestCode == ixdaNix.CustomViews.SetLocation.REQUEST_DRAWING 
                    || requestCode == ixdaNix.CustomViews.SetLocation.REQUEST_MAP)
            {
                if (resultCode == Result.Ok)
                {
                    // A drawing or map placement that returns Ok continues the location step,
                    // passing null sender and args to the same handler.
                    var hostAdapter = _recyclerView.GetAdapter() as CreateTaskAdapter;
                    hostAdapter?.LocationView_ContinueClick(null, null);
                }
            }
            else if (requestCode == REQUEST_FROM_SCHEME)
            {
                if (resultCode == Result.Ok)
                {
                    // Location is switched back to task mode before the save is retried with
                    // TaskModel's QueuedExitMode; a cancelled scheme step clears that mode through
                    // CancelExitMode instead.
                    await LocationModel.Current.Setup(PlacementMode.Task);
                    await SaveAndExit(TaskModel.Current.QueuedExitMode);
                }
                else
                {
                    TaskModel.Current.CancelExitMode();
                }

            }
            else
            {
                ((CreateTaskAdapter)_recyclerView.GetAdapter()).mCreateTaskView.OnActivityResult(requestCode, resultCode, data);
            }

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The up arrow goes through OnBackPressed, so it gets the same confirmations and
                // cleanup as the back key.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Four exits. An edited task with data asks whether to go back, which cleans up, or
            // delete it. A new task with data asks to confirm abandoning it, which deletes it. A
            // loaded new task without data is deleted silently, and anything else is only cleaned
            // up. base.OnBackPressed is not called; each path calls Finish itself, the confirm
            // paths only from a dialog choice, and only the silent paths set Result.Canceled.
            if (TaskModel.Current.TaskHasData)
            {
                if (TaskModel.Current.ForEdit)
                {
                    ShowConfirm(GeneralTexts.TextInfo,
                        LocalTaskViewModel.TextExitOrDelete,
                        DocumentationModel.Current.TextGoBack,
                        GeneralTexts.TextDelete,
                        (sender, evt) => {
                            TaskModel.Current.CleanUp();
                            LocationModel.Current.CleanUp(true);
                            Finish();
                        },
                        (sender, evt) => {
                            MenuItemModel.Current.ShouldRefresh = true;
                            TaskModel.Current.Delete();
                            LocationModel.Current.CleanUp(true);
                            Finish();
                        });
                }
                else
                {
                    ShowConfirm(GeneralTexts.TextInfo, TaskModel.Current.TextAbortTaskCreation,
                        GeneralTexts.TextOk,
                        GeneralTexts.TextCancel,
                        (a, b) => {
                            LocationModel.Current.CleanUp();
                            TaskModel.Current.Delete();
                            Finish();
                        });
                }
            }
            else if(_loaded && !TaskModel.Current.ForEdit)
            {
                LocationModel.Current.CleanUp();
                TaskModel.Current.Delete();
                SetResult(Result.Canceled);
                Finish();
            }
            else
            {
                TaskModel.Current.CleanUp();
                SetResult(Result.Canceled);
                Finish();
            }
        }
    }
}
