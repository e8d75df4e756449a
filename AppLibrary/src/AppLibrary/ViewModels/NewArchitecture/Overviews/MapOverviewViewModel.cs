/*
 * Loads the task list that backs a map overview and pairs each task with a map point. Initialize
 * reads saved list settings, fetches minimal tasks for the current scope, and drops tasks whose
 * status is outside the task list's selected filters. It then looks up the locations of the tasks'
 * projects in one call and geocodes each project address into an AnnotationTask. Afterwards it
 * keeps only tasks with usable GPS values and loads task statuses and menu items. Loaded becomes
 * true only when both the tasks and the menu items arrived.
 */
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Util;
using AppLibrary.ViewModels.NewArchitecture.Task;
using GoogleMaps.LocationServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppLibrary.ViewModels.NewArchitecture.Overviews
{
    public class MapOverviewViewModel : ViewModel
    {
        public ModuleTypeEnum SelectedModuleType;

        /// <summary>
        /// A fresh empty dictionary is returned on each read, so this view model declares no
        /// expected incoming data.
        /// </summary>
        protected override Dictionary<string, Type> ExpectedData 
        {
            get { return new Dictionary<string, Type>(); }
        }

        public TaskStatus[] TaskStatuses { get; private set; }
        public MenuItem[] MenuItems { get; private set; }
        public List<MinimalTaskData> MinimalTasks { get; private set; }
        public List<AnnotationTask> AnnotationTasks { get; set; }

        public override async System.Threading.Tasks.Task<bool> Initialize()
        {
            var settings = PrefUtil.Get<TaskListSettings>("task_list_settings") ?? new TaskListSettings();
            // Scope is chosen in this order: global mode passes 0, otherwise the long-pressed
            // project's Id if one is set, otherwise the selected project id. Missing saved
            // settings fall back to defaults.
            var result = await TaskListHelper.GetMinimalTasks(MenuItemModel.Current.Mode == MenuItemModelMode.Global ? 0 : ProjectModel.Current.LongPressProject != null ? ProjectModel.Current.LongPressProject.Id : ProjectModel.Current.SelectedProjectId, settings.EntrepriseIds, settings.PriorityIds, settings.StatusIds, settings.ScheduledTypes, settings.TaskListId, settings.ShowAll);
            if (result.Success)
            {
                MinimalTasks = result.GetData<List<MinimalTaskData>>();
                AnnotationTasks = new List<AnnotationTask>();
                var tasksToRemove = new List<int>();
                var projectIds = new List<int>();
                foreach (var task in MinimalTasks)
                {
                    // Status filtering only applies when the shared filter set is non-empty. A
                    // task is marked for removal when its status is not in that set.
                    if (TaskListViewModel.SelectedFilters != null &&
                        TaskListViewModel.SelectedFilters.Any())
                    {
                        var status = TaskManager.Current.GetStatusByIdAsync(task.StatusId).Result;

                        if (!TaskListViewModel.SelectedFilters.Contains(status.Status))
                            tasksToRemove.Add(task.Id);
                    }
                    // Distinct project ids are gathered so all project locations can be fetched in
                    // a single request.
                    if (!projectIds.Contains(task.ProjectId))
                        projectIds.Add(task.ProjectId);
                }
                // Removal happens after the loop because the list cannot change while it is being
                // enumerated. RemoveAll drops every entry with that Id.
                foreach (int task in tasksToRemove)
                {
                    MinimalTasks.RemoveAll(x => x.Id == task);
                }

                var projectData = await ProjectHelper.GetProjectLocation(projectIds);
                var projects = projectData;

                var service = new GoogleLocationService("YOUR_GOOGLE_MAPS_API_KEY");
                foreach (var task in MinimalTasks)
                {
                    // A task whose project has no location record gets no annotation.
                    var project = projects.FirstOrDefault(x => x.Id == task.ProjectId);
                    if (project != null)
                    {
                        try
                        {
                            var addressData = new AddressData()
                            {
                                Address = project.Address,
                                City = project.City,
                                Zip = project.Zip
                            };
                            // If geocoding throws, the empty catch skips only this task and the
                            // loop continues.
                            var mapPoint = service.GetLatLongFromAddress(addressData);
                            var annotationTask = new AnnotationTask()
                            {
                                MapPoint = mapPoint,
                                MinimalTaskData = task
                            };
                            AnnotationTasks.Add(annotationTask);
                        }
                        catch
                        {
                        }
                    }
                }

                // Annotations were already built, so this filter narrows MinimalTasks but not
                // AnnotationTasks. For example, a task with GpsX 0 or GpsY -1 is dropped.
                MinimalTasks = MinimalTasks.Where(x => x.GpsX != 0 && x.GpsY != 0
                && x.GpsX != -1 && x.GpsY != -1).ToList();

                result = await System.Threading.Tasks.Task.Run(() => TaskManager.Current.TaskStatusGetAll());
                if (result.Success)
                    TaskStatuses = result.GetData<List<TaskStatus>>().ToArray();
                result = await System.Threading.Tasks.Task.Run(() => ProjectMenuManager.ProjectMenuGet());
                if (result.Success)
                    MenuItems = result.GetData<List<MenuItem>>().ToArray();
                // TaskStatuses is not checked here, so it can stay null while Loaded is true.
                Loaded = MinimalTasks != null && MenuItems != null;
            }
            return Loaded;
        }
        public async System.Threading.Tasks.Task<bool> SelectTaskForInspection(int taskId)
        {
            return await TaskListHelper.SelectTaskForInspection(taskId);
        }
    }
}
