/*
 * Shows a list of tasks whose ids arrive in the launching intent, each coloured by its status, and
 * routes a tapped task to the next screen. OnCreate reads the intent extras and calls SetupData,
 * which fetches every task and fills the adapter. The click handler is hooked only while the
 * activity is resumed. For inspection-module tasks, an unfinished inspection fills shared
 * singletons (InspectionViewModel, ProjectModel, MenuItemModel) before opening the equipment list,
 * while a completed one downloads its PDF report. Other tasks go through TaskViewModel.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service.NewDesign;
using AppLibrary.ViewModels.NewDesign;

namespace ixdaNix.Activities
{
	using Android.Content;
    using ixdaNix.Activities.Tasks;
    using Android.Support.V4.Content;
	using Android.Support.V7.Widget;
	using Android.Views;
	using AppLibrary.Database;
	using AppLibrary.NewDesign;
	using branoVik;
	using System;
	using System.Collections.Generic;
	using System.Linq;

    /// <summary>
    /// NoHistory keeps this activity out of the back stack, so leaving it for the next screen
    /// finishes it.
    /// </summary>
    [Activity(Label = "TaskFromMarkingListActivity", NoHistory = true)]
    public class TaskFromMarkingListActivity : BaseActivity
    {
        private RecyclerView mRecyclerView;
        private SelectableAdapter mAdapter;
        private ProgressBar mTopLoader, mLoader;
        private ModuleTypeEnum _selectedModuleType;
        /// <summary>
        /// OpenPdf creates this intent and DownloadComplete later fills in its data, so OpenPdf
        /// must run before the download callback fires.
        /// </summary>
        private Intent mPdfIntent;
        /// <summary>
        /// Task ids from the "ids" extra. SetupData iterates them, so the launching intent has to
        /// supply this array.
        /// </summary>
        private int[] mIds;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_selectable, GeneralTexts.TextChooseAction);

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerView);
            mTopLoader = FindViewById<ProgressBar>(Resource.Id.topSpinner);
            mLoader = FindViewById<ProgressBar>(Resource.Id.spinner);

            mRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // The adapter starts empty and is filled later by SetupData through SetData.
            mAdapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            mRecyclerView.SetAdapter(mAdapter);

            mIds = Intent.GetIntArrayExtra("ids");
            _selectedModuleType = (ModuleTypeEnum)Intent.GetIntExtra("selectedModuleType", 0);

            SetupData();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The handler is attached on resume and detached on pause. Clicks are handled only
            // while the list is visible, and the handler is never added twice across resume
            // cycles.
            mAdapter.OnItemClick += Adapter_OnItemClick;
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
                // The Up button finishes the activity, and the call still falls through to the
                // base handler.
                case global::Android.Resource.Id.Home:
                    Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The id is the item Id that SetupData set from the task id. The task's MenuItemId is
        /// looked up in the project menu, and the module type of that menu item picks the branch.
        /// </summary>
        private async void Adapter_OnItemClick(object sender, int id)
        {
            var taskResult = await TaskService.Current.GetTask(id);
            var task = taskResult.Data as Task;
            var projectMenu = ProjectMenuManager.ProjectMenuGet().Data as List<MenuItem>;
            if (projectMenu.FirstOrDefault(x => x.Id == task.MenuItemId).ModuleType == ModuleTypeEnum.Inspection)
            {
                // The inspection branch runs its lookups and view-model setup on a background
                // thread.
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    var status = TaskManager.Current.TaskStatusGetById(task.StatusId);
                    // Any status other than Completed opens the editable equipment inspection
                    // flow. A completed inspection only shows its report.
                    if (status.StatusCode != (long)StatusEnum.Completed)
                    {
                        InspectionViewModel.Current.CurrentTask = task;
                        QuestionResponseViewModel.Current.InInspectionMode = true;
                        InspectionViewModel.Current.IsGlobal =
                            MenuItemModel.Current.Mode == MenuItemModelMode.Global;
                        await MenuItemModel.Current.SelectById(InspectionViewModel.Current.CurrentTask
                            .MenuItemId);
                        // The project is reloaded only when none is selected or it belongs to
                        // another project. The master project is fetched only when that load
                        // returned a project.
                        if (ProjectModel.Current.SelectedProject == null ||
                            ProjectModel.Current.SelectedProject.Id !=
                            InspectionViewModel.Current.CurrentTask.ProjectId)
                        {
                            ProjectModel.Current.SelectedProject =
                                await ProjectHelper.ProjectGet(InspectionViewModel.Current.CurrentTask.ProjectId);
                            if (ProjectModel.Current.SelectedProject != null)
                            {
                                ProjectModel.Current.SelectedMasterProject =
                                    await ProjectHelper.ProjectGet(ProjectModel.Current.SelectedProject
                                        .MasterProjectId);
                            }
                        }
                        
                        
                        var equipmentAndInspections = new EquipmentAndInspections();
                        equipmentAndInspections = await InspectionViewModel.Current.GetEquipmentAndInspections(task.Id);
                        // An empty or null result clears EquipmentLists, so the next screen shows
                        // no equipment.
                        if (equipmentAndInspections != null && equipmentAndInspections.Equipment.Count > 0)
                        {
                            var equipmentList = new EquipmentList { Equipment = new List<Equipment>() };
                            // Each equipment gets a one-element inspection list holding the first
                            // inspection whose EquipmentId matches its Id.
                            foreach (var eq in equipmentAndInspections.Equipment)
                            {
                                var equipment = eq;
                                var equipmentInspectionList = new List<EquipmentInspection>();
                                equipmentInspectionList.Add(equipmentAndInspections.EquipmentInspections.FirstOrDefault(x => x.EquipmentId == equipment.Id));
                                equipment.EquipmentInspections = equipmentInspectionList;
			    
                                equipmentList.Equipment.Add(equipment);
                            }
			    
                            InspectionViewModel.Current.EquipmentLists =
                                new List<EquipmentList> { new EquipmentList { Id = InspectionViewModel.Current.CurrentTask.EquipmentListId, Equipment = equipmentAndInspections.Equipment } };
                        }
                        else
                        {
                            InspectionViewModel.Current.EquipmentLists = new List<EquipmentList>();
                        }
			    
                        var storage = ProductManager.Current.GetStorageEqTaskEvent(task.Id);
			    
                        StopSpinner();
                        var extras = new Bundle();
                        // When no storage event exists for the task, 0 is passed as the storage
                        // id.
                        extras.PutInt("currentStorageId", storage?.StorageId ?? 0);
                        extras.PutInt("currentTaskId", task.Id);
                        StartNewActivity(typeof(EquipmentInspectionListActivity), extras);
			    
                    }
                    else
                    {
                        // The report is downloaded from the server, so a completed inspection
                        // needs a connection. Offline, only a warning is shown.
                        if (NetworkManager.IsConnected)
                        {
                            StopSpinner();
                            OpenPdf(task.Id);
                        }
                        else
                        {
                            StopSpinner();
                            ShowAlert(TextManager.Current.Get("App.General", "Warning"),
                                TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
                        }
                    }
                });
            }
            else
            {
                // Init loads the task by id, and its ForInspection flag decides between the plain
                // task view and the inspection list.
                await TaskViewModel.Current.Init(id);
                if (!TaskViewModel.Current.ForInspection)
                {
                    StartNewActivity(typeof(TaskViewActivity));
                }
                else
                {
                    StartSpinner();
                    // SelectTaskForInspection runs off the UI thread while the spinner shows. The
                    // inspection list opens only after it completes.
                    await System.Threading.Tasks.Task.Run(async () =>
                    {
                        await TaskListHelper.SelectTaskForInspection(id);
                    });
                    StopSpinner();
                    StartNewActivity(typeof(InspectionListActivity));
                }
            }
        }
        
        /// <summary>
        /// Tasks are fetched one by one in mIds order. A failed fetch is skipped without notice, so
        /// ids [5, 7] where 7 fails give a one-item list. Each item's title is Text1 and its colour
        /// comes from the status Color string parsed by Color.ParseColor, for example "#FF0000".
        /// </summary>
        private async void SetupData()
        {
            StartSpinner();
            var data = new List<SelectableAdapter.ISectionedAdapterItem>();
            foreach (var taskId in mIds)
            {
                var result = await TaskService.Current.GetTask(taskId);
                if (result.Success)
                {
                    var task = result.GetData<Task>();
                    var taskStatus = Helper.Current.TaskStatusGetById(task.StatusId);
                    data.Add(new SelectableAdapter.SelectableSectionedAdapterItem
                    {
                        Id = task.Id,
                        Title = task.Text1,
                        Details = "",
                        TextColor = new Color(Color.ParseColor(taskStatus.Color))
                    });
                }
            }

            ((SelectableAdapter)mRecyclerView.GetAdapter()).SetData(data);
            // Both progress bars are hidden and the list is shown only after every fetch has
            // finished.
            mLoader.Visibility = ViewStates.Gone;
            mTopLoader.Visibility = ViewStates.Gone;
            mRecyclerView.Visibility = ViewStates.Visible;
            StopSpinner();
        }
        
        
        /// <summary>
        /// The base URI is formatted with the API key and then the report path and task id are
        /// appended. Task 42 ends in "Equipment/GetInspectionPdf?taskId=42". The file is saved
        /// under a new GUID name with a pdf extension, and DownloadComplete is the callback.
        /// </summary>
        private void OpenPdf(int taskId)
		{
			var url = string.Format(string.Format(Constants.BaseUri, LoginHelper.Current.ApiKey) + "Equipment/GetInspectionPdf?taskId=" + taskId);
			mPdfIntent = new Intent(Intent.ActionView);
			mPdfIntent.SetType("application/pdf");

			StartSpinner(TextManager.Current.Get("App.ChooseContact", "ProgressGenerateReport"));
			ixdaNix.Utils.DocumentDownloader.GetDownloadFile(url, System.Guid.NewGuid().ToString(), DownloadComplete, "pdf");
		}

		public void DownloadComplete(string path)
		{
			// An empty path means the download failed; the spinner is then stopped and nothing
			// opens.
			if (!string.IsNullOrWhiteSpace(path))
			{
				// The downloaded file is marked readable and exposed through a FileProvider
				// content URI, so an external PDF viewer can open it.
				var file = new Java.IO.File(path);
				file.SetReadable(true);
				var pdfPath = FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file);
				mPdfIntent.SetDataAndType(pdfPath, "application/pdf");
				// GrantReadUriPermission gives the receiving viewer temporary read access to that
				// content URI.
				mPdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
				// NoHistory keeps the viewer out of the back stack once the user leaves it.
				mPdfIntent.AddFlags(ActivityFlags.NoHistory);

				StopSpinner();
				StartActivity(mPdfIntent);
			}
			else
			{
				StopSpinner();
			}
		}
    }
}
