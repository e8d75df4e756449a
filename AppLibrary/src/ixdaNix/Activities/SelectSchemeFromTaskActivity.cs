/*
 * Shows the schemes of a task status in a sectioned RecyclerView, with one section for schemes
 * still to answer and one for answered schemes. With a "statusId" extra it loads a
 * TaskCommentModel for that status. Without one it uses the shared TaskModel.Current. Either way
 * the choice sits in mModel, which feeds the list and scheme selection. Tapping an unanswered
 * scheme selects it, loads questions and location, then opens the scheme editor. Save either
 * offers local or server saving for an existing status, or checks required schemes for a new task,
 * while going back discards responses and returns Canceled.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using Android.Support.V7.Widget;
using Android.Views;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using ixdaNix.CustomViews;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Rotation and resizing do not recreate the activity, so OnCreate and the async Initialize run
    /// once and the fields keep their state.
    /// </summary>
    [Activity(Label = "SelectSchemeFromTaskActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SelectSchemeFromTaskActivity : BaseActivity
    {
        private RecyclerView mRecyclerView;
        private DefaultButton mBtnSave;
        private DefaultButton mBtnSaveDraft;
        /// <summary>
        /// Stays -1 when no "statusId" extra is passed, which selects new-task mode.
        /// </summary>
        private int mStatusId;
        /// <summary>
        /// Set only after Initialize has assigned mModel, so LoadSchemes does nothing while the
        /// async setup is still pending.
        /// </summary>
        private bool hasLoaded;
        /// <summary>
        /// Non-null only when editing a status; the save, menu and delete handlers branch on this.
        /// </summary>
        private TaskCommentModel mCommentModel;
        private ITaskSchemeModel mModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SelectSchemesFromTaskLayout, TaskModel.Current.TextSchemes);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerView);
            mBtnSave = FindViewById<DefaultButton>(Resource.Id.btnSave);
            mBtnSaveDraft = FindViewById<DefaultButton>(Resource.Id.btnSaveDraft);


            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Layout manager that positions items in a scrollable view
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // Specify the adapter displaying the data
            SectionedAdapter adapter = new SectionedAdapter(this, new List<SectionedAdapter.ISectionedAdapterItem>());
            mRecyclerView.SetAdapter(adapter);

            mBtnSave.Text = GeneralTexts.TextSave;

            mStatusId = Intent.GetIntExtra("statusId", -1);
            var commentId = Intent.GetIntExtra("commentId", -1);

            // Initialize is async void, so OnCreate returns before mModel is set and the first
            // OnResume load is skipped by hasLoaded.
            Initialize(commentId);
            
        }

        private async void Initialize(int commentId)
        {
            // If we are editing a status
            if(mStatusId != -1)
            {
                mCommentModel = new TaskCommentModel();
                // The comment model is initialised before it becomes mModel, and only then is the
                // draft button shown.
                await mCommentModel.Init(mStatusId, commentId);
                mModel = mCommentModel;
                mBtnSaveDraft.Visibility = ViewStates.Visible;
            }
            else
            {
                mModel = TaskModel.Current;
            }

            // Set before loading so this call fills the list even though OnResume's earlier call
            // was skipped.
            hasLoaded = true;
            LoadSchemes();
        }
        
        protected override void OnResume()
        {
            base.OnResume();

            SectionedAdapter adapter = (SectionedAdapter)mRecyclerView.GetAdapter();
            // Handlers are attached here and detached in OnPause, so repeated resume cycles never
            // attach them twice.
            adapter.OnItemClick += Adapter_OnItemClick;

            // Reloads on every resume so answers given in the scheme editor appear on return.
            LoadSchemes();

            mBtnSave.Click += BtnSave_Click;
            mBtnSaveDraft.Click += BtnSaveDraft_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            SectionedAdapter adapter = (SectionedAdapter)mRecyclerView.GetAdapter();
            adapter.OnItemClick -= Adapter_OnItemClick;
            mBtnSave.Click -= BtnSave_Click;
            mBtnSaveDraft.Click -= BtnSaveDraft_Click;
        }

        private void LoadSchemes()
        {
            if(hasLoaded)
            {
                SectionedAdapter adapter = (SectionedAdapter)mRecyclerView.GetAdapter();

                List<SectionedAdapter.ISectionedAdapterItem> source = new List<SectionedAdapter.ISectionedAdapterItem>();

                if (mModel.SchemesForStatus.Count > 0)
                {
                    source.Add(new SectionedAdapter.SectionedAdapterSection() { Title = TaskModel.Current.TextSchemesNotAnswered });

                    // i counts every entry, including those with a null Scheme, so an item's Id is
                    // its index in SchemesForStatus; for [A, null, C] the items get ids 0 and 2.
                    int i = 0;
                    foreach (TaskStatusScheme schemeForStatus in mModel.SchemesForStatus)
                    {
                        if (schemeForStatus.Scheme != null)
                        {
                            // Required schemes are marked with a trailing asterisk.
                            source.Add(new SectionedAdapter.SectionedAdapterItem() { Id = i, Title = schemeForStatus.Scheme.Name + " " + (schemeForStatus.Required ? "*" : "") });
                        }
                        else // No licens for the scheme needed to answer are available
                        {
                            // One alert per scheme with no Scheme object; confirming discards
                            // responses and leaves the screen.
                            ShowAlert(GeneralTexts.TextWarning, GeneralTexts.TextAlertNoSchemesMissingLicense, () => { DeleteAndGoBack(); });
                        }

                        i++;
                    }

                }


                if (mModel.AnsweredSchemesForStatus.Count > 0)
                {
                    source.Add(new SectionedAdapter.SectionedAdapterSection() { Title = TaskModel.Current.TextSchemesAnswered });

                    foreach (TaskStatusScheme answeredScheme in mModel.AnsweredSchemesForStatus)
                    {
                        // Answered items use the negated scheme id and are not clickable; Details
                        // is filled only when AnswerCount exceeds 1, so a count of 3 gives
                        // TextAnsweredTimes formatted with 3 and a count of 1 gives an empty
                        // string.
                        source.Add(new SectionedAdapter.SectionedAdapterItem() { Id = -answeredScheme.Scheme.Id, Title = answeredScheme.Scheme.Name, Details = answeredScheme.AnswerCount > 1 ? string.Format(TaskModel.Current.TextAnsweredTimes, answeredScheme.AnswerCount) : "", Clickable = false });
                    }

                }

                adapter.SetData(source);
                adapter.NotifyDataSetChanged();
            }

        }

        private async void Adapter_OnItemClick(object sender, int e)
        {
            // Only non-negative ids, which are indexes of unanswered schemes, start editing.
            if (e >= 0)
            {
                StartSpinner();
                // Selection, question loading and location setup all finish before the editor
                // opens, with the spinner covering the wait.
                await mModel.SelectSchemeForTask(e);

                // Load questions, answers and location
                await QuestionResponseViewModel.Current.Begin(0);
                await LocationModel.Current.Setup(PlacementMode.Scheme);

                StopSpinner();


                StartNewActivity(typeof(CreateEditSchemeActivity));
            }

        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            if(mCommentModel != null) // If we are editing an old task
            {
                Android.App.AlertDialog dialog;
                var builder = new Android.App.AlertDialog.Builder(this);

                // The save options are listed and SaveOptionClicked maps the tapped index to a
                // SaveMode.
                var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItem1, mCommentModel.SaveOptions);
                builder.SetAdapter(adapter, new EventHandler<Android.Content.DialogClickEventArgs>(async (s, clickE) =>
                 {

                     SaveMode saveMode = mCommentModel.SaveOptionClicked(clickE.Which);
                    
                     if (saveMode == SaveMode.Local)
                     {
                        mCommentModel.SetDocumentation();
                        TaskSaveResult result = await mCommentModel.SaveLocally("", false);
                        
                        switch (result)
                        {
                            // A Scheme result leaves the screen open without setting a result.
                            case TaskSaveResult.Scheme:
                                break;
                            case TaskSaveResult.Error:
                                // An error sets Canceled but keeps the screen open.
                                SetResult(Result.Canceled);
                                break;
                            case TaskSaveResult.Ok:
                                SetResult(Result.Ok);
                                Finish();
                                break;
                        }
                    }
                    else if (saveMode == SaveMode.Server)
                    {

                         StartSpinner();

                         mCommentModel.SetDocumentation();
                         // On success the task list is brought to the front; on failure the result
                         // is Canceled and the screen stays.
                         var a = await mCommentModel.SaveOnline("");

                         if (a)
                         {
                             // Refresh task list 
                             Intent intent = new Intent(this, typeof(ixdaNix.Activities.Tasks.NewTaskListActivity)).SetFlags(ActivityFlags.ClearTop);
                             StartActivity(intent);
                         }
                         else
                         {
                             SetResult(Result.Canceled);
                         }

                         StopSpinner();
                        
                     }
                 })
                );
                dialog = builder.Create();
                dialog.Show();

            }
            else // We have created a new task
            {
                // A new task returns Ok only when every required scheme has been answered.
                if (!TaskModel.Current.AllRequiredSchemesAnswered)
                {
                    ShowAlert(TaskModel.Current.TextNotAllRequiredSchemesAnswered);
                }
                else
                {
                    SetResult(Result.Ok);
                    Finish();
                }
            }
        }

        private async void BtnSaveDraft_Click(object sender, EventArgs e)
        {
            // Passing true saves a draft; the button is only visible in editing mode, where
            // mCommentModel is set.
            TaskSaveResult result = await mCommentModel.SaveLocally("", true);
            if (result == TaskSaveResult.Error)
            {
                SetResult(Result.Canceled);
                return;
            }
            SetResult(Result.Ok);
            Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The info menu appears only when editing an existing status.
            if(mCommentModel != null)
                MenuInflater.Inflate(Resource.Menu.task_toolbar_menu, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home behaves like back, so it goes through the same confirm-and-discard path.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.action_tasktoolbar_info:
                    StartNewActivity(typeof(TaskInfoActivity), null, false, false);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // This checks the model being edited, falling back to TaskModel.Current until it is
            // loaded, so the confirm prompt depends on that model's answers.
            if ((mModel ?? TaskModel.Current).AnsweredSchemesForStatus.Count > 0)
            {
                // Asks before discarding, because answered schemes would be lost.
                ShowConfirm(GeneralTexts.TextInfo, TaskModel.Current.TextAlertDeleteSchemeResponses, GeneralTexts.TextDelete, GeneralTexts.TextCancel, (a, b) => { DeleteAndGoBack(); });
            }
            else
            {
                DeleteAndGoBack();
            }

        }

        /// <summary>
        /// In editing mode the comment model's Delete is awaited; otherwise TaskModel.Current's
        /// scheme responses are cleared. Both paths then finish with Canceled.
        /// </summary>
        public async void DeleteAndGoBack()
        {
            if (mCommentModel != null) // If we are editing an old task
            {
               await mCommentModel.Delete();
            }
            else
            {
                TaskModel.Current.DeleteSchemeResponses();
            }
            SetResult(Result.Canceled);
            Finish();
        }

    }
}
