/*
 * Manages task-list filters and task fetching. InitFilters builds a default filter set from the
 * available entreprises, priorities, task-list menu items and their statuses, and saves it under
 * TASK_LIST_SETTINGS_KEY, where callers such as ShowOnDrawingModel.Load read it back. GetTasks,
 * GetMinimalTasks and TaskCountGet each collect the ids of tasks with hidden comments and pass
 * them to the task service as exclusions; GetTasks and TaskCountGet answer from the local store in
 * offline mode. ReadoutTasks copies tasks, comments, documentation and drawing markings from the
 * server into local storage. SelectTaskForInspection loads one task and its equipment into the
 * inspection view model.
 */
using AppLibrary.Database;
using AppLibrary.Helpers;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using AppLibrary.Service.NewDesign;
using AppLibrary.Util;
using SharedModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary
{
    public class TaskListHelper
    {
        /// <summary>
        /// Preference key shared by InitFilters, which writes the settings, and the code that reads
        /// the task-list filters back.
        /// </summary>
        public const string TASK_LIST_SETTINGS_KEY = "task_list_settings";

        /// <summary>
        /// The whole build runs on a background task, and the settings saved at the end replace any
        /// earlier ones, so callers must await this before reading them.
        /// </summary>
        public static async Task InitFilters(int appFunctionId, bool showAll)
        {
            await Task.Run(async () =>
           {
               List<int> entrepriseIds = new List<int>();
               List<int> priorityIds = new List<int>();
               List<int> appFunctionIds = new List<int>();
               List<int> statusIds = new List<int>();

               //giving a project might have weird circumstances where a project is selected for either mode...
               //reset it to null if we're global, so we don't always show tasks for a project!
               if (MenuItemModel.Current.Mode == MenuItemModelMode.Global)
               {
                   ProjectModel.Current.SelectedProject = null;
                   MenuItemModel.Current.SelectedMenuItem = null;
               }

               // In Global mode no project is used, so entreprises are read for master project 0
               // and the saved ProjectId is 0.
               var currentProject = MenuItemModel.Current.Mode == MenuItemModelMode.Global ? null : ProjectModel.Current.SelectedProject;

               Result result = null;

               result = await Task.Run(() =>
               {
                   return Helper.Current.EntrepriseGetAll(currentProject != null ? currentProject.MasterProjectId : 0);
               });

               if (result.Success)
               {
                   List<Entreprise> entreprises = (List<Entreprise>)result.Data;

                   foreach (Entreprise e in entreprises)
                   {
                       entrepriseIds.Add(e.Id);
                   }
               }

               // Priority id 0 is always in the list, so tasks without a priority still pass the
               // filter.
               priorityIds.Add(0);

               List<ServicePriorityColor> priorities = TaskManager.Current.GetPriorityColors();

               foreach (ServicePriorityColor p in priorities)
               {
                   priorityIds.Add(p.Id);
               }

               List<MenuItem> models = (List<MenuItem>)ProjectMenuManager.ProjectMenuGet().Data;

               if (models.Count > 0)
               {
                   // Only task-list menu items are considered. When appFunctionId is above 0,
                   // every other item is skipped.
                   foreach (MenuItem m in models.Where(x => x.MasterTypeId == (int)MenuItemType.TaskList))
                   {
                       FilterItem item = new FilterItem() { Id = m.Id, Title = m.Name, Selected = false };

                       if (appFunctionId > 0 && m.Id != appFunctionId)
                       {
                           continue;
                       }

                       // An item is kept if it allows seeing all tasks when showAll is set, or own
                       // tasks when it is not. For example, AllowSeeOwn true with AllowSeeAll
                       // false includes it only when showAll is false.
                       if ((!showAll && m.AllowSeeOwn) || (showAll && m.AllowSeeAll))
                       {
                           appFunctionIds.Add(m.Id);
                       }
                   }
               }

               // Status ids of every kept menu item are appended in order with no de-duplication,
               // so a status shared by two items appears twice.
               for (int i = 0; i < appFunctionIds.Count; i++)
               {
                   List<AppLibrary.Model.TaskStatus> statuses = TaskManager.Current.TaskStatusGet(appFunctionIds[i]);
                   statusIds.AddRange(statuses.Select(x => x.StatusId));
               }

               // Both flags are set, so neither scheduled nor unscheduled tasks are filtered out.
               ScheduledTypes types = ScheduledTypes.Scheduled | ScheduledTypes.NotScheduled;

               TaskListSettings settings = new TaskListSettings() { AppFunctionIds = appFunctionIds.ToArray(), StatusIds = statusIds.ToArray(), TaskListId = 0, ProjectId = currentProject?.Id ?? 0, ScheduledTypes = types, PriorityIds = priorityIds.ToArray(), EntrepriseIds = entrepriseIds.ToArray(), ShowAll = showAll };
               PrefUtil.Save(TASK_LIST_SETTINGS_KEY, settings);
           });
        }
        /// <summary>
        /// Returns the first date that has a value, checking start, then deadline, then real
        /// deadline, as a short date in the current culture. For example, no start with a deadline
        /// gives the deadline's date; all three null give the empty string.
        /// </summary>
        public static string GetDateStringFromTask(DateTime? startDatetime, DateTime? deadline, DateTime? realDeadline)
        {
            if(!startDatetime.HasValue)
            {
                if(!deadline.HasValue)
                {
                    if(!realDeadline.HasValue)
                    {
                        return "";
                    }
                    return realDeadline.Value.ToString("d");
                }
                return deadline.Value.ToString("d");
            }
            return startDatetime.Value.ToString("d");
        }
        public static void SaveTasks(List<Model.Task> tasks)
        {
            TaskManager.Current.TaskStoredSave(tasks);
        }

        public static void SaveTaskComments(List<TaskComment> comments)
        {
            TaskManager.Current.SaveTaskComments(comments);
        }

        public static async Task<Result> TakeTask(int id, DateTime? start, DateTime? end)
        {
            return await AppLibrary.Service.NewDesign.TaskService.Current.TakeTask(id, start, end);

        }
        public static async Task<Result> PlanTask(int id, DateTime? start, DateTime? end)
        {
            return await AppLibrary.Service.NewDesign.TaskService.Current.TaskPlan(id, start, end);
        }

        public static async Task<(int Status, AppLibrary.Model.Task[] Tasks, int Total)[]> GetInitialTasks(int pageSize, int projectId, int[] statusIds, int taskListId, bool all, ScheduledTypes scheduled, IEnumerable<int> priorityIds = null, IEnumerable<int> entrepriseIds = null, int[] excludeTaskIds = null)
        {
            return await AppLibrary.Service.NewDesign.TaskService.Current.GetInitialTasks(pageSize, projectId, statusIds, taskListId, all, scheduled, priorityIds, entrepriseIds, excludeTaskIds);
        }

        /// <summary>
        /// The local clean-up runs before the readout request. The method returns only whether the
        /// server readout succeeded, whatever happens in the local writes after it.
        /// </summary>
        public static bool ReadoutTasks(List<int> taskStatusIds, int projectId, bool withImages)
        {
            //first: clean up all tasks that may have been deleted at the server ...
            var sqlStatuses = "WHERE ServerId != 0 AND Status=5";
            TaskManager.Current.TaskClean(sqlStatuses);

            Result result = AppLibrary.Service.TaskService.Current.ReadoutTasks(taskStatusIds, projectId, withImages);

            if (result.Success)
            {
                TaskReadout data = (TaskReadout)result.Data;

                // The server Id is copied into ServerId first, because the lookup below finds
                // stored tasks by ServerId.
                foreach(var t in data.Tasks)
                {
                    t.ServerId = t.Id;    
                }
 
                var tasks = new List<Model.Task>();

                foreach (var t in data.Tasks)
                {
                    // For tasks already stored, the local StatusId and Status overwrite the
                    // server's, so a status changed on the device survives the readout.
                    var storedResult = TaskManager.Current.GetTaskFromId(t.ServerId, true);
                    if (storedResult.Success && storedResult.Data != null)
                    {
                        var storedTask = (AppLibrary.Model.Task)storedResult.Data;
                        t.StatusId = storedTask.StatusId;
                        t.Status = storedTask.Status;
                    }
                }


                SaveTasks(data.Tasks);

                SaveTaskComments(data.TaskComments);

                foreach (TaskComment c in data.TaskComments)
                {
                    // Each comment's documentation is fetched by blocking on the async call, one
                    // comment at a time.
                    Result headerResult = DocumentationHelper.Current.DocumentationGetFromServer(c.DocumentationHeaderId).Result;

                    if (headerResult.Success)
                    {
                        // Items are keyed by their uid and description pair, with the item type as
                        // the value.
                        var urls = ((List<DocumentationItem>)headerResult.Data).ToDictionary(d => (url: d.uid, description: d.description), d => d.type);

                        // A local documentation header reusing the server id is created only when
                        // the comment has at least one item.
                        if(urls.Count > 0)
                        {
                            Result headerDbResult = DocumentationHelper.Current.DocumentationCreate(new Documentation() { DocumentationName = "", Id = c.DocumentationHeaderId, ServerId = c.DocumentationHeaderId, TaskCommentId = c.Id, TaskId= c.TaskId, StatusId=1 });
                        }

                        foreach(var kvp in urls)
                        {
                            // Type 0 items are downloaded from their uid and stored as a jpg image
                            // under the comment's header, followed by a text entry holding the
                            // description. Other types get an empty text entry.
                            if(kvp.Value == 0)
                            {
                                // ok, this is an item we'd have to download:
                                // 1) the documentation url
                                // 2) the description from db... keep in mind: this is now YET to be uploaded to the db! so will MEAN BLANK!

                                // but as there is no method to check if a certain documentation will be provided from db BEFORE we download it (eg getting the files name and extension) we'll have
                                // to use a dummy extension.

                                WebClient wc = new WebClient();
                                byte[] image = wc.DownloadData(kvp.Key.url);
                                Helper.Current.DocumentationMediaCreate(new DocumentationImage() { Content = image, Extension = "jpg", DocumentationHeaderId = c.DocumentationHeaderId, Type = "image", Status = 0 });
                                Helper.Current.DocumentationMediaCreate(new DocumentationText() { Content = kvp.Key.description });
                            }
                            else
                            {
                                // always save this as text! (simply to allow savety while easy to recognize where to insert the new text images...)
                                Helper.Current.DocumentationMediaCreate(new DocumentationText() { });
                            }
                        }
                    }
                }

                foreach(var d in data.DrawingMarkings)
                {
                    // Every drawing marking from the readout is saved with a second argument of 0.
                    Helper.Current.SaveMarkedDrawing(d,0);
                }

            }


            return result.Success;
        }

        /// <summary>
        /// Inspection mode is switched on before the fetch and stays on even when the method
        /// returns false.
        /// </summary>
        public static async Task<bool> SelectTaskForInspection(int taskId)
        {
            //new design: mark inspection mode!
            QuestionResponseViewModel.Current.InInspectionMode = true;

            Model.Task task = null;

            Result result = await AppLibrary.Service.NewDesign.TaskService.Current.GetTask(taskId);

            if (result.Success)
            {
                task = result.GetData<Model.Task>();

                InspectionViewModel.Current.CurrentTask = task;
                InspectionViewModel.Current.IsGlobal = MenuItemModel.Current.Mode == MenuItemModelMode.Global;

                // The task's menu item is selected before the null check and project switch that
                // follow.
                await MenuItemModel.Current.SelectById(InspectionViewModel.Current.CurrentTask.MenuItemId);

                if (InspectionViewModel.Current.CurrentTask == null)
                {
                    return false;
                }

                // The selected project is replaced only when none is selected or its Id differs
                // from the task's ProjectId.
                if (ProjectModel.Current.SelectedProject == null || ProjectModel.Current.SelectedProject.Id != InspectionViewModel.Current.CurrentTask.ProjectId)
                {
                    var p = await ProjectHelper.ProjectGet(InspectionViewModel.Current.CurrentTask.ProjectId);

                    ProjectModel.Current.SelectedProject = p;
                }

                // Equipment lists are reset and then hold at most one list, built from the task's
                // EquipmentListId. The return value is that fetch's success.
                InspectionViewModel.Current.EquipmentLists = new List<EquipmentList>();
                Result<List<Equipment>> _result = await InspectionViewModel.Current.GetEquipmentListFromId(InspectionViewModel.Current.CurrentTask.EquipmentListId);

                if (_result.Success)
                {
                    InspectionViewModel.Current.EquipmentLists.Add(new EquipmentList()
                    {
                        Equipment = _result.Data,
                        Id = InspectionViewModel.Current.CurrentTask.EquipmentListId
                    });
                }

                return _result.Success;
            }

            return false;
        }

        public static Result GetTaskReadoutMetadata(List<int> taskStatusIds, int projectId, bool withImages)
        {
          return  AppLibrary.Service.TaskService.Current.GetTasksReadoutMetadata(taskStatusIds, projectId, withImages);
        }

        /// <summary>
        /// In offline mode the local store answers, and from, to and the hidden-comment exclusion
        /// are not applied. Online, the hidden lookup runs on a background thread and its task ids
        /// go to the service as exclusions.
        /// </summary>
        public static async Task<Result> GetTasks(int projectId, IEnumerable<int> entrepriseIds, IEnumerable<int> priorityIds, int[] statusIds, int taskListId, ScheduledTypes scheduled, bool showAll, int from = 0, int to = int.MaxValue)
        {
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                List<Model.Task> data = await TaskManager.Current.GetTasksForList(projectId, entrepriseIds, priorityIds, statusIds, taskListId, scheduled, showAll);
                return new Result() { Success = true, Data = data };
            }

            var excludeTaskIds = new List<int>();

            Result hideResult = await Task.Run(() =>
            {
                return AppLibrary.Database.TaskManager.Current.TaskCommentsGetHidden();
            });
            // need to check if we have hidden the tasks!
            if (hideResult.Success)
            {
                List<TaskComment> commentData = (List<TaskComment>)hideResult.Data;
                // Distinct lists each task id once even when a task has several hidden comments. A
                // failed lookup means nothing is excluded.
                excludeTaskIds.AddRange(commentData.Select(x => x.TaskId).Distinct());
            }

            Result result = await AppLibrary.Service.NewDesign.TaskService.Current.GetTasksNewDesign(projectId, statusIds, taskListId, showAll, scheduled, priorityIds, entrepriseIds, excludeTaskIds, from, to);


            return result;
        }

        /// <summary>
        /// Excludes tasks with hidden comments as GetTasks does, but has no offline branch and runs
        /// the lookup synchronously. guid is passed through, which ShowOnDrawingModel uses to limit
        /// tasks to one drawing.
        /// </summary>
        public static async Task<Result> GetMinimalTasks(int projectId, IEnumerable<int> entrepriseIds, IEnumerable<int> priorityIds, IEnumerable<int> statusIds, ScheduledTypes scheduled, int taskListId, bool showAll, int from = 0, int to = int.MaxValue, Guid? guid = null)
        {

            var excludeTaskIds = new List<int>();

            Result hideResult = AppLibrary.Database.TaskManager.Current.TaskCommentsGetHidden();
            // need to check if we have hidden the tasks!
            if (hideResult.Success)
            {
                List<TaskComment> commentData = (List<TaskComment>)hideResult.Data;
                excludeTaskIds.AddRange(commentData.Select(x => x.TaskId).Distinct());
            }

            Result result = await AppLibrary.Service.NewDesign.TaskService.Current.GetMinimalTasks(projectId, statusIds, showAll, scheduled, taskListId, priorityIds, entrepriseIds, excludeTaskIds, from, to, guid);


            return result;
        }

        public static async Task<Result> TaskCountGet(int menuItemId, int projectId, IEnumerable<int> entrepriseIds, IEnumerable<int> priorityIds, List<int> statusIds, ScheduledTypes scheduled, bool showAll, bool getLocal = false)
        {
            if (SettingsHelper.Current.OfflineModeEnabled | getLocal)
            {
                Dictionary<int, int> _result = new Dictionary<int, int>();
                // Either flag selects local counts, built for status keys 1, 4 and 2 from
                // projectId and menuItemId only, ignoring the other filters. The online call
                // ignores menuItemId instead.
                _result.Add(1, TaskManager.Current.GetTaskCount(projectId, 1, menuItemId));
                _result.Add(4, TaskManager.Current.GetTaskCount(projectId, 4, menuItemId));
                _result.Add(2, TaskManager.Current.GetTaskCount(projectId, 2, menuItemId));

                return new Result() { Success = true, Data = _result };
            }

            var excludeTaskIds = new List<int>();

            Result hideResult = AppLibrary.Database.TaskManager.Current.TaskCommentsGetHidden();
            // need to check if we have hidden the tasks!
            if (hideResult.Success)
            {
                List<TaskComment> commentData = (List<TaskComment>)hideResult.Data;
                excludeTaskIds.AddRange(commentData.Select(x => x.TaskId).Distinct());
            }

            return await AppLibrary.Service.NewDesign.TaskService.Current.GetTaskCount(projectId, statusIds, showAll, scheduled, priorityIds, entrepriseIds, excludeTaskIds);
        }

        public struct FilterItem
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public bool Selected { get; set; }
        }
    }
}
