/*
 * Holds five Android screens for working with tasks, all built on BaseActivity. Most of them read
 * their data from the shared TaskViewModel.Current instance rather than from intent extras.
 * TaskViewActivity shows the current task in an info tab and a history tab, shows or hides its
 * menu items from flags on that model, and can open a marking image viewer or a date-change
 * screen. TaskViewHistoryActivity shows one history entry chosen by an index extra.
 * FiltersOverviewActivity edits list filters through a FilterViewModel and redraws after each
 * change, while TaskCommentActivity saves a comment with documentation and LocalTaskActivity lists
 * stored tasks and opens one for editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using ixdaNix.Activities.Photo;
using ixdaNix.CustomViews;
using ixdaNix.Fragments.Tasks;

namespace ixdaNix.Activities.Tasks
{
    /// <summary>
    /// Takes nothing from its intent: the title, the tab titles and the menu flags all come from
    /// TaskViewModel.Current, which OnCreate reads at once, so that model has to hold a task before
    /// this screen starts.
    /// </summary>
    [Activity]
    public class TaskViewActivity : BaseActivity
    {
        private TabLayout mTabLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetContentView here is the BaseActivity overload that also takes the toolbar title,
            // which is read from the shared model.
            SetContentView(Resource.Layout.TaskViewLayout, AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TextTaskView);

            // The up arrow arrives as Android.Resource.Id.Home and is sent to OnBackPressed, so
            // leaving by the arrow also clears the shared model.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var viewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            viewPager.Adapter = new TaskViewPagerAdapter(SupportFragmentManager, this);
            // There are only two pages, so a limit of 2 keeps both fragments alive while the user
            // switches tabs.
            viewPager.OffscreenPageLimit = 2;

            mTabLayout = FindViewById<TabLayout>(Resource.Id.tablayout);
            // SetupWithViewPager creates one tab for each adapter page and takes each tab's text
            // from GetPageTitleFormatted.
            mTabLayout.SetupWithViewPager(viewPager);
        }

        /// <summary>
        /// Menu items are found by position, not by id. Index 0 must be the markings item and index
        /// 1 the date item in TaskViewMenu, or the wrong item is hidden.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.TaskViewMenu, menu);

            // Date editing appears only when both IsMine and CanChangeDate are true. If either one
            // is false, the item is hidden.
            if (!AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.IsMine || !AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.CanChangeDate)
            {
                menu.GetItem(1).SetVisible(false);
            }

            if (!AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.HasMarking)
            {
                menu.GetItem(0).SetVisible(false);
            }
            else
            {
                // SrcIn keeps the icon's alpha but replaces its colours with white, so only the
                // icon's shape shows in white.
                menu.GetItem(0).Icon.SetColorFilter(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);
            }

            // Returning true tells Android to show the menu that was just filled.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.menu_markings:
                    OnShowDrawing();
                    break;
                case Resource.Id.menu_edit_dates:
                    ToPlanTask();
                    break;
            }
            // Handled items still fall through to the base handler, and its return value is the
            // one passed back.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The base call finishes the screen. Clearing afterwards empties the shared task model
        /// whenever this view is left by back or up.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.Clear();
            Finish();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any successful result from a child screen closes this view. After a date change,
            // which uses REQUEST_TAKE_TASK, the same activity is started again so it shows the
            // updated task; any other result leaves the task, which is cleared as on back.
            if (resultCode == Result.Ok)
            {
                // Finish runs before the replacement starts. On the date path the model is not
                // cleared, so the new instance reads the same task again.
                Finish();
                if (requestCode == TaskViewFragment.REQUEST_TAKE_TASK)
                {
                    StartNewActivity(GetType(), null, false, false);
                }
                else
                {
                    AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.Clear();
                }
            }
        }

        /// <summary>
        /// Opens PhotoViewActivity with the marking image link in the "imageURL" extra. No result
        /// is asked for, so this view stays open underneath it.
        /// </summary>
        private void OnShowDrawing()
        {
            Intent intent = new Intent(this, typeof(PhotoViewActivity));
            intent.PutExtra("imageURL", AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.DrawingImageLink);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens ChangeDateActivity for a result with "take" set to false. It reuses
        /// REQUEST_TAKE_TASK so that an Ok result restarts this view rather than clearing the task.
        /// </summary>
        private void ToPlanTask()
        {
            Bundle newBundle = new Bundle();
            newBundle.PutBoolean("take", false);
            StartNewActivityForResult(typeof(ChangeDateActivity), TaskViewFragment.REQUEST_TAKE_TASK, newBundle);
        }

        /// <summary>
        /// Creates both fragments once in its constructor and returns the same instances on every
        /// GetItem call.
        /// </summary>
        private class TaskViewPagerAdapter : FragmentPagerAdapter
        {
            private TaskViewFragment viewFragment;
            private TaskHistoryFragment historyFragment;
            /// <summary>
            /// The titles are read from the model when the adapter is built. Each index matches a
            /// page position: 0 is the info title and 1 is the history title.
            /// </summary>
            private string[] mTitles = { AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TextTaskInfo, AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TextHistory };

            public TaskViewPagerAdapter(global::Android.Support.V4.App.FragmentManager fm, Context context) : base(fm)
            {
                viewFragment = new TaskViewFragment();
                historyFragment = new TaskHistoryFragment();
            }

            /// <summary>
            /// The count is fixed at two, which keeps positions inside the two-entry titles array.
            /// </summary>
            public override int Count => 2;

            public override global::Android.Support.V4.App.Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    return viewFragment;
                }
                // Every position other than 0 returns the history fragment.
                return historyFragment;
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                // The title is wrapped in a Java string because the Android pager API expects an
                // ICharSequence.
                return new Java.Lang.String(mTitles[position]);
            }
        }
    }

    /// <summary>
    /// Shows one entry of TaskViewModel.Current.History. The entry is picked by the "position" int
    /// extra, which falls back to 0 when missing.
    /// </summary>
    [Activity]
    public class TaskViewHistoryActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.TaskViewHistoryLayout, AppLibrary.NewDesign.GeneralTexts.TextViewDocumentation);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            int position = Intent.GetIntExtra("position", 0);
            // The extra is used as an index exactly as given, so a caller that leaves it out gets
            // the first history entry.
            var item = AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.History[position];

            var historyItem = FindViewById<CustomViews.TaskHistoryItem>(Resource.Id.historyItem);
            // The custom view receives both the entry and this activity and draws the entry
            // itself.
            historyItem.Init(item, this);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true without inflating anything gives an empty menu, so only the up arrow
            // is active.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

    /// <summary>
    /// Shows one row for each filter category, with detail text or a check mark taken from
    /// FilterViewModel. Each tap changes that model, and the screen then reloads it or redraws from
    /// it.
    /// </summary>
    [Activity(Label = "FiltersOverviewActivity")]
    public class FiltersOverviewActivity : BaseActivity
    {
        /// <summary>
        /// Holds the list for whichever category the multi-choice dialog is editing. It is set just
        /// before OpenChoiceDialog, and DialogSaveChoice reads and changes it, so that order has to
        /// hold.
        /// </summary>
        public AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.FilterItem[] CurrentEditFilterList;

        private AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel _viewModel;

        private LinearLayout _containerEntreprise;
        private LinearLayout _containerPriority;
        private LinearLayout _containerAppFunction;
        private LinearLayout _containerTaskList;
        private LinearLayout _containerScheduled;
        private LinearLayout _containerUnscheduled;
        private LinearLayout _containerSeeOwn;
        private LinearLayout _containerSeeAll;

        private TextView _txtEntreprise;
        private TextView _txtPriority;
        private TextView _txtAppFunction;
        private TextView _txtTaskList;

        private ImageView _imgScheduled;
        private ImageView _imgUnscheduled;
        private ImageView _imgSeeOwn;
        private ImageView _imgSeeAll;

        private bool _selectingAppFunction;

        /// <summary>
        /// Each row gets a static label and a placeholder detail, None or All for task lists.
        /// Initialize replaces these once the model has loaded.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_task_filters, AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextFiltering);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _containerEntreprise = FindViewById<LinearLayout>(Resource.Id.container_entreprise);
            FindViewById<TextView>(Resource.Id.txt_lbl_entreprise).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextProfessions;
            _txtEntreprise = FindViewById<TextView>(Resource.Id.txt_detail_entreprise);
            _txtEntreprise.Text = AppLibrary.NewDesign.GeneralTexts.TextNone;

            _containerPriority = FindViewById<LinearLayout>(Resource.Id.container_priority);
            FindViewById<TextView>(Resource.Id.txt_lbl_priority).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextPriorites;
            _txtPriority = FindViewById<TextView>(Resource.Id.txt_detail_priority);
            _txtPriority.Text = AppLibrary.NewDesign.GeneralTexts.TextNone;

            _containerAppFunction = FindViewById<LinearLayout>(Resource.Id.container_app_function);
            FindViewById<TextView>(Resource.Id.txt_lbl_app_function).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextAppFunctions;
            _txtAppFunction = FindViewById<TextView>(Resource.Id.txt_detail_app_function);
            _txtAppFunction.Text = AppLibrary.NewDesign.GeneralTexts.TextNone;

            _containerTaskList = FindViewById<LinearLayout>(Resource.Id.container_task_list);
            FindViewById<TextView>(Resource.Id.txt_lbl_task_list).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextTaskLists;
            _txtTaskList = FindViewById<TextView>(Resource.Id.txt_detail_task_list);
            _txtTaskList.Text = AppLibrary.NewDesign.GeneralTexts.TextAll;

            // In Global menu mode the task-list row is removed from the layout, and it can no
            // longer be clicked.
            if (AppLibrary.NewDesign.MenuItemModel.Current.Mode == AppLibrary.NewDesign.MenuItemModelMode.Global)
            {
                _containerTaskList.Visibility = ViewStates.Gone;
            }

            _containerScheduled = FindViewById<LinearLayout>(Resource.Id.container_scheduled);
            FindViewById<TextView>(Resource.Id.txt_lbl_scheduled).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextScheduled;
            _imgScheduled = FindViewById<ImageView>(Resource.Id.img_scheduled);

            _containerUnscheduled = FindViewById<LinearLayout>(Resource.Id.container_unscheduled);
            FindViewById<TextView>(Resource.Id.txt_lbl_unscheduled).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextUnscheduled;
            _imgUnscheduled = FindViewById<ImageView>(Resource.Id.img_unscheduled);

            _containerSeeOwn = FindViewById<LinearLayout>(Resource.Id.container_see_own);
            FindViewById<TextView>(Resource.Id.txt_lbl_see_own).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextSeeOwn;
            _imgSeeOwn = FindViewById<ImageView>(Resource.Id.img_see_own);

            _containerSeeAll = FindViewById<LinearLayout>(Resource.Id.container_see_all);
            FindViewById<TextView>(Resource.Id.txt_lbl_see_all).Text = AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.TextSeeAll;
            _imgSeeAll = FindViewById<ImageView>(Resource.Id.img_see_all);

            // The model is created only after every view has been found, so UpdateUI can write
            // into them when Initialize finishes.
            _viewModel = new AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel();
            Initialize();
        }

        /// <summary>
        /// Handlers are attached here and removed in OnPause, so each container has exactly one
        /// handler while the screen is visible. Without the removal, every resume would add
        /// another.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            _containerEntreprise.Click += FilterContainer_Click;
            _containerPriority.Click += FilterContainer_Click;
            _containerAppFunction.Click += FilterContainer_Click;
            _containerTaskList.Click += FilterContainer_Click;
            _containerScheduled.Click += FilterContainer_Click;
            _containerUnscheduled.Click += FilterContainer_Click;
            _containerSeeOwn.Click += FilterContainer_Click;
            _containerSeeAll.Click += FilterContainer_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _containerEntreprise.Click -= FilterContainer_Click;
            _containerPriority.Click -= FilterContainer_Click;
            _containerAppFunction.Click -= FilterContainer_Click;
            _containerTaskList.Click -= FilterContainer_Click;
            _containerScheduled.Click -= FilterContainer_Click;
            _containerUnscheduled.Click -= FilterContainer_Click;
            _containerSeeOwn.Click -= FilterContainer_Click;
            _containerSeeAll.Click -= FilterContainer_Click;

            UpdateGlobalSettings();
        }

        private void UpdateGlobalSettings()
        {
        }



        /// <summary>
        /// This is async void, so callers do not wait for it. The rows are redrawn only when
        /// loading succeeds, and after a failed load they keep their previous text. It is called
        /// again after most filter changes.
        /// </summary>
        private async void Initialize()
        {
            bool success = await _viewModel.Initialize();
            if (success)
            {
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            // Clears DrawingOverviewActivity.HasLoaded on every redraw of the filters.
            DrawingOverviewActivity.HasLoaded = false;

            _txtEntreprise.Text = _viewModel.DetailTextEntreprises;
            _txtPriority.Text = _viewModel.DetailTextPriorities;
            _txtAppFunction.Text = _viewModel.DetailTextAppFunctions;
            _txtTaskList.Text = _viewModel.DetailTextTaskLists;

            // FilterScheduled is a set of flags, and each check mark is tested on its own. When
            // Scheduled and NotScheduled are both set, both marks show; when neither is set, both
            // are hidden.
            if (_viewModel.FilterScheduled.HasFlag(AppLibrary.Model.ScheduledTypes.Scheduled))
            {
                _imgScheduled.Visibility = ViewStates.Visible;
            }
            else
            {
                _imgScheduled.Visibility = ViewStates.Gone;
            }

            if (_viewModel.FilterScheduled.HasFlag(AppLibrary.Model.ScheduledTypes.NotScheduled))
            {
                _imgUnscheduled.Visibility = ViewStates.Visible;
            }
            else
            {
                _imgUnscheduled.Visibility = ViewStates.Gone;
            }

            // ShowAll picks exactly one of the two marks: true shows the see-all mark, and false
            // shows the see-own mark.
            if (_viewModel.ShowAll)
            {
                _imgSeeOwn.Visibility = ViewStates.Gone;
                _imgSeeAll.Visibility = ViewStates.Visible;
            }
            else
            {
                _imgSeeOwn.Visibility = ViewStates.Visible;
                _imgSeeAll.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Finds the tapped row by comparing sender by reference with each container field.
        /// </summary>
        private void FilterContainer_Click(object sender, EventArgs e)
        {
            if (sender == _containerEntreprise)
            {
                CurrentEditFilterList = _viewModel.GetFiltersForType(AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.FilterType.Professions);
                // The dialog gets an empty title; the row the user tapped shows which category is
                // being edited.
                OpenChoiceDialog("");
            }
            else if (sender == _containerPriority)
            {
                CurrentEditFilterList = _viewModel.GetFiltersForType(AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.FilterType.Priorities);
                OpenChoiceDialog("");
            }
            else if (sender == _containerAppFunction)
            {
                _selectingAppFunction = true;
                CurrentEditFilterList = _viewModel.GetFiltersForType(AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.FilterType.AppFunctions);
                OpenChoiceDialog("");
            }
            else if (sender == _containerTaskList)
            {
                // The task list uses a single-choice dialog rather than the multi-choice one. Only
                // an index inside FilterTaskLists changes anything.
                ShowOptionDialog((index) =>
                {
                    if (index >= 0 && index < _viewModel.FilterTaskLists.Length)
                    {
                        AppLibrary.ViewModels.NewArchitecture.Task.FilterViewModel.FilterItem item = _viewModel.FilterTaskLists[index];
                        // The item is copied out, marked selected and stored back at the same
                        // index. Its Id becomes SelectedTaskListId before the reload.
                        item.Selected = true;
                        _viewModel.FilterTaskLists[index] = item;
                        _viewModel.SelectedTaskListId = item.Id;
                        Initialize();
                    }

                }, _viewModel.FilterTaskLists.Select(x => x.Title).ToArray());
            }
            else if (sender == _containerScheduled)
            {
                // Toggling flips one flag in FilterScheduled. The filters are saved before
                // Initialize reloads, and the unscheduled row does the same with the other flag.
                _viewModel.ToggleScheduleType(AppLibrary.Model.ScheduledTypes.Scheduled);
                _viewModel.SaveFilters();
                Initialize();
            }
            else if (sender == _containerUnscheduled)
            {
                _viewModel.ToggleScheduleType(AppLibrary.Model.ScheduledTypes.NotScheduled);
                _viewModel.SaveFilters();
                Initialize();
            }
            else if (sender == _containerSeeOwn)
            {
                // The see-own and see-all rows only set ShowAll and then reload.
                _viewModel.ShowAll = false;
                Initialize();
            }
            else if (sender == _containerSeeAll)
            {
                _viewModel.ShowAll = true;
                Initialize();
            }
        }

        /// <summary>
        /// Lists titles and checked states from CurrentEditFilterList in the same order. The click
        /// callback is empty because the dialog's ListView keeps track of checks, and the Ok
        /// handler reads them from there.
        /// </summary>
        public void OpenChoiceDialog(string title)
        {
            // The cancel lambda captures dialog before it has a value. It is assigned by Create
            // before Show, so it is set by the time any button can be pressed.
            AlertDialog dialog = null;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(title)
                .SetMultiChoiceItems(CurrentEditFilterList.Select(x => x.Title).ToArray(), CurrentEditFilterList.Select(x => x.Selected).ToArray(), (a, b) => { })
            .SetPositiveButton(AppLibrary.NewDesign.GeneralTexts.TextOk, new EventHandler<DialogClickEventArgs>(DialogSaveChoice))
            .SetNegativeButton(AppLibrary.NewDesign.GeneralTexts.TextCancel, (a, b) =>
            {
                dialog.Dismiss();
            });

            dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// The sender is the dialog. CheckedItemPositions is a sparse boolean array keyed by row.
        /// For example, if rows 0 and 2 were toggled, Size is 2, the keys are 0 and 2, and each
        /// value may be false if that row was unchecked.
        /// </summary>
        private void DialogSaveChoice(object sender, DialogClickEventArgs e)
        {
            List<int> checkedItems = new List<int>();
            var checkedFilters = ((AlertDialog)sender).ListView.CheckedItemPositions;
            for (int i = 0; i < checkedFilters.Size(); i++)
            {
                int key = checkedFilters.KeyAt(i);
                bool val = checkedFilters.Get(key);

                // Keys beyond the end of the list, or a null list, are skipped and nothing is
                // written for them.
                if (CurrentEditFilterList != null && CurrentEditFilterList.Length > key)
                {
                    var item = CurrentEditFilterList[key];
                    item.Selected = val;
                    CurrentEditFilterList[key] = item;
                }
            }

            // Hands the edited list to the model for the category chosen last. The screen is then
            // redrawn from memory, without calling Initialize.
            _viewModel.UpdateFiltersForCurrentType(CurrentEditFilterList);
            UpdateUI();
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
                    // Up finishes directly here, with no extra cleanup.
                    Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

    /// <summary>
    /// Because the activity handles orientation and screen-size changes itself, Android does not
    /// recreate it on rotation, so mModel and the typed comment stay in place.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TaskCommentActivity : BaseActivity
    {
        private TextInputLayout mInputLayoutComment;
        private EditText mTxtComment;
        private AddDocumentation mBtnAddDocumentation;
        private DefaultButton mBtnSave;
        private AppLibrary.NewDesign.TaskCommentModel mModel;
        /// <summary>
        /// Read from the "onlyComment" extra. True means a plain comment: it changes the title and
        /// makes an empty comment an error. False means a status change.
        /// </summary>
        private bool mOnlyComment;
        /// <summary>
        /// Read from the "statusId" extra, with 0 as the default. It goes to the model's Init and
        /// is also passed on to scheme selection.
        /// </summary>
        private int mStatusId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mOnlyComment = Intent.GetBooleanExtra("onlyComment", false);
            mStatusId = Intent.GetIntExtra("statusId", 0);

            SetContentView(Resource.Layout.TaskCommentLayout, mOnlyComment ? AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TextComment : AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TextChangeStatus);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            mInputLayoutComment = FindViewById<TextInputLayout>(Resource.Id.txt_tiet_comment);
            mTxtComment = FindViewById<EditText>(Resource.Id.txt_comment);

            mBtnAddDocumentation = FindViewById<AddDocumentation>(Resource.Id.BtnAddDocumentation);
            mBtnAddDocumentation.ShowCameraQuickButton = true;
            mBtnAddDocumentation.Init(this, AddDocumentation.AddDocumentationMode.TaskComment);

            mBtnSave = FindViewById<DefaultButton>(Resource.Id.btn_save);
            mBtnSave.Text = AppLibrary.NewDesign.GeneralTexts.TextSave;

            mInputLayoutComment.Hint = AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.TxtLblComment;

            // InitializeData is async void, so OnCreate returns before the model has finished
            // Init.
            InitializeData();
        }

        private async void InitializeData()
        {
            // mModel is assigned before the first await, so OnResume already finds a model even if
            // Init is still running.
            mModel = new AppLibrary.NewDesign.TaskCommentModel();
            await mModel.Init(mStatusId, -1);
            mModel.SetDocumentation();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // SetDocumentation runs again on every resume as well as after Init.
            mModel.SetDocumentation();
            mBtnSave.Click += BtnSave_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            mBtnSave.Click -= BtnSave_Click;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Every result goes to AddDocumentation, which handles the screens it opened itself.
            await mBtnAddDocumentation.OnActivityResult(requestCode, resultCode, data);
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
                    OnBackPressed();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// After the base call finishes the screen, Delete runs through the model and then sets a
        /// Canceled result for the caller.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Delete();
        }

        private async void Delete()
        {
            await mModel.Delete();
            SetResult(Result.Canceled);
            Finish();
        }

        /// <summary>
        /// Checks run in order: first a blank plain comment, then what the status requires, and
        /// only then the save path.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (mOnlyComment && string.IsNullOrWhiteSpace(mTxtComment.Text)) // Plain comment
            {
                ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.TaskComment", "AlertNoComment"));
                return;
            }
            if (mModel.TaskStatus != null)
            {
                // A status can require documentation, checked against the shared
                // DocumentationModel.Current, or a non-blank comment. If either is missing, the
                // save stops with one combined alert.
                if ((mModel.TaskStatus.RequireDocumentation && !AppLibrary.NewDesign.DocumentationModel.Current.HasDocumentation) || (mModel.TaskStatus.RequireComment && string.IsNullOrWhiteSpace(mTxtComment.Text)))
                {
                    ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertCommentDocumentationRequired"));
                    return;
                }
            }

            // Without a scheme, a single option saves at once with index 0, and several options
            // open a chooser. With a scheme, the screen hands off to scheme selection.
            string[] saveOptions = mModel.SaveOptions;
            if (!mModel.HasScheme)
            {
                if (saveOptions.Length == 1)
                {
                    HandleSaveEvent(mModel.SaveOptionClicked(0));
                    return;
                }

                ShowOptionDialog((index) =>
                {
                    HandleSaveEvent(mModel.SaveOptionClicked(index));

                }, mModel.SaveOptions);
            }
            else
            {
                Bundle bundle = new Bundle();
                bundle.PutInt("statusId", mStatusId);
                bundle.PutBoolean("onlyComment", false);
                // Passes 0 as the comment id when the model has no comment yet.
                bundle.PutInt("commentId", mModel.comment?.Id ?? 0);

                // Show select scheme
                StartNewActivity(typeof(SelectSchemeFromTaskActivity), bundle, false, false);
            }
        }

        /// <summary>
        /// Each save runs inside the spinner. The local save returns a result value, and only Error
        /// and Ok change the outcome. Any other value just stops the spinner and leaves the screen
        /// open.
        /// </summary>
        private async void HandleSaveEvent(AppLibrary.SaveMode mode)
        {
            switch (mode)
            {
                case AppLibrary.SaveMode.Local:
                    StartSpinner();
                    var resultLocal = await mModel.SaveLocally(mTxtComment.Text, false);
                    switch (resultLocal)
                    {
                        case AppLibrary.NewDesign.TaskSaveResult.Error:
                            SetResult(Result.Canceled);
                            ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertCommentDocumentationRequired"));
                            break;
                        case AppLibrary.NewDesign.TaskSaveResult.Ok:
                            SetResult(Result.Ok);
                            Finish();
                            break;
                    }
                    StopSpinner();
                    break;
                case AppLibrary.SaveMode.Server:
                    StartSpinner();
                    var resultServer = await mModel.SaveOnline(mTxtComment.Text);
                    if (resultServer)
                    {
                        // Only a server save sets ShouldReloadTaskList on the shared model; the
                        // local path leaves it untouched.
                        AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.ShouldReloadTaskList = true;
                        SetResult(Result.Ok);
                        Finish();
                    }
                    else
                    {
                        SetResult(Result.Canceled);
                        ShowAlert(AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "TitleError"), AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertCommentDocumentationRequired"));
                    }
                    StopSpinner();
                    break;
            }
        }
    }

    /// <summary>
    /// Lists the locally stored tasks from LocalTaskViewModel. Picking one prepares it for editing
    /// and opens CreateTaskActivity.
    /// </summary>
    [Activity(Label = "LocalTaskActivity")]
    public class LocalTaskActivity : BaseActivity
    {
        private AppLibrary.ViewModels.NewDesign.LocalTaskViewModel mModel;
        private TextView mTxtNoTasks;
        private Android.Support.V7.Widget.RecyclerView mRecyclerView;
        private Adapters.LocalTaskAdapter mAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            mModel = new AppLibrary.ViewModels.NewDesign.LocalTaskViewModel();

            SetContentView(Resource.Layout.ListLayout, AppLibrary.ViewModels.NewDesign.LocalTaskViewModel.TextLocalTasks);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            mTxtNoTasks = FindViewById<TextView>(Resource.Id.txt_no_content);
            mRecyclerView = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.list_content);

            mRecyclerView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));
            mAdapter = new Adapters.LocalTaskAdapter(this, mModel);
            mRecyclerView.SetAdapter(mAdapter);

            // The empty-list text is set once here, and Load only shows or hides it.
            mTxtNoTasks.Text = AppLibrary.ViewModels.NewDesign.LocalTaskViewModel.TextNoLocalTasks;
        }

        protected override void OnResume()
        {
            base.OnResume();

            mAdapter.OnItemClick += Adapter_OnItemClick;
            // Because Load runs on every resume, the list is read again whenever the user comes
            // back from CreateTaskActivity.
            Load();
        }

        protected override void OnPause()
        {
            base.OnPause();

            mAdapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;
            }
            // This always returns true and does not call the base handler.
            return true;
        }

        private async void Load()
        {
            StartSpinner();
            await mModel.LoadLocalTasks();

            // The empty message shows only when Count is 0. Otherwise it is hidden before the
            // adapter reloads.
            if (mModel.Count == 0)
            {
                mTxtNoTasks.Visibility = ViewStates.Visible;
            }
            else
            {
                mTxtNoTasks.Visibility = ViewStates.Gone;
            }

            mAdapter.Reload();
            StopSpinner();
        }

        /// <summary>
        /// The adapter supplies the task id. CreateFromDrawing, the edit setup for that id and the
        /// Task placement mode are all set on shared models before CreateTaskActivity starts.
        /// </summary>
        private void Adapter_OnItemClick(object sender, int id)
        {
            // SetupTaskForEditById is not awaited, so the spinner starts and stops right away
            // around it.
            StartSpinner();
            AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing = false;
            mModel.SetupTaskForEditById(id);
            AppLibrary.NewDesign.LocationModel.Current.Mode = AppLibrary.NewDesign.PlacementMode.Task;
            StopSpinner();
            StartNewActivity(typeof(CreateTaskActivity), null, false, false);
        }
    }
}
