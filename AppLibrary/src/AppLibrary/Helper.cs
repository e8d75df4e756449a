/*
 * Acts as a single shared entry point over the local database managers and the web services for
 * offline sync, tasks, schemes, documentation, drawings and equipment. GetOfflineContent asks
 * OfflineService for a package. The downloaded data then arrives in OnOfflineContentProgress,
 * which hands it to StoreOfflineData to rewrite the local store and reports each phase through the
 * stored DownloadStatusCallback. UploadAll walks every kind of locally pending record in a fixed
 * order and sends each one through an upload method such as SchemeHeaderUploadNew, TaskUpload or
 * UploadMarkedDrawing; these call one another for nested responses, documentation, markings and
 * map drawings. Upload progress is raised per item through the OnChunk event as an UploadState.
 * Many read methods choose between local managers and online services by
 * SettingsHelper.Current.OfflineModeEnabled, store online results locally, and fall back to the
 * local copy when the online call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using AppLibrary.Util;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace AppLibrary
{
    /// <summary>
    /// Shared instance reached through Current; the private constructor means other code cannot
    /// create its own Helper, so the callback, the drawing flag and the OnChunk subscribers live in
    /// that one object.
    /// </summary>
    public class Helper
    {
        private const int UPLOAD_CHUNK_SIZE = 65536;
        /// <summary>
        /// Backing field for Current; it stays null until the first read of Current and then holds
        /// that instance for the rest of the process.
        /// </summary>
        private static Helper _currentInstance;

        public bool IsForScheme { get; set; } = false;

        /// <summary>
        /// Creates the Helper lazily on the first read and returns the stored instance on every
        /// later read, so state kept in fields such as _callBack survives between calls from
        /// different screens.
        /// </summary>
        public static Helper Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new Helper();
                }
                return _currentInstance;
            }
        }

        private Helper()
        {
        }

        /// <summary>
        /// Raised with an UploadState before and after each uploaded item, usually with Procent 0
        /// and then 100, together with the item's position (CurrentTypeNumber) and the total
        /// (NumberOfTypes), so a listener can show progress. Handlers run synchronously on whatever
        /// thread the upload method is on when it raises the event.
        /// </summary>
        public event Action<UploadState> OnChunk;

        /// <summary>
        /// Lets other classes raise OnChunk, since C# only allows an event to be invoked from
        /// inside its declaring class; when no handler is attached the call does nothing.
        /// </summary>
        public void SendOnChunk(UploadState us)
        {
            if (OnChunk != null)
            {
                OnChunk(us);
            }
        }

        /// <summary>
        /// Phases passed to the DownloadStatusCallback during an offline download, in the order
        /// they are reported: Prepare, Downloading (repeated with progress), Storing,
        /// DownloadingDrawings when all drawings were requested, then Success or Failed.
        /// </summary>
        public enum DownloadState
        {
            Prepare = 0,
            Downloading = 1,
            Storing = 2,
            DownloadingDrawings = 3,
            Success = 4,
            Failed = 5
        }

        /// <summary>
        /// Receives the phase and a progress number; during DownloadingDrawings the number is the
        /// percentage of drawings already fetched, for example 3 of 12 done gives 25.
        /// </summary>
        public delegate void DownloadStatusCallback(DownloadState state, double progress);
        /// <summary>
        /// Shared by GetOfflineContent, OnOfflineContentProgress and StoreOfflineData. It is
        /// replaced on each new download and set to null after a successful store, so any later
        /// progress calls from the service are dropped without a report.
        /// </summary>
        private DownloadStatusCallback _callBack;
        /// <summary>
        /// Copied from the allDrawings argument because StoreOfflineData runs later, from the
        /// progress handler, and needs to know whether to fetch every drawing image that has no
        /// file yet.
        /// </summary>
        private bool mDownloadAllDrawings = false;

        /// <summary>
        /// Gets data updated for offline mode
        /// </summary>
        /// <param name="callback">OfflineHelper.DownloadStatusCallback</param>
        /// <param name="versionNr">The current application version number since updates are only valid when versions match</param>
        /// <param name="phoneBrand">The phone's brand, used when determining if update is to be downloaded and if RefBack should be added.</param>
        /// <param name="entreprises">Include entreprises</param>
        /// <param name="userGroups">Include UserGroups</param>
        /// <param name="otherUsers">Include other users</param>
        /// <param name="menuItems">Include menu items</param>
        /// <param name="taskStatus">Include task status</param>
        /// <param name="documentationFolders">Inlclude documentation folders</param>
        /// <param name="schemes">Include schemes</param>
        /// <param name="extraModules">Include extra modules</param>
        /// <param name="inputPhrases">Include input phrases</param>
        /// <param name="drawings">Include drawings</param>
        /// <param name="tasklist">Include tasklist</param>
        /// <param name="allDrawings">Include pictures of the drawings</param>
        public Result GetOfflineContent(DownloadStatusCallback callback, string versionNr, string phoneBrand, bool entreprises, bool userGroups, bool otherUsers, bool menuItems, bool taskStatus, bool documentationFolders, bool schemes, bool extraModules, bool inputPhrases, bool drawings, bool tasklist, bool allDrawings, bool products)
        {
            // The callback and the drawing flag go into fields rather than being passed along,
            // because the package is stored later inside OnOfflineContentProgress, which only
            // receives the service's arguments.
            _callBack = callback;
            mDownloadAllDrawings = allDrawings;

            if (_callBack != null)
            {
                _callBack(DownloadState.Prepare, 0);
            }

            // A null result or a PackageId of 0 or below ends the method with Success false and no
            // further callback after Prepare, so a listener waiting for Success or Failed gets
            // neither in that case.
            var result = OfflineService.Current.LookForUpdates(versionNr, phoneBrand, entreprises, userGroups, otherUsers, menuItems, taskStatus, documentationFolders, schemes, extraModules, inputPhrases, drawings, tasklist, products, 120000);
            if (result != null && result.PackageId > 0)
            {
                if (_callBack != null) _callBack(DownloadState.Downloading, 0);
                // OnOfflineContentProgress is the handler for every progress tick and for the
                // finished package. The outcome of storing is reported only through the callback;
                // the Result returned below does not carry it.
                OfflineService.Current.DownloadPackage(result, OnOfflineContentProgress, Constants.FULLSYNC_TIMEOUT);
            }
            else return new Result{Success = false};
            return new Result{Success = true};
        }

        public bool HasRights(string rightsGuid)
        {
            //Check user roles
            var uroleResult = UserGroupManager.Current.UserRolesGet();
            // The Data of the role result is expected to be a List of Guid; the check is a plain
            // membership test in that list.
            var roles = uroleResult.Data as List<Guid>;

            // Parsing uses the Guid constructor, so a null rightsGuid throws ArgumentNullException
            // and a string not in a Guid format throws FormatException.
            return roles.Contains(new Guid(rightsGuid)); 
        }

        /// <summary>
        /// Loose responses that are awaiting upload.
        /// </summary>
        public int GetMarkingsCountLocal(int projectId, int typeId, int menuItemId, string uId)
        {
            // Counts pending local markings on one drawing: only response headers that are not
            // Done and still have ServerId 0 are inspected.
            var count = 0;
            // Headers are read for the project with menuItemId passed as the scheme type and null
            // as the scheme filter.
            var headerResponse = SchemeManager.Current.GetSchemeResponseHeaderBySchemeType(projectId, menuItemId, null);
            if (headerResponse.Success)
            {
                var headerResponses = (List<SchemeResponseHeader>)headerResponse.Data;
                foreach (var item in headerResponses.Where(x => !x.Done && x.ServerId == 0))
                {
                    // For each pending header the marking stored with type 1 is loaded and counted
                    // when its DrawingUId equals uId; for example three pending headers, two of
                    // them marked on this drawing, give 2. uId is only parsed once a marking is
                    // found.
                    var markingResponse =
                        DrawingManager.Current.GetMarkedDrawingByResponse(item.Id, 1);
                    if (markingResponse.Success && markingResponse.Data != null && ((MarkedDrawing) markingResponse.Data).DrawingUId == new Guid(uId))
                    {
                        count++;
                    }
                }  
            }
            return count;
        }

        //Download offlineMode
        private async void OnOfflineContentProgress(bool success, double progress, OfflineData data)
        {
            // async void so it can await StoreOfflineData while matching the service's callback
            // signature. A false success flag is an intermediate progress tick and is passed on as
            // Downloading with its progress.
            if (success)
            {
                // A finished download that brought no data is reported as Failed and nothing is
                // stored.
                if (data == null)
                {
                    if (_callBack != null)
                        _callBack(DownloadState.Failed, progress);

                    return;
                }
                if (_callBack != null) _callBack(DownloadState.Storing, progress);
                bool s;
                // Any exception from storing is written to the console and turned into Failed. An
                // exception leaving an async void method cannot be caught by whoever started the
                // download, so it has to be handled here.
                try
                {
                    s = await StoreOfflineData(data);
                }
                catch (System.Exception e)
                {
                    System.Console.WriteLine(e.ToString());
                    s = false;
                }
                if (s)
                {
                    if (_callBack != null)
                        _callBack(DownloadState.Success, progress);
                    // Clearing the field after Success stops further reports to this listener;
                    // after a failure the callback stays set.
                    _callBack = null;
                }
                else if (_callBack != null)
                {
                    _callBack(DownloadState.Failed, progress);
                }
            }
            else if (_callBack != null)
                _callBack(DownloadState.Downloading, progress);
        }

        /// <summary>
        /// Returns task counts keyed by status. Offline or with getLocal, the three keys 1, 4 and 2
        /// are counted from the local task table. Online, the server's counts are taken and then
        /// shifted by local status changes that have not been uploaded yet.
        /// </summary>
        public async Task<Dictionary<int, int>> TaskCountGet(int menuItemId, int projectId, bool getLocal = false)
        {
            if (SettingsHelper.Current.OfflineModeEnabled || getLocal)
            {
                var localList = new Dictionary<int, int>();
                // Each call counts the local tasks of the project and menu item with the given
                // status.
                localList.Add(1, TaskManager.Current.GetTaskCount(projectId, 1, menuItemId));
                localList.Add(4, TaskManager.Current.GetTaskCount(projectId, 4, menuItemId));
                localList.Add(2, TaskManager.Current.GetTaskCount(projectId, 2, menuItemId));

                return localList;
            }

            var taskList = new List<Model.Task>();

            //All my created, rejected or solved
            var statusList = TaskManager.Current.TaskStatusGet(menuItemId);

            // Picks the statuses whose code is Created, Rejected or Done for this menu item; tasks
            // in those statuses, scheduled or not, are then fetched from the server.
            var myStatusList = statusList.Where(x => x.Code == TaskStatusCode.Created || x.Code == TaskStatusCode.Rejected || x.Code == TaskStatusCode.Done).Select(x => x.StatusId).ToList();

            var myResult = Service.TaskService.Current.GetTasks(projectId, myStatusList, false, ScheduledTypes.NotScheduled | ScheduledTypes.Scheduled);
            if (myResult.Success)
                taskList.AddRange((List<Model.Task>) myResult.Data);
            

            var updatedTasksNow = new List<UpdatedTask>();

            // TaskManager compares the fetched tasks with local data and returns one UpdatedTask,
            // holding the old and new status, per local change; with no tasks this step is skipped
            // and the list stays empty.
            if (taskList.Count > 0)
            {
                var tasksForSync = await TaskManager.Current.GetTasksForSync(taskList);
                updatedTasksNow = tasksForSync;
            }


            // If the server count call fails an empty dictionary is returned and no local change
            // is applied.
            var result = Service.TaskService.Current.GetTaskCount(menuItemId, projectId);
            var tasks = new Dictionary<int, int>();


            if (result.Success)
            {
                tasks = (Dictionary<int, int>) result.Data;

                foreach (var updated in updatedTasksNow)
                {
                    // Only OldStatus is checked. A NewStatus that is not a key yet starts from 0.
                    if (tasks.ContainsKey(updated.OldStatus))
                    {
                        // Example: server counts {1: 5, 2: 3} and a local change from 1 to 2 give
                        // {1: 4, 2: 4}. A change whose OldStatus is not a key is skipped entirely.
                        tasks[updated.OldStatus] = tasks[updated.OldStatus] - 1;
                        tasks[updated.NewStatus] = (tasks.TryGetValue(updated.NewStatus, out var newCount) ? newCount : 0) + 1;
                    }
                }
            }

            return tasks;
        }

        /// <summary>
        /// Replaces the offline database with the downloaded package. Most sections are cleared and
        /// rewritten only when the package holds a non-empty list for them, so a missing or empty
        /// list keeps the stored data. Project menus, task text fields and drawings are always
        /// cleared. This method always returns true. An exception is thrown out to the caller,
        /// which logs it and reports the download as failed.
        /// </summary>
        private async Task<bool> StoreOfflineData(OfflineData data)
        {
            // The project model is cleaned up and stored projects are cleared before saving, so
            // the package's list replaces the old one rather than being merged into it.
            if (data.Projects != null && data.Projects.Count > 0)
            {
                NewDesign.ProjectModel.Current.CleanUp(true);
                ProjectManager.Current.ProjectClear();
                ProjectManager.Current.ProjectsSave(data.Projects, false);
            }

            // Folders are handled the same way: cleared and rewritten only when the package has
            // some.
            if (data.ProjectFolders != null && data.ProjectFolders.Count > 0)
            {
                ProjectManager.Current.ProjectFolderClear();
                ProjectManager.Current.ProjectFoldersSave(data.ProjectFolders);
            }

            // Documentation folders are saved here without a preceding clear.
            if (data.DocumentationFolders != null && data.DocumentationFolders.Count > 0)
            {
                DocumentationManager.Current.DocumentationFoldersSave(data.DocumentationFolders);
            }

            if (data.Schemes != null && data.SchemeProjects != null)
            {
                // Schemes are saved only when both schemes and their project links are present and
                // non-empty; having one without the other leaves the stored schemes as they are.
                if (data.Schemes.Count > 0 && data.SchemeProjects.Count > 0)
                {
                    //Schemes have to be cleared, because of scheme/question/alternative ids can conflict.
                    SchemeManager.Current.SchemesSave(data.Schemes, data.SchemeProjects);
                }
            }

            // Any non-null list of predefined checkpoints is saved, including an empty one, and
            // the save is awaited before the following steps run.
            if (data.PredefinedCheckpoints != null)
            {
                await PredefinedCheckpointManager.SaveCheckpoints(data.PredefinedCheckpoints);
            }

            // These clears run unconditionally, so a package without menu items leaves the app
            // with no project menus until another package brings them.
            ProjectMenuManager.ProjectMenuClear();
            TaskTextFieldManager.ClearFields();

            if (data.MenuItems != null && data.MenuItems.Count > 0)
            {
                NewDesign.MenuItemModel.Current.CleanUp();
                ProjectMenuManager.ProjectMenuSave(data.MenuItems);
            }

            // Task statuses are cleared and rewritten only when the package has at least one.
            if (data.TaskStatuss != null && data.TaskStatuss.Count > 0)
            {
                TaskManager.Current.TaskStatusClear();
                TaskManager.Current.TaskStatusSave(data.TaskStatuss);
            }

            if (data.TaskStatusSchemes != null)
            {
                var schemeList = data.TaskStatusSchemes;

                if (data.Schemes != null)
                {
                    // Schemes attached to task statuses are saved without project links, skipping
                    // any whose Id is already in data.Schemes so they are not written twice.
                    // Example: Schemes {1, 2} and TaskStatusSchemes {2, 3} save only 3 here.
                    schemeList = schemeList.Where(x => !data.Schemes.Any(y => y.Id == x.Id)).ToList();
                }

                SchemeManager.Current.SchemesSave(schemeList, new List<SchemeProject>(), false);
            }

            if (data.Entreprises != null && data.Entreprises.Count > 0)
            {
                // Marks each enterprise the current user belongs to, by data.User.EntrepriseIds,
                // with Me = true; data.User must be present whenever enterprises are sent.
                foreach (var e in data.Entreprises)
                {
                    if (data.User.EntrepriseIds.Contains(e.Id))
                    {
                        e.Me = true;
                    }
                }
                EntrepriseManager.Current.EntreprisesClear();
                EntrepriseManager.Current.EntreprisesSave(data.Entreprises);
            }

            // Project exceptions for enterprises are saved whenever the list is present, even when
            // empty.
            if (data.EntrepriseProjectException != null)
            {
                EntrepriseManager.Current.SaveExceptions(data.EntrepriseProjectException);
            }

            if (data.UserGroups != null && data.UserGroups.Count > 0)
            {
                // Same marking as for enterprises, using data.User.UserGroupIds, before the stored
                // groups are replaced.
                foreach (var e in data.UserGroups)
                {
                    if (data.User.UserGroupIds.Contains(e.Id))
                    {
                        e.Me = true;
                    }
                }

                UserGroupManager.Current.UserGroupClear();
                UserGroupManager.Current.UserGroupSave(data.UserGroups);
            }

            if (data.OtherUsers != null && data.OtherUsers.Count > 0)
            {
                OtherUserManager.Current.OtherUserClear();
                OtherUserManager.Current.OtherUserSave(data.OtherUsers);
            }

            if (data.ExtraModules != null && data.ExtraModules.Count > 0)
            {
                ExtraModuleManager.Current.ExtraModuleTypeClear();
                ExtraModuleManager.Current.ExtraModuleTypeSave(data.ExtraModules);
            }

            if (data.InputPhrases != null && data.InputPhrases.Count > 0)
            {
                PhraseManager.Current.PhrasesClear();
                PhraseManager.Current.PhrasesSave(data.InputPhrases);
            }

            // Stored drawings are cleared even when the package has none. Each dictionary entry is
            // then saved as a folder, with the key in the position where GetDrawings passes the
            // master project id.
            DrawingManager.Current.DrawingClear();
            if (data.Drawings != null && data.Drawings.Count > 0)
            {
                foreach (var pair in data.Drawings)
                {
                    DrawingManager.Current.SaveFolder(pair.Value, pair.Key);
                }
            }

            if (data.InspectionTasks != null && data.InspectionTasks.Count > 0)
            {
                // Inspection tasks are saved without clearing first; task lists below are cleared
                // and rebuilt.
                TaskManager.Current.TaskStoredSave(data.InspectionTasks);
            }

            if (data.TaskLists != null && data.TaskLists.Count > 0)
            {
                TaskManager.Current.TaskListClear();
                TaskManager.Current.TaskListCreate(data.TaskLists);
            }

            // Runs after tasks and task lists are written, whatever the package held.
            TaskManager.Current.TaskClearOld(false);

            if (data.SchemeHelps != null)
            {
                SchemeManager.Current.SchemeQuestionHelpSave(data.SchemeHelps, true);
            }

            if (data.SchemeValidationRules != null)
            {
                // Validation rules are cleared and rewritten whenever the list is present, even
                // when empty.
                SchemeValidationManager.Current.Clear();
                SchemeValidationManager.Current.SaveRules(data.SchemeValidationRules);
            }

            if (data.SchemeFolders != null)
            {
                SchemeManager.Current.SaveSchemeFolders(data.SchemeFolders);
            }

            if (data.TimeRegActivities != null)
            {
                TimeRegManager.Current.SaveActivities(data.TimeRegActivities);
            }

            if (data.EquipmentMinimal != null && data.EquipmentMinimal.Count > 0)
            {
                ProductManager.Current.SaveAdministrationEquipment(data.EquipmentMinimal);
            }

            if (data.Equipment != null && data.Equipment.Count > 0)
            {
                // Each equipment's task equipment responses are marked IsUploaded, the flag
                // UploadAll sets after sending a response, before being saved; then the equipment
                // itself is saved.
                foreach (var equipment in data.Equipment)
                {
                    foreach (var response in equipment.TaskEquipmentResponses)
                    {
                        response.IsUploaded = true;
                        ProductManager.Current.SaveTaskEquipmentResponse(response);
                    }
                    
                    ProductManager.Current.SaveEquipment(equipment);
                }
            }


            if (data.EquipmentInspections != null && data.EquipmentInspections.Count > 0)
            {
                // Inspections are saved with the flag true; an empty list leaves stored
                // inspections untouched.
                ProductManager.Current.SaveAllEquipmentInspections(data.EquipmentInspections, true);
            }

            if (data.EquipmentFieldLists != null)
            {
                ProductManager.Current.SaveEquipmentFieldLists(data.EquipmentFieldLists);
            }

            if (data.EquipmentAdministrationSettings != null)
            {
                ProductManager.Current.SaveEquipmentAdministrationSettings(data.EquipmentAdministrationSettings);
            }


            if (data.EquipmentStatuses != null && data.EquipmentStatuses.Count > 0)
            {
                // Statuses are saved through the async call and awaited before storages are
                // written.
                await ProductManager.Current.SaveEquipmentStatusesAsync(data.EquipmentStatuses);
            }

            if (data.MainStorage != null && data.MainStorage.Count > 0)
            {
                // Main and project storages go through the same save call and are told apart by
                // the boolean, true for the main list and false for the project list.
                ProductManager.Current.SaveEquipmentStorages(data.MainStorage, true);
            }

            if (data.ProjectStorage != null && data.ProjectStorage.Count > 0)
            {
                ProductManager.Current.SaveEquipmentStorages(data.ProjectStorage, false);
            }

            if (data.ProductRoot != null)
            {
                //The products and groups must be deleted as the API/Web has no need for a DeleteFlag
                ProductManager.Current.DeleteProductsAndGroups();
                // The clear and the save belong together: ProductRoot replaces all stored products
                // and groups in one step.
                ProductManager.Current.SaveProductRoot(data.ProductRoot);
            }

            // Log entries are saved only when the package has some.
            if (data.EquipmentLogEntries != null && data.EquipmentLogEntries.Count > 0)
            {
                //After this process all log entries has a status not equal to 1, so they will not be uploaded as they already are the result of the online request.
                ProductManager.Current.SaveEquipmentLogEntries(data.EquipmentLogEntries);
            }

            if (data.ProjectUsers != null && data.ProjectUsers.Count > 0)
            {
                ProjectManager.Current.SaveProjectUser(data.ProjectUsers);
            }
            
            // Both settings are written on every pass through this method; ShowUpdateBar is stored
            // as its ToString text.
            SettingsManager.Current.Save("CurrentAppVersion", data.CurrentSystemAppVersion);
            SettingsManager.Current.Save("ShowUpdateBar", data.ShowUpdateBar.ToString());

            if (mDownloadAllDrawings)
            {
                // When every drawing was requested, each drawing without a file is fetched in turn
                // with skipOfflinemode true, so the offline setting does not block it. A failed
                // fetch does not stop the loop.
                var allresult = DrawingManager.Current.GetDrawingsWithoutFile();
                if (allresult.Success)
                {
                    var drawings = (List<Drawing>) allresult.Data;
                    double listCount = drawings.Count;
                    double count = 0;
                    foreach (var drawing in drawings)
                    {
                        // Progress is the share fetched before the current drawing: the 4th of 8
                        // reports 3 / 8 × 100 = 37.5.
                        if (_callBack != null) _callBack(DownloadState.DownloadingDrawings, ((float) count / (float) listCount) * 100);
                        await GetDrawingData(drawing, true);
                        count++;
                    }
                }
            }

            // The headline from the package is copied onto the logged-in user, which is then
            // saved; LoginHelper.Current.User must be set at this point.
            var currentUser = LoginHelper.Current.User;
            currentUser.ProjectOverviewHeadline = data.ProjectOverviewHeadline;
            LoginDBHandler.Current.Save(currentUser);

            return true;
        }

        /// <summary>
        /// Checks documentation, scheme headers, question responses, signatures, partial headers,
        /// tasks, comments, markings, map drawings, time registrations and equipment response
        /// headers in that order, and returns at the first positive count. A failed count query
        /// counts as nothing pending for that kind.
        /// </summary>
        public bool HasContentForSync()
        {
            var docResponse = DocumentationManager.Current.DocumentationCountReadyForSync();
            if (docResponse.Success && (int)docResponse.Data > 0) return true;

            var schemeResponseHeaderCountResponse =
                SchemeManager.Current.SchemeResponseHeaderCountReadyForSync();
            if (schemeResponseHeaderCountResponse.Success && (int)schemeResponseHeaderCountResponse.Data > 0) return true;

            var schemeResponseCountResponse =
                SchemeManager.Current.SchemeQuestionResponseCountReadyForSync();
            if (schemeResponseCountResponse.Success && (int) schemeResponseCountResponse.Data > 0) return true;

            // Signatures come back as a plain count rather than a Result, so there is no success
            // check.
            int signaturesToUpload = SchemeManager.Current.SignaturesReadyForSyncCount();

            if (signaturesToUpload > 0) return true;

            var schemeResponseHeaderPartialCountResponse =
                SchemeManager.Current.SchemeResponseHeaderPartialCountReadyForSync();
            if (schemeResponseHeaderPartialCountResponse.Success && (int)schemeResponseHeaderPartialCountResponse.Data > 0) return true;

            var taskCountResponse = TaskManager.Current.TaskCountReadyForSync();
            if (taskCountResponse.Success && (int)taskCountResponse.Data > 0) return true;

            var taskCommentCountResponse = TaskManager.Current.TaskCommentCountReadyForSync();
            if (taskCommentCountResponse.Success && (int)taskCommentCountResponse.Data > 0) return true;

            var getMarkedDrawings = DrawingManager.Current.MarkedDrawingCountReadyForSync();
            if (getMarkedDrawings.Success && (int) getMarkedDrawings.Data > 0) return true;

            var getMapDrawings = MapDrawingManager.Current.CountReadyForSync();
            if (getMapDrawings.Success && (int) getMapDrawings.Data > 0) return true;

            var responseCountResponse = TimeRegManager.Current.CountResponseReadyForSync();
            if (responseCountResponse.Success && (int) responseCountResponse.Data > 0) return true;


            var taskEquipmentResponseHeaderCountResponse =
                ProductManager.Current.TaskEquipmentResponseHeaderCountReadyForSync();
            if (taskEquipmentResponseHeaderCountResponse.Success && (int)taskEquipmentResponseHeaderCountResponse.Data > 0) return true;

            return false;
        }

        /// <summary>
        /// Uploads scheme headers, signatures, task equipment responses, equipment inspections,
        /// question responses, tasks, comments, documentation, marked drawings, map drawings and
        /// time registrations in that order. A failed query or item is counted, its message is
        /// appended, and the run goes on. Afterwards the sync tables are cleared. Success is true
        /// only with zero errors; otherwise Data holds the error count and Message the joined
        /// messages.
        /// </summary>
        public async Task<Result> UploadAll()
        {
            var numberOfErrors = 0;
            // Each failure appends its message followed by " - " to this prefix, so two failures A
            // and B give the prefix, then "A - B - ".
            var errorMessage = "Fejl: ";
            int count;
            
            // Loaded before the header loop so each header can be matched against the equipment
            // log entries waiting for sync; the entries are read through the task's Result inside
            // the loop.
            var equipmentLogEntries = ProductManager.Current.GetEquipmentLogEntriesReadyForSync();

#region SchemeResponseHeaders
            var headerListResult = SchemeManager.Current.SchemeResponseHeaderGetReadyForSync();
            if (!headerListResult.Success)
            {
                numberOfErrors++;
                errorMessage += headerListResult.Message + " - ";
            }
            else
            {
                var headerList = (List<SchemeResponseHeader>) headerListResult.Data;

                count = 1;
                foreach (var header in headerList)
                {
                    // For each log entry tied to this header, an inspection log entry is created
                    // on the server first and its id is stored on the header so the header upload
                    // carries it. If several entries match, the last one's id stays.
                    if (equipmentLogEntries.Result.Any())
                    {
                        foreach (var logEntry in equipmentLogEntries.Result)
                        {
                            if (header.Id == logEntry.SchemeResponseHeaderId)
                            {
                                var logEntryId = await EquipmentAdministrationHelper.CreateInspectionLogEntry(logEntry.EquipmentId, logEntry.Note);
                                header.EquipmentLogEntryId = logEntryId;
                            }
                        }
                    }


                    // count and headerList.Count give the "item x of y" position shown through
                    // OnChunk.
                    var result = await SchemeHeaderUploadNew(header, count, headerList.Count);

                    // Runs whether or not the upload succeeded, moving task equipment response
                    // headers from the header's local Id to the ServerId that a successful post
                    // sets; after a failure ServerId keeps the value it had.
                    ProductManager.Current.TaskEquipmentResponseHeaderUpdateHeaderId(header.Id, header.ServerId);

                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region signatures
            // Each signature is sent with its position for progress and deleted locally only when
            // the service answers true. A false answer is not added to the error count and leaves
            // the signature for a later run.
            var signaturesForUpload = SchemeManager.Current.GetSignaturesForUpload();
            if (signaturesForUpload.Count > 0)
            {
                count = 0;
                while (count < signaturesForUpload.Count)
                {
                    bool response = await SignatureService.Current.CreateSignature(signaturesForUpload[count], new UploadState() { TotalOfFiles = signaturesForUpload.Count, CurrentFileNumber = count+1 });
                    if (response)
                    {
                        SchemeManager.Current.DeleteSignature(signaturesForUpload[count]);
                    }
                    count++;
                }
            }
#endregion

#region TaskEquipmentResponses
            // Task equipment responses that upload are flagged IsUploaded and updated locally;
            // failures leave the flag unset and are counted.
            var taskEquipmentResponseHeadersListResult = ProductManager.Current.TaskEquipmentResponseHeaderGetReadyForSync();
            if (!taskEquipmentResponseHeadersListResult.Success)
            {
                numberOfErrors++;
                errorMessage += taskEquipmentResponseHeadersListResult.Message + " - ";
            }
            else
            {
                var taskEquipmentResponseHeadersList = (List<TaskEquipmentResponse>)taskEquipmentResponseHeadersListResult.Data;

                count = 1;
                foreach (var header in taskEquipmentResponseHeadersList)
                {
                    var result = await EquipmentService.Current.CreateTaskEquipmentResponse(header);

                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }
                    else
                    {
                        header.IsUploaded = true;
                        ProductManager.Current.UpdateTaskEquipmentResponse(header);
                    }

                    count++;
                }
            }
#endregion

#region EquipmentInspection
            //Equipment Inspection are existing. At least until online status check has been made.
            var localInspections = ProductManager.Current.GetEquipmentInspectionsReadyForSync();
            // All pending inspections go to the server in one call, made only when there is at
            // least one; its outcome is not added to the error count.
            if (localInspections.Result.Any())
                await EquipmentService.Current.UpdateEquipmentInspections(localInspections.Result);
#endregion

#region SchemeQuestionResponses
            // Question responses go one by one through SchemeQuestionResponseUploadNew, which also
            // uploads their documentation and dependent tasks.
            var responseListResult = SchemeManager.Current.SchemeQuestionResponseGetReadyForSync();
            if (!responseListResult.Success)
            {
                numberOfErrors++;
                errorMessage += responseListResult.Message + " - ";
            }
            else
            {
                var responseList = (List<SchemeQuestionResponse>) responseListResult.Data;

                count = 1;
                foreach (var response in responseList)
                {
                    var result =
                        await SchemeQuestionResponseUploadNew(response, count, responseList.Count);

                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region Tasks
            // Each task goes through TaskUpload, which also sends its documentation, markings, map
            // drawing and scheme headers.
            var taskList = TaskManager.Current.TaskReadyForSync();
            if (!taskList.Success)
            {
                numberOfErrors++;
                errorMessage += taskList.Message + " - ";
            }
            else
            {
                var list = (List<Model.Task>) taskList.Data;
                count = 1;
                foreach (var task in list)
                {
                    var result = await TaskUpload(false,task, count, list.Count);

                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region TaskComments
            var taskCommentList = TaskManager.Current.TaskCommentReadyForSync();
            if (!taskCommentList.Success)
            {
                numberOfErrors++;
                errorMessage += taskCommentList.Message + " - ";
            }
            else
            {
                // Comments go through TaskCommentUpload, which deletes the local comment and its
                // task once the server accepts it.
                var list = (List<TaskComment>) taskCommentList.Data;
                count = 1;
                foreach (var comment in list)
                {
                    var result = await TaskCommentUpload(comment, count, list.Count);

                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region Documentations
            var docListResult = DocumentationManager.Current.DocumentationGetReadyForSync();
            if (!docListResult.Success)
            {
                numberOfErrors++;
                errorMessage += docListResult.Message + " - ";
            }
            else
            {
                var docList = (List<Documentation>) docListResult.Data;

                count = 1;
                foreach (var doc in docList)
                {
                    // Media counts per type are read before each upload and passed along; Data is
                    // cast straight to int, so these count calls are expected to return a number.
                    var imageCount = (int) DocumentationMediaCountByType(doc.Id, "image").Data;
                    var soundCount = (int) DocumentationMediaCountByType(doc.Id, "sound").Data;
                    var textCount = (int) DocumentationMediaCountByType(doc.Id, "text").Data;

                    var result = await DocumentationHelper.Current.DocumentationUploadNew(doc, imageCount, soundCount, textCount, count, docList.Count);
                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region MarkedDrawing
            // Markings still pending after the header and task uploads are sent here.
            var markedDrawings = DrawingManager.Current.MarkedDrawingReadyForSync();
            if (!markedDrawings.Success)
            {
                numberOfErrors++;
                errorMessage += markedDrawings.Message + " - ";
            }
            else
            {
                List<MarkedDrawing> list = (List<MarkedDrawing>) markedDrawings.Data;

                count = 1;
                foreach (var markedDrawing in list)
                {
                    var result = await UploadMarkedDrawing(markedDrawing, count, list.Count);

                    //Result returns false when connection fails. 
                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region MapDrawing
            // Map drawings left pending are uploaded one by one; UploadMapDrawing deletes each
            // local copy on success.
            var mapDrawings = MapDrawingManager.Current.GetReadyForSync();
            if (!mapDrawings.Success)
            {
                numberOfErrors++;
                errorMessage += mapDrawings.Message + " - ";
            }
            else
            {
                var maps = (List<MapDrawing>) mapDrawings.Data;
                count = 1;
                foreach (var map in maps)
                {
                    var result = await UploadMapDrawing(map, count, maps.Count);
                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }

                    count++;
                }
            }
#endregion

#region TimeReg
            var responses = TimeRegManager.Current.GetResponsesReadyForSync();
            if (!responses.Success)
            {
                numberOfErrors++;
                errorMessage += responses.Message + " - ";
            }

            else
            {
                // All pending time registrations go to the server in one UploadTimeReg call, which
                // is skipped when the list is empty.
                var reports = (List<Model.TimeRegModel.TimeReg>) responses.Data;
                if (reports.Count > 0)
                {
                    var result = await TimeRegHelper.Current.UploadTimeReg(reports);
                    if (!result.Success)
                    {
                        numberOfErrors++;
                        errorMessage += result.Message + " - ";
                    }
                }
            }
#endregion

            // Runs after all uploads whatever their outcome; tasks and comments are cleared only
            // when offline mode is off.
            ClearSyncDatabase(!SettingsHelper.Current.OfflineModeEnabled);

            if (numberOfErrors == 0)
                return new Result {Success = true};
            
            return new Result
                {Success = false, Data = numberOfErrors, Message = errorMessage};
        }

        public Result ClearSyncDatabase(bool clearTasks = true)
        {
            //Documentation and responses are cleared on syncAll - we don't want to lose done matches
            DocumentationManager.Current.DocumentationClearOld();
            // Runs on every call; tasks and comments depend on the flag.
            SchemeManager.Current.SchemeResponseClearOld();
            // UploadAll passes false here in offline mode so local tasks and comments stay
            // available.
            if (clearTasks)
            {
                TaskManager.Current.TaskClearOld(true);
                TaskManager.Current.TaskCommentClearOld(true);
            }
            return new Result() {Success = true};
        }

        /// <summary>
        /// Order matters: the database is deleted through DBUpdater and LoginHelper then sets it up
        /// again, so the app has an empty store afterwards rather than none.
        /// </summary>
        public Result CleanDatabase()
        {
            DBUpdater.DeleteDatabase();

            LoginHelper.Current.SetUpDB();

            return new Result {Success = true};
        }

        public async Task<Result> SendOneTimePassword(string companyId, string userName)
        {
            // Forwards to the password service and returns its Result unchanged.
            var otpResult = await Service.NewDesign.PasswordService.Current.SendOneTimePassword(companyId, userName);
            return otpResult;
        }

        public Result GetExtraModuleType()
        {
            // Thin pass-through to the local extra module store.
            return ExtraModuleManager.Current.ExtraModuleTypeGet();
        }

        public Result GetProjectMenu()
        {
            return ProjectMenuManager.ProjectMenuGet();
        }

        public Result GetProjectMenu(int masterProjectId)
        {
            // Passes the offline flag and 0 as the last argument, so the same call works against
            // the local or the server menu depending on mode.
            return ProjectMenuManager.ProjectMenuGet(SettingsHelper.Current.OfflineModeEnabled, masterProjectId, 0);
        }

        public Result GetMenuItem(int id)
        {
            return ProjectMenuManager.Get(id);
        }

        public Result GetMenuItems(List<int> ids)
        {
            return ProjectMenuManager.Get(ids);
        }

        public bool ProjectHasTaskMenuItemsAndCanSeeOwn(int masterProjectId)
        {
            // Reads menu items of type 4 and answers true when any is an Assignment that allows
            // seeing own items; a failed read answers false.
            var result = ProjectMenuManager.ProjectMenuGetFromType(4);
            if (result.Success)
            {
                var menuItems = result.Data as List<MenuItem>;
                return menuItems.Any(x => x.Type == MenuItemType.Assignment && x.AllowSeeOwn);
            }
            return false;
        }

        public bool ProjectHasInspectionItem(int masterProject)
        {
            // Uses the same offline-aware menu read as GetProjectMenu(masterProjectId) and looks
            // for any item marked for inspection.
            var result = ProjectMenuManager.ProjectMenuGet(SettingsHelper.Current.OfflineModeEnabled, masterProject, 0);
            if (result.Success)
            {
                return (result.Data as List<MenuItem>).Any(x => x.IsForInspection);
            }

            return false;
        }

        //ME
        public Result EntrepriseGet(int projectId = 0)
        {
            // Returns only the enterprises the current user belongs to; projectId 0 is the
            // default.
            return EntrepriseManager.Current.EntrepriseGetMy(projectId);
        }

        public List<Entreprise> GetMyEntreprises(int projectId = 0)
        {
            // Never returns null: after a failed read the list is empty.
            var entreprises = new List<Entreprise>();
            var result = EntrepriseManager.Current.EntrepriseGetMy(projectId);

            if (result.Success)
                entreprises.AddRange(result.Data as List<Entreprise>);
            
            return entreprises;
        }

        //All
        public Result EntrepriseGetAll(int projectId = 0)
        {
            // Returns every stored enterprise for the project, not just the user's own.
            return EntrepriseManager.Current.EntrepriseGet(projectId);
        }

        public Result UserGroupGet()
        {
            return UserGroupManager.Current.UserGroupGet();
        }

        public Result UserRolesGet()
        {
            return UserGroupManager.Current.UserRolesGet();
        }

        public Result OtherUserGet(int masterProjectId, bool includeMe)
        {
            // When includeMe is set, the logged-in user is appended as an OtherUser. The full name
            // is split at its last space: "X Y Z" gives Firstname "X Y" and Lastname "Z (mig)". A
            // one-word name "X" becomes both Firstname "X" and Lastname "X (mig)", since the
            // Replace finds no leading space to remove.
            var result = OtherUserManager.Current.OtherUserGetByMasterProjectId(masterProjectId);
            if (result.Success && includeMe)
            {
                var userList = (List<OtherUser>)result.Data;
                var me = new OtherUser();
                me.Lastname = LoginHelper.Current.Name.Split(' ').Last();
                me.Firstname = LoginHelper.Current.Name.Replace(" " + me.Lastname, "");
                me.Lastname = me.Lastname + " (mig)";
                me.Id = LoginHelper.Current.UserId;
                userList.Add(me);
                result.Data = userList;
            }

            return result;
        }


        //DocumentationFolders
        public async Task<Result> DocumentationFoldersGet(int projectId)
        {
            Result result = null;
            // Local folders are used when offline or without a network connection. Otherwise
            // folders are fetched from the server and saved locally, and the local copy is used if
            // the server call fails.
            if (SettingsHelper.Current.OfflineModeEnabled || !branoVik.NetworkManager.IsConnected)
            {
                result = DocumentationManager.Current.DocumentationFoldersGet(projectId);
            }
            else
            {
                result = DocumentationServiceOld.Current.GetDocumentationFoldersByProject(projectId);

                if (result.Success)
                {
                    //Reset and save old data
                    DocumentationManager.Current.DocumentationFoldersSave((List<DocumentationFolder>)result.Data);
                }
                else
                {
                    //If any error occurred, get what is saved locally
                    result = DocumentationManager.Current.DocumentationFoldersGet(projectId);
                }
            }

            return result;
        }


        //Documentation
        public Result DocumentationMediaCreate(DocumentationBase input, DateTime? date = null)
        {
            // A given date is kept as the media time; otherwise the current local time is used.
            if (date != null)
            {
                input.Datetime = date.Value;
            }
            else
            {
                input.Datetime = DateTime.Now;
            }
            
            return DocumentationManager.Current.DocumentationMediaCreate(input);
        }

        public Result DocumentationMediaUpdate(DocumentationBase input)
        {
            return DocumentationManager.Current.DocumentationMediaUpdate(input);
        }

        public Result DocumentationMediaGet(int reportId, string type)
        {
            return DocumentationManager.Current.DocumentationMediaGet(reportId, type);
        }

        public Result DocumentationMediaDelete(int inputId)
        {
            return DocumentationManager.Current.DocumentationMediaDelete(inputId);
        }

        public Result DocumentationMediaCount(int reportId)
        {
            return DocumentationManager.Current.DocumentationMediaCount(reportId);
        }

        /// <summary>
        /// withoutSketches defaults to false and is passed through unchanged; UploadAll and the
        /// upload methods call this with "image", "sound" and "text".
        /// </summary>
        public Result DocumentationMediaCountByType(int reportId, string type, bool withoutSketches = false)
        {
            return DocumentationManager.Current.DocumentationMediaCountByType(reportId, type, withoutSketches);
        }

        public Result SketchCount(int reportId)
        {
            return DocumentationManager.Current.SketchCount(reportId);
        }

        public DocumentationText GetTextForId(int docTextId)
        {
            return DocumentationManager.Current.GetTextForId(docTextId);
        }

        public DocumentationText GetTextForDocId(int docId)
        {
            return DocumentationManager.Current.GetTextForDocId(docId);
        }

        //Tasks
        public Result TaskCreate(Model.Task task)
        {
            // New tasks belong to the logged-in user and start at status 1; TaskUpdate later sets
            // 5 and TaskUpload sets 10.
            task.UserId = LoginHelper.Current.UserId;
            task.Datetime = DateTime.Now;
            task.Status = 1;

            return TaskManager.Current.TaskCreate(task);
        }

        public Result TaskDelete(int taskId)
        {
            return TaskManager.Current.TaskDelete(taskId);
        }

        public Result TaskUpdateOnlyTask(Model.Task task)
        {
            return TaskManager.Current.TaskUpdate(task, false);
        }

        /// <summary>
        /// Sets the task's status (5 by default) and moves scheme headers, type 400 markings and
        /// map drawings linked to the task to status 3, keeping the same id as old and new, before
        /// saving the task.
        /// </summary>
        public Result TaskUpdate(Model.Task task, int withStatus = 5)
        {
            task.Status = withStatus;
            SchemeManager.Current.SchemeResponseHeaderUpdateTaskStatus(task.Id, task.Id, 3);
            DrawingManager.Current.UpdateMarkedDrawingStatus(task.Id, task.Id, 400, 3);
            MapDrawingManager.Current.UpdateStatus(task.Id, task.Id, 400, 3);

            return TaskManager.Current.TaskUpdate(task);
        }

        /// <summary>
        /// Unlike TaskUpdate, this leaves Status as it is and sets TaskStatus to waiting for a
        /// scheme; scheme headers are not touched, only markings and map drawings.
        /// </summary>
        public Result TaskForSchemeUpdate(Model.Task task)
        {
            task.TaskStatus = Model.Task.TaskStatusType.TaskWaitingForScheme;

            DrawingManager.Current.UpdateMarkedDrawingStatus(task.Id, task.Id, 400, 3);
            MapDrawingManager.Current.UpdateStatus(task.Id, task.Id, 400, 3);

            return TaskManager.Current.TaskUpdate(task);
        }

        public async Task<Result> TaskUpload(bool forCreateTask, Model.Task task, int current, int total)
        {
            // Success stays false until every step below has passed; an early return hands back
            // the failing step's own result.
            Result result = new Result { Success = false };

            UploadState us = new UploadState
            {
                NumberOfTypes = total,
                CurrentTypeNumber = current,
                Type = UploadState.FileType.Deviation,
                Procent = 0
            };

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            // The task is first saved locally with status 5 and its linked records moved to status
            // 3 through TaskUpdate.
            TaskUpdate(task, 5);

            // A failed server call returns a bare failure without a message and leaves the task at
            // status 5 locally.
            var response = await Service.NewDesign.TaskService.Current.TaskUpload(task);
            if (!response.Success)
            {
                return new Result() {Success = false};
            }

            // The response carries two ids: CommentId becomes the task's ServerId and is used for
            // documentation and scheme headers, while TaskId is used for markings and map drawings
            // below.
            var taskCreate = response.Data;

            task.ServerId = taskCreate.CommentId;
            task.Status = 10;

            Result reports = null;
            // Local bookkeeping runs on a worker thread. The task is saved at status 10, linked
            // headers, markings and map drawings are moved from the local id to the server ids
            // with status 5, the local task row is deleted, and documentation stored for the new
            // ServerId is loaded into reports.
            await Task.Run(() =>
                {
                    TaskManager.Current.TaskUpdate(task, true);

                    SchemeManager.Current.SchemeResponseHeaderUpdateTaskStatus(task.Id, taskCreate.CommentId, 5);
                    DrawingManager.Current.UpdateMarkedDrawingStatus(task.Id, taskCreate.TaskId, 400, 5);
                    MapDrawingManager.Current.UpdateStatus(task.Id, taskCreate.TaskId, 400, 5);

                    TaskManager.Current.TaskDelete(task.Id);
                
                    var isForScheme = Current.IsForScheme;
                    reports = TaskManager.Current.DocumentationGetForTask(task.ServerId);
            });

            us.Procent = 100;

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            // Documentation with at least one image, sound or text is rewritten to point at the
            // comment (TypeId 4, ResponseId 0) and uploaded, while documentation without media is
            // deleted. The loop stops at the first failed upload.
            if (reports.Success)
            {
                var ok = true;
                var docList =
                    (List<Documentation>) reports.Data;


                var count = 1;
                foreach (var doc in docList)
                {
                    var imageCountResult = DocumentationMediaCountByType(doc.Id, "image");
                    var soundCountResult = DocumentationMediaCountByType(doc.Id, "sound");
                    var textCountResult = DocumentationMediaCountByType(doc.Id, "text");
                    if ((int) imageCountResult.Data > 0 || (int) soundCountResult.Data > 0 ||
                        (int) textCountResult.Data > 0)
                    {
                        doc.ResponseId = 0;
                        doc.TaskCommentId = taskCreate.CommentId;
                        doc.TaskId = taskCreate.CommentId;
                        doc.TypeId = 4;

                        var res = await DocumentationHelper.Current.DocumentationUploadNew(doc,
                            (int) imageCountResult.Data,
                            (int) soundCountResult.Data, (int) textCountResult.Data, count, docList.Count);

                        ok = res.Success;
                        if (!ok)
                            break;
                    }
                    else
                    {
                        //Documentation without medias are not uploaded and not needed.
                        DocumentationManager.Current.DocumentationDelete(doc.Id);
                    }

                    count++;
                }

                //if all of the documentations is not uploaded. Delete all of them localy.
                if (!ok)
                {
                    // Uses task.ServerId, the same id the documentation was loaded by.
                    DocumentationManager.Current.DeleteDocOnTask(task.ServerId);
                }
            }

            //upload tagning
            var markResult = GetMarkedDrawingByResponse(taskCreate.TaskId, 400);

            // Markings are read by the server TaskId with type 400, matching the status move in
            // the worker step above; a failed read or upload returns before DoneUploading.
            if (!markResult.Success)
                return markResult;

            var markedDrawing = (MarkedDrawing)markResult.Data;
            if(markedDrawing != null)
            {
                var tagningResult = await UploadMarkedDrawing(markedDrawing, 1, 1);
                if (!tagningResult.Success)
                    return tagningResult;
            }

            var mapResult = GetMapDrawingByResponse(taskCreate.TaskId, 400);

            if (!mapResult.Success)
                return mapResult;

            // A map drawing is uploaded only when it has an image; without one it is left in
            // place.
            if (mapResult.Data != null)
            {
                var map = (MapDrawing) mapResult.Data;
                if (map.Image != null)
                {
                    var mapUploadResult = await UploadMapDrawing(map, 1, 1);
                    if (!mapUploadResult.Success)
                        return mapUploadResult;
                }
            }


            // Headers are read by the server CommentId; their upload results are not checked, so a
            // failed header does not stop the task upload.
            var headerResult = SchemeManager.Current.SchemeResponseHeaderFromTaskGet(taskCreate.CommentId);
            if (!headerResult.Success)
            {
                return headerResult;
            }

            if (headerResult.Data != null)
            {
                var headerList = (List<SchemeResponseHeader>) headerResult.Data;
                var count = 1;
                foreach (var header in headerList)
                {
                    //Under done sync alt bliver synced
                    await SchemeHeaderUploadNew(header, count, headerList.Count);

                    count++;
                }
            }

            // Tells the server the task upload is finished, using UploadType.TaskCreated and the
            // task's ServerId.
            await DoneUploading(task.ServerId, UploadType.TaskCreated);

            result.Success = true;
            return result;
        }

        public async Task DoneUploading(int taskId, UploadType uploadType)
        {
            // Forwards to the task service; callers use it as the last step of an upload, after
            // all linked data has been sent.
            await Service.NewDesign.TaskService.Current.DoneUploading(taskId, uploadType);
        }

        public Result ReportCountForTask(int taskId)
        {
            return TaskManager.Current.DocumentationCountForTask(taskId);
        }

        public Result DownloadTaskReport(List<int> idList)
        {
            return Service.TaskService.Current.DownloadReport(idList);
        }

        public async Task<Result> SendTaskReport(ServiceEmailRapport mail)
        {
            var sendResponse = await Service.NewDesign.TaskService.Current.TaskSendRapport(mail);
            return sendResponse;
        }

        public Result TaskCommentsGet(int taskId)
        {
            // Offline returns local comments only.
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                return TaskManager.Current.GetTaskComments(taskId);
            }

            // Online, server comments come first and local comments whose Id is not among them are
            // appended. If the server call fails the method fails, even when local comments exist.
            var comments = new List<TaskComment>();
            var taskResult = Service.TaskService.Current.TaskCommentGet(taskId);
            var localResult = TaskManager.Current.GetTaskComments(taskId);

            if (taskResult.Success)
            {
                comments.AddRange((List<TaskComment>) taskResult.Data);
                if (localResult.Success)
                {
                    foreach (var comment in (List<TaskComment>)localResult.Data)
                    {
                        if (comments.FirstOrDefault(x=>x.Id == comment.Id) == null)
                        {
                            comments.Add(comment);
                        }
                    }
                }
                return new Result {Success = true, Data = comments};
            }

            return new Result {Success = false};
        }

        public Result TaskSchemesGet(int taskId)
        {
            return SchemeManager.Current.SchemeResponseHeaderFromTaskGet(taskId);
        }

        public Result TaskCommentSchemesGet(int commentId)
        {
            return SchemeManager.Current.SchemeResponseHeaderFromTaskCommentGet(commentId);
        }

        public Result TaskReadyForSyncForResponse(int responseId)
        {
            return TaskManager.Current.TaskReadyForSyncForResponse(responseId);
        }

        public Result TaskListGet(int projectId, int menuItemId)
        {
            return TaskManager.Current.TaskListGet(projectId, menuItemId);
        }

        public Result TaskCommentCreate(TaskComment comment)
        {
            // New comments start at status 1 with the current time.
            comment.Datetime = DateTime.Now;
            comment.Status = 1;

            return TaskManager.Current.TaskCommentCreate(comment);
        }

        public Result TaskCommentDelete(int commentId)
        {
            return TaskManager.Current.TaskCommentDelete(commentId);
        }

        public Result TaskCommentUpdate(TaskComment comment)
        {
            // Sets status 5 and moves scheme headers tied to the comment to status 3, keeping the
            // same id, before saving.
            comment.Status = 5;

            SchemeManager.Current.SchemeResponseHeaderUpdateTaskCommentStatus(comment.Id, comment.Id, 3);

            return TaskManager.Current.TaskCommentUpdate(comment);
        }

        public Result TaskCommentForSchemeUpdate(TaskComment comment)
        {
            // Sets status 3 and saves the comment without touching its scheme headers.
            comment.Status = 3;

            return TaskManager.Current.TaskCommentUpdate(comment);
        }

        public async Task<Result> TaskCommentUpload(TaskComment comment, int current, int total)
        {
            UploadState us = new UploadState
            {
                NumberOfTypes = total,
                CurrentTypeNumber = current,
                Type = UploadState.FileType.Deviation,
                Procent = 0
            };

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            // The comment is first saved locally at status 5 through TaskCommentUpdate.
            TaskCommentUpdate(comment);

            // The server call runs on a worker thread; a failure returns its result and leaves the
            // comment at status 5.
            var result = await Task.Run(() => { return Service.TaskService.Current.TaskCommentUpload(comment); });
            if (!result.Success)
                return result;

            // Data is expected to hold the new server id as text; int.Parse throws on anything
            // else.
            comment.ServerId = int.Parse(result.Data.ToString());
            comment.Status = 10;
            TaskManager.Current.TaskCommentUpdate(comment);

            // Scheme headers move from the local comment id to the server id with status 5.
            SchemeManager.Current.SchemeResponseHeaderUpdateTaskCommentStatus(comment.Id, comment.ServerId, 5);

            var reportsResult = TaskManager.Current.DocumentationGetForTaskComment(comment.ServerId);

            us.Procent = 100;

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            if (reportsResult.Success)
            {
                var docList =
                    (List<Documentation>) reportsResult.Data;

                var count = 1;
                foreach (var report in docList)
                {
                    var imageCountResult = DocumentationMediaCountByType(report.Id, "image");
                    var soundCountResult = DocumentationMediaCountByType(report.Id, "sound");
                    var textCountResult = DocumentationMediaCountByType(report.Id, "text");

                    // Each documentation is pointed at the comment's server id and task before
                    // upload and deleted locally only after success. Failures do not stop the
                    // loop, and documentation without media is uploaded too.
                    report.TaskCommentId = comment.ServerId;
                    report.TaskId = comment.TaskId;
                    report.ResponseId = 0;

                    var uploadReportresult = await DocumentationHelper.Current.DocumentationUploadNew(
                        report, (int) imageCountResult.Data,
                        (int) soundCountResult.Data, (int) textCountResult.Data, count, docList.Count);

                    if (uploadReportresult.Success)
                    {
                        DocumentationManager.Current.DocumentationDelete(report.Id);
                    }

                    count++;
                }
            }

            // The local comment and its task row are deleted whether or not every documentation
            // uploaded.
            TaskManager.Current.DeleteComment(comment);
            TaskManager.Current.TaskDelete(comment.TaskId);

            // Headers are found by the comment's server id, to which they were moved above.
            var resultHeaders = SchemeManager.Current.SchemeResponseHeaderFromTaskCommentGet(comment.ServerId);
            if (!resultHeaders.Success)
            {
                return resultHeaders;
            }

            if (resultHeaders.Data != null)
            {
                var headerList = (List<SchemeResponseHeader>) resultHeaders.Data;
                var count = 1;
                foreach (var header in headerList)
                {
                    //Under done sync alt bliver synced
                    var response = await SchemeHeaderUploadNew(header, count, headerList.Count);

                    count++;
                }
            }

            // The value returned is the server call's result from above; the later header uploads
            // do not change it.
            await DoneUploading(comment.ServerId, UploadType.StatusChanged);

            return result;
        }

        public async Task<List<TaskStatus>> TaskStatusGetByMenuItemIdAsync(int menuItemId)
        {
            // Async variant of TaskStatusGetByMenuItemId, reading the same statuses through
            // TaskManager.
            var businessList = await TaskManager.Current.TaskStatusGetAsync(menuItemId);
            return businessList;
        }

        public List<TaskStatus> TaskStatusGetByMenuItemId(int menuItemId)
        {
            return TaskManager.Current.TaskStatusGet(menuItemId);
        }

        public TaskStatus TaskStatusGetById(int id)
        {
            return TaskManager.Current.TaskStatusGetById(id);
        }

        public Result TaskStatusSchemeGetByStatusAndProject(int taskStatusId, int masterProjectId)
        {
            return TaskManager.Current.TaskStatusSchemeGetByStatusAndProject(taskStatusId, masterProjectId);
        }

        public Result TaskStatusSchemeGetByStatus(int taskStatusId)
        {
            return TaskManager.Current.TaskStatusSchemeGetByStatus(taskStatusId);
        }

        public async Task<List<MinimalSchemeData>> GetMinimalSchemeData(int projectId, int menuItemId)
        {
            // Offline, schemes come from the local store and each gets its local predefined
            // checkpoint count.
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                var minimalList = await SchemeManager.Current.GetMinimalSchemeData(projectId, menuItemId);
                for (var i = 0; i < minimalList.Count; i++)
                {
                    var data = minimalList[i];

                    //Will return tuple(awaiting, overdue)

                    var checkPointsCount =
                        await PredefinedCheckpointManager.GetPredefinedCountAsync(projectId, data.Id);
                    // Only the first element of the returned counts is used for the scheme.
                    data.PredefinedCheckPointsCount = checkPointsCount[0];

                    // Written back by index so the change is kept whether MinimalSchemeData is a
                    // class or a struct.
                    minimalList[i] = data;
                }

                return minimalList;
            }

            // Online, counts come from the server and are reduced by locally answered checkpoints
            // not yet uploaded; a null or empty online list falls back to the local path below.
            var onlineList = await Service.NewDesign.SchemeService.Current.GetMinimalSchemeData(projectId, menuItemId);
            //When online handle amount - local upload might take a while.
            if (onlineList != null && onlineList.Any())
            {
                for (var i = 0; i < onlineList.Count; i++)
                {
                    var minimalData = onlineList[i];
                    
                    //Using awaiting as readability.
                    var (awaiting, overdue) = minimalData.PredefinedCheckPointsCount;


                    // Both local counts use sub-project 0 and drawing 0, so they cover the whole
                    // scheme in the project.
                    var localAwaiting = await SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, minimalData.Id, 0,
                        SchemeManager.PredefinedType.InTime);

                    var localOverdue = await SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, minimalData.Id, 0,
                        SchemeManager.PredefinedType.Overdue);
                    
                    // Example: the server reports (5, 2) and 1 awaiting and 1 overdue are answered
                    // locally, giving (4, 1).
                    minimalData.PredefinedCheckPointsCount = (awaiting-localAwaiting, overdue-localOverdue);
                    
                    onlineList[i] = minimalData;
                }
            }
            else
            {
                var minimalList = await SchemeManager.Current.GetMinimalSchemeData(projectId, menuItemId);
                for (var i = 0; i < minimalList.Count; i++)
                {
                    var data = minimalList[i];

                    //Will return tuple(awaiting, overdue)
                    var checkPointsCount =
                        await PredefinedCheckpointManager.GetPredefinedCountAsync(projectId, data.Id);
                    data.PredefinedCheckPointsCount = checkPointsCount[0];

                    minimalList[i] = data;
                }

                return minimalList;
            }

            //Data empty except a few fields
            return onlineList;
        }


        //Schemes
        public async Task<Scheme> GetSchemeById(int schemeId, int masterProjectId)
        {
            // Offline reads run on a worker thread.
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                var s = await Task.Run(() => SchemeManager.Current.GetSchemeById(schemeId));
                return s;
            }
            var scheme = await Service.NewDesign.SchemeService.Current.GetSchemeById(schemeId, masterProjectId);
            // Online, a scheme with ProductId 0 or below is also saved locally without project
            // links; schemes with a ProductId are returned without saving.
            if (scheme != null && scheme.ProductId <= 0)
                    await Task.Run(() => SchemeManager.Current.SchemesSave(new List<Scheme> { scheme }, new List<SchemeProject>(), false));
            return scheme;
        }

        public async Task<Result> GetSchemes(int projectId, int menuItemId)
        {
            Result result = null;
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                // Offline, when the project has no schemes, the selected project's master project
                // is tried; SelectedProject must then be set.
                result = SchemeManager.Current.SchemesByProjectIdGet(projectId, menuItemId);
                if ((result.Data as List<Scheme>).Count == 0)
                {
                    result = SchemeManager.Current.SchemesByProjectIdGet(NewDesign.ProjectModel.Current.SelectedProject.MasterProjectId, menuItemId);
                }
            }
            else
            {
                result = await Service.NewDesign.SchemeService.Current.SchemeByProjectIdGet(menuItemId, projectId);

                if (result.Success)
                {
                    //Reset and save old data
                    var list = (List<Scheme>)result.Data;
                    // The online list is saved with project links whose OrderBy is each scheme's
                    // position in the server list: 1, 2, 3 and so on.
                    var schemeProjectList = new List<SchemeProject>();
                    var count = 1;
                    foreach (var s in list)
                    {
                        schemeProjectList.Add(new SchemeProject
                        {
                            ProjectId = projectId,
                            SchemeId = s.Id,
                            OrderBy = count
                        });
                        count++;
                    }

                    SchemeManager.Current.SchemesSave((List<Scheme>)result.Data, schemeProjectList, false);
                }
                else
                {
                    //If any error occurred, get what is saved locally
                    result = SchemeManager.Current.SchemesByProjectIdGet(projectId, menuItemId);
                }
            }

            return result;
        }

        public async Task<Result> GetSchemeFolders(int projectId, int menuItemId)
        {
            Result result = null;
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                // Follows the same steps as GetSchemes, with identical local reads, online call
                // and saving.
                result = SchemeManager.Current.SchemesByProjectIdGet(projectId, menuItemId);
                if ((result.Data as List<Scheme>).Count == 0)
                {
                    result = SchemeManager.Current.SchemesByProjectIdGet(NewDesign.ProjectModel.Current.SelectedProject.MasterProjectId, menuItemId);
                }
            }
            else
            {
                result = await Service.NewDesign.SchemeService.Current.SchemeByProjectIdGet(menuItemId, projectId);

                if (result.Success)
                {
                    //Reset and save old data
                    var list = (List<Scheme>)result.Data;
                    var schemeProjectList = new List<SchemeProject>();
                    var count = 1;
                    foreach (var s in list)
                    {
                        schemeProjectList.Add(new SchemeProject
                        {
                            ProjectId = projectId,
                            SchemeId = s.Id,
                            OrderBy = count
                        });
                        count++;
                    }

                    SchemeManager.Current.SchemesSave((List<Scheme>)result.Data, schemeProjectList, false);
                }
                else
                {
                    //If any error occurred, get what is saved locally
                    result = SchemeManager.Current.SchemesByProjectIdGet(projectId, menuItemId);
                }
            }

            return result;
        }

        public Result SchemeByProjectIdGet(int schemeTypeId)
        {
            // Uses the selected project's Id and the synchronous Service.SchemeService; otherwise
            // the flow matches GetSchemes.
            var projectId = NewDesign.ProjectModel.Current.SelectedProject.Id;
            Result result = null;
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                result = SchemeManager.Current.SchemesByProjectIdGet(projectId, schemeTypeId);
                if ((result.Data as List<Scheme>).Count == 0)
                {
                    result = SchemeManager.Current.SchemesByProjectIdGet(NewDesign.ProjectModel.Current.SelectedProject.MasterProjectId, schemeTypeId);
                }
            }
            else
            {
                result = Service.SchemeService.Current.SchemeByProjectIdGet(schemeTypeId, projectId);

                if (result.Success)
                {
                    //Reset and save old data
                    var list = (List<Scheme>) result.Data;
                    var schemeProjectList = new List<SchemeProject>();
                    var count = 1;
                    foreach (var s in list)
                    {
                        schemeProjectList.Add(new SchemeProject
                        {
                            ProjectId = projectId,
                            SchemeId = s.Id,
                            OrderBy = count
                        });
                        count++;
                    }

                    SchemeManager.Current.SchemesSave((List<Scheme>) result.Data, schemeProjectList, false);
                }
                else
                {
                    //If any error occurred, get what is saved locally
                    result = SchemeManager.Current.SchemesByProjectIdGet(projectId, schemeTypeId);
                }
            }

            return result;
        }

        public Result SchemeByProjectIdAndFolderGet(int schemeTypeId, int folderId)
        {
            // Same flow as SchemeByProjectIdGet, with every read and the online call narrowed to
            // folderId.
            var projectId = NewDesign.ProjectModel.Current.SelectedProject.Id;
            Result result = null;
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                result = SchemeManager.Current.SchemesByProjectIdAndFolderIdGet(projectId, schemeTypeId, folderId);
                if ((result.Data as List<Scheme>).Count == 0)
                {
                    result = SchemeManager.Current.SchemesByProjectIdAndFolderIdGet(NewDesign.ProjectModel.Current.SelectedProject.MasterProjectId, schemeTypeId, folderId);
                }
            }
            else
            {
                result = Service.SchemeService.Current.SchemeByProjectIdAndFolderIdGet(schemeTypeId, projectId, folderId);

                if (result.Success)
                {
                    //Reset and save old data
                    var list = (List<Scheme>) result.Data;
                    var schemeProjectList = new List<SchemeProject>();
                    var count = 1;
                    foreach (var s in list)
                    {
                        schemeProjectList.Add(new SchemeProject
                        {
                            ProjectId = projectId,
                            SchemeId = s.Id,
                            OrderBy = count
                        });
                        count++;
                    }

                    SchemeManager.Current.SchemesSave((List<Scheme>) result.Data, schemeProjectList, false);
                }
                else
                {
                    //If any error occurred, get what is saved locally
                    result = SchemeManager.Current.SchemesByProjectIdAndFolderIdGet(projectId, schemeTypeId, folderId);
                }
            }

            return result;
        }

        public Result SchemeResponseHeaderCreate(SchemeResponseHeader header)
        {
            // New headers belong to the logged-in user, get the current time and start at status
            // 1.
            header.UserId = LoginHelper.Current.UserId;
            header.Date = DateTime.Now;
            header.StatusId = 1;

            return SchemeManager.Current.SchemeResponseHeaderSave(header);
        }

        public Result ResponseCreate(SchemeQuestionResponse response)
        {
            // New responses start at status 1 with the current time as AnswerDate.
            response.StatusId = 1;
            response.AnswerDate = DateTime.Now;

            return SchemeManager.Current.SchemeQuestionResponseSave(response);
        }

        public Result ResponseDelete(int responseId)
        {
            return SchemeManager.Current.SchemeQuestionResponseDelete(responseId);
        }

        public Result ResponseFromQuestionAndHeaderId(int responseHeaderId, int questionId)
        {
            return SchemeManager.Current.SchemeQuestionResponsesByQuestion(responseHeaderId, questionId);
        }

        public Result ResponseFromId(int responseId)
        {
            return SchemeManager.Current.SchemeQuestionResponseById(responseId);
        }

        public Result ResponseUpdate(SchemeQuestionResponse response)
        {
            // Refreshes AnswerDate and saves with false, leaving StatusId unchanged.
            response.AnswerDate = DateTime.Now;

            return SchemeManager.Current.SchemeQuestionResponseUpdate(response, false);
        }

        public Result SchemeResponseHeaderUpdate(int headerId)
        {
            // Loads the header by local id with server id 0 and hands it to the overload below; a
            // failed load is returned as is.
            var headerResult = SchemeManager.Current.SchemeResponseHeaderGet(headerId, 0);
            if (!headerResult.Success)
            {
                return headerResult;
            }

            return SchemeResponseHeaderUpdate((SchemeResponseHeader) headerResult.Data);
        }

        public Result SchemeResponseHeaderGet(int headerId)
        {
            return SchemeManager.Current.SchemeResponseHeaderGet(headerId, 0);
        }

        /// <summary>
        /// Update the response header by itself - used when user wants to change setting that have no effect on the upload.
        /// </summary>
        public Result SchemeResponseHeaderUpdateOnlyHeader(SchemeResponseHeader header)
        {
            // Passes false for both flags, unlike SchemeResponseHeaderUpdate, which passes true as
            // the second flag.
            return SchemeManager.Current.SchemeResponseHeaderUpdate(header, false, false);
        }

        public Result SchemeResponseHeaderUpdate(SchemeResponseHeader header)
        {
            // When the scheme is not stored locally the currently selected scheme is used instead,
            // and its questions are compared with this header's responses.
            var scheme = SchemeManager.Current.GetSchemeById(header.SchemeId);
            if (scheme == null)
            {
                scheme = SchemeModel.Current.SelectedScheme;
            }

            var schemeResult = SchemeManager.Current.SchemeQuestionResponsesByHeader(header.Id);

            if (schemeResult.Success)
            {
                var responseList =
                    (List<SchemeQuestionResponse>) schemeResult.Data;

                // A header is complete when every question of the scheme has a response and no
                // response is still at status 1. Example: questions {1, 2, 3} with responses for 1
                // and 3 leave question 2 unanswered, so only the header is saved.
                var unansweredQuestions = scheme.Questions.Select(x => x.Id).Except(responseList.Select(x => x.QuestionId));

                if (!unansweredQuestions.Any() && !responseList.Any(r => r.StatusId == 1))
                {
                    // Headers already at 8 or above keep their status; lower ones become 5.
                    // Documentation, type 1 markings and map drawings for the header are moved
                    // forward as well.
                    if (header.StatusId < 8)
                    {
                        header.StatusId = 5;
                    }
                    foreach (var response in responseList)
                    {
                        DocumentationManager.Current.DocumentationForSchemeUpdate(response.Id);
                    }

                    DrawingManager.Current.UpdateMarkedDrawingStatus(header.Id, header.Id, 1, 3);
                    MapDrawingManager.Current.UpdateStatus(header.Id, header.Id, 1, 3);

                    return SchemeManager.Current.SchemeResponseHeaderUpdate(header, false, true);
                }

                // Incomplete headers are saved with their status unchanged.
                return SchemeManager.Current.SchemeResponseHeaderUpdate(header, false, true);
            }

            return new Result {Success = false};
        }

        public Result SchemeResponseHeaderUpdateSendOrderEmails(int headerId, string toMails)
        {
            // Stores the order mail addresses on the local header;
            // SchemeResponseHeaderSendOrderEmail below sends them through the server instead.
            return SchemeManager.Current.SchemeResponseHeaderUpdateSendTo(headerId, toMails);
        }

        public Result SchemeResponseHeaderSendOrderEmail(int headerId, string toMails)
        {
            return Service.SchemeService.Current.SendOrderEmail(headerId, toMails);
        }


        /// <summary>
        /// TaskOnlyMode only updates the status if all questions are answered
        /// </summary>
        public Result SchemeResponseHeaderUpdateOnTask(int headerId)
        {
            // Loads the header by local id and hands it to the overload below.
            var headerResult = SchemeManager.Current.SchemeResponseHeaderGet(headerId, 0);
            if (headerResult.Success)
            {
                return SchemeResponseHeaderUpdateOnTask((SchemeResponseHeader) headerResult.Data);
            }

            return headerResult;
        }

        /// <summary>
        /// TaskOnlyMode only updates the status if all questions are answered
        /// </summary>
        public Result SchemeResponseHeaderUpdateOnTask(SchemeResponseHeader header)
        {
            // Counts the scheme's questions in the local store; a failed count returns failure
            // without touching the header.
            var schemeResult = SchemeManager.Current.CountQuestionsOnScheme(header.SchemeId);
            if (!schemeResult.Success)
            {
                return new Result {Success = false};
            }

            var questionCount = (int) schemeResult.Data;

            var responseResult = SchemeManager.Current.SchemeQuestionResponsesByHeader(header.Id);
            if (responseResult.Success)
            {
                var responseList = (List<SchemeQuestionResponse>) responseResult.Data;
                // The header reaches status 2 only when the response count equals the question
                // count and no response is at status 1. Example: 4 questions with 4 responses none
                // at 1 gives status 2; 3 responses gives Success false and nothing is saved.
                if (responseList.Count == questionCount)
                {
                    if (!responseList.Any(r => r.StatusId == 1))
                    {
                        header.StatusId = 2;

                        foreach (var response in responseList)
                        {
                            DocumentationManager.Current.DocumentationForSchemeUpdate(response.Id);
                        }

                        DrawingManager.Current.UpdateMarkedDrawingStatus(header.Id, header.Id, 1, 3);
                        MapDrawingManager.Current.UpdateStatus(header.Id, header.Id, 1, 3);

                        return SchemeManager.Current.SchemeResponseHeaderUpdate(header, false, true);
                    }
                }
            }

            //When not all questions are answered the scheme should not be uploaded yet.
            return new Result {Success = false};
        }

        public Result SchemeResponseHeaderDelete(int headerId)
        {
            return SchemeManager.Current.SchemeResponseHeaderDelete(headerId);
        }

        public Result SchemeQuestionResponseHeaderDelete(int responseId)
        {
            return SchemeManager.Current.SchemeQuestionResponseDelete(responseId);
        }

        public Result SchemeResponseHeadersDeleteForTaskComment(int taskCommentId)
        {
            return SchemeManager.Current.SchemeResponseHeadersDeleteForTaskComment(taskCommentId);
        }


        public Result SchemeResponseClear(int responseHeaderId)
        {
            // Documentation for the header is deleted first, then the header; markings, map
            // drawings and tasks linked to its responses are deleted only if the header delete
            // succeeded.
            var docResult = DocumentationManager.Current.DocumentationGetForScheme(responseHeaderId);
            if (docResult.Success)
            {
                var docList = (List<Documentation>) docResult.Data;
                foreach (var doc in docList)
                {
                    DocumentationManager.Current.DocumentationDelete(doc.Id);
                }
            }

            var deleteResult = SchemeManager.Current.SchemeResponseHeaderDelete(responseHeaderId);

            if (deleteResult.Success)
            {
                //Delete Markings
                DrawingManager.Current.DeleteMarkedDrawingByResponse(responseHeaderId, 1);
                MapDrawingManager.Current.DeleteByResponse(responseHeaderId, 1);
                
                //Slet eventuelle tasks der er lukket igen i forbindelse med skemaet.
                var responseList =
                    (List<SchemeQuestionResponse>) SchemeManager.Current.SchemeQuestionResponsesByHeader(responseHeaderId)
                        .Data;

                // Each response's linked tasks are deleted through DeleteTaskByResponse.
                foreach (var response in responseList)
                {
                    TaskManager.Current.DeleteTaskByResponse(response.Id);
                }
            }

            return deleteResult;
        }

        public Result SchemeResponsePartClearLastChanges(int headerServerId)
        {
            // Removes only responses at status 3 for the given header, together with their
            // documentation; others are kept and the result is always Success.
            var responseList =
                (List<SchemeQuestionResponse>) SchemeManager.Current.SchemeQuestionResponsesByHeader(headerServerId)
                    .Data;
            foreach (var response in responseList.Where(x => x.StatusId == 3))
            {
                DocumentationManager.Current.DocumentationDeleteFromSchemeQuestion(response.Id);
                SchemeManager.Current.SchemeQuestionResponseDelete(response.Id);
            }

            return new Result {Success = true};
        }


        /// <summary>
        /// Loads responseheaders where headerStatus not is 10.
        /// </summary>
        public async Task<Result> GetSchemeResponseHeadersInProgress(int projectId, int schemeTypeId, List<int> schemeIds = null)
        {
            // Starts from the local headers for the project and scheme type; a null schemeIds
            // becomes an empty list.
            Result result = SchemeManager.Current.GetSchemeResponseHeaderBySchemeType(projectId, schemeTypeId, schemeIds ?? new List<int>());

            if (!result.Success)
            {
                return result;
            }

            // Online, the server's unfinished headers are merged in and the local list is
            // rewritten; any exception in this step is swallowed and the local list is returned as
            // it was.
            if (!SettingsHelper.Current.OfflineModeEnabled)
            {
                try
                {
                    var onlineResult = await Service.NewDesign.SchemeService.Current.ResponseHeaderGetNotDone(schemeTypeId, projectId);
                    if (onlineResult.Success)
                    {
                        var resultList = (List<SchemeResponseHeader>) result.Data;
                        var dataList = (List<SchemeResponseHeader>) onlineResult.Data;

                        foreach (var srh in dataList)
                        {
                            // Each server header gets ServerId equal to its Id and status 8, and
                            // is saved locally when no local copy exists; its responses get
                            // ServerId from their Id and status 9.
                            srh.ServerId = srh.Id;
                            srh.StatusId = 8;

                            var localHeader = SchemeManager.Current.SchemeResponseHeaderGet(srh.Id, srh.ServerId).Data as SchemeResponseHeader;
                            if(localHeader == null)
                                SchemeManager.Current.SchemeResponseHeaderSave(srh);

                            foreach (var response in srh.Questions)
                            {
                                response.ServerId = response.Id;
                                response.StatusId = 9;
                            }

                            //Hvis den findes
                            var localHeaderToBeUploaded = resultList.FirstOrDefault(x => x.ServerId == srh.ServerId);

                            // When a local header has the same ServerId, server responses for
                            // questions it has not answered are saved and appended. The server
                            // header then takes the local responses and local Id, and the local
                            // entry is removed so it is not listed twice.
                            if (localHeaderToBeUploaded != null)
                            {
                                var questionServerIds =
                                    localHeaderToBeUploaded.Questions.Select(x => x.QuestionId).ToList();
                                var newQuestions = srh.Questions.Where(x => !questionServerIds.Contains(x.QuestionId)).ToList();

                                SchemeManager.Current.SchemeQuestionResponseSave(newQuestions);

                                localHeaderToBeUploaded.Questions.AddRange(newQuestions);

                                srh.Questions = localHeaderToBeUploaded.Questions;

                                srh.Id = localHeaderToBeUploaded.Id;
                                resultList.Remove(localHeaderToBeUploaded);
                            }
                        }

                        // Local headers left at status 8 have no server counterpart any more;
                        // their responses below 9 are uploaded and the header is deleted locally.
                        foreach (var res in resultList.Where( x => x.StatusId == 8))
                        {
                            var toUpload = res.Questions.Where(x => x.StatusId < 9);

                            var count = 1;
                            foreach (var question in toUpload)
                            {
                                await SchemeQuestionResponseUploadNew(question, count, toUpload.Count());
                                count++;
                            }

                            //Delete responseheader baseret på den lokale id.
                            SchemeManager.Current.SchemeResponseHeaderDelete(res.Id);
                        }

                        // Example: local A (status 8, unmatched) and B (status 1) with server
                        // header S give B followed by S.
                        resultList = resultList.Where(x => x.StatusId != 8).ToList();
                        resultList.AddRange(dataList);

                        result.Data = resultList;
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        public Result GetSchemeLatestResponseDate(int[] schemeIds, int projectId)
        {
            var latestDate = Service.SchemeService.Current.PostLatestResponseDate(schemeIds, projectId);
            return latestDate;
        }

        public async Task<Result> SchemeResponseHeaderDeleteOnServer(SchemeResponseHeader header)
        {
            // The local header, its documentation and linked records are cleared only after the
            // server delete succeeds.
            var result = await Service.NewDesign.SchemeService.Current.ResponseHeaderDelete(header.ServerId);
            if (result.Success)
            {
                SchemeResponseClear(header.Id);
            }

            return result;
        }

        public Result GetSchemeResponseQuestions(SchemeResponseHeader header)
        {
            // Uses ServerId when it is above 0, otherwise the local Id.
            return
                SchemeManager.Current.SchemeQuestionResponsesByHeader(header.ServerId > 0 ? header.ServerId : header.Id);
        }

        public async Task<Result> SchemeHeaderUpload(SchemeResponseHeader header, int current, int total)
        {
            // Kept as a named wrapper; it forwards to SchemeHeaderUploadNew with forceRemove
            // false.
            var result = await SchemeHeaderUploadNew(header, current, total);
            return result;
        }

        public async Task<Result> SchemeHeaderUploadNew(int headerId, int current, int total, int serverId = 0)
        {
            // Loads the header by local id and server id and uploads it; a failed load is returned
            // as is.
            var getHeaderResult = SchemeManager.Current.SchemeResponseHeaderGet(headerId, serverId);
            if (getHeaderResult.Success)
            {
                var uploadResult = await SchemeHeaderUploadNew((SchemeResponseHeader)getHeaderResult.Data, current, total);
                return uploadResult;
            }

            return getHeaderResult;
        }

        public async Task<Result> SchemeHeaderUploadNew(SchemeResponseHeader header, int current, int total, bool forceRemove = false)
        {
            // Any exception is written to the console and turned into a new Result with no fields
            // set.
            try
            {
                var resultId = -1;

                UploadState us = new UploadState
                {
                    NumberOfTypes = total,
                    CurrentTypeNumber = current,
                    Type = UploadState.FileType.Scheme,
                    Procent = 0
                };

                // Progress starts at 0 for this header and is raised again at 100 once responses,
                // markings and signatures are sent.
                OnChunk?.Invoke(us);
                //Post header
                if (header.StatusId < 10)
                {
                    // Status picks the branch: 7 posts the header as not done and moves it to 8; 8
                    // only moves it to 9 locally; any other value below 10 posts it as done and
                    // moves it to 10. At 10 or above posting is skipped and the responses are
                    // handled next.
                    if (header.StatusId == 7)
                    {
                        header.Done = false;

                        //createFromNew
                        var responseHeaderPostResult =
                            await Service.NewDesign.SchemeService.Current.PostResponseHeader(header);
                        if (responseHeaderPostResult.Success)
                        {
                            // On success the server id is stored and the header saved, and
                            // markings and map drawings move from the local to the server id; with
                            // forceRemove the header goes on to status 9 at once.
                            header.StatusId = 8;
                            header.ServerId = Convert.ToInt32(responseHeaderPostResult.Data);
                            resultId = header.ServerId;
                            SchemeManager.Current.SchemeResponseHeaderUpdate(header, true);

                            //Update TaskStatus.
                            DrawingManager.Current.UpdateMarkedDrawingStatus(header.Id, header.ServerId, 1, 5);
                            MapDrawingManager.Current.UpdateStatus(header.Id, header.ServerId, 1, 5);

                            if (forceRemove)
                            {
                                header.StatusId = 9;
                                SchemeManager.Current.SchemeResponseHeaderUpdate(header);
                            }
                        }
                        else
                        {
                            return responseHeaderPostResult;
                        }
                    }
                    else if (header.StatusId == 8)
                    {
                        // No server call is made here; markings are moved to the server id, map
                        // drawings are not.
                        header.StatusId = 9;
                        SchemeManager.Current.SchemeResponseHeaderUpdate(header);

                        //Update TaskStatus.
                        DrawingManager.Current.UpdateMarkedDrawingStatus(header.Id, header.ServerId, 1, 5);
                    }
                    else
                    {
                        header.Done = true;
                        var resultUpload = await Service.NewDesign.SchemeService.Current.PostResponseHeader(header);
                        if (resultUpload.Success)
                        {
                            header.StatusId = 10;
                            header.ServerId = Convert.ToInt32(resultUpload.Data);
                            // Responses held on the header get the server id as HeaderId before
                            // the header is saved.
                            foreach (var q in header.Questions)
                            {
                                q.HeaderId = header.ServerId;
                            }
                            resultId = header.ServerId;
                            SchemeManager.Current.SchemeResponseHeaderUpdate(header);

                            //Update TaskStatus.
                            DrawingManager.Current.UpdateMarkedDrawingStatus(header.Id, header.ServerId, 1, 5);
                            MapDrawingManager.Current.UpdateStatus(header.Id, header.ServerId, 1, 5);
                        }
                        else
                        {
                            return resultUpload;
                        }
                    }
                }

                var responseList = new List<SchemeQuestionResponse>();
                //Preload responses
                if (header.ServerId > 0)
                {
                    // Responses are collected under the server id when there is one, and below
                    // under the local id.
                    var serverResponses = SchemeManager.Current.SchemeQuestionResponsesByHeaderNoResult(header.ServerId);
                    if (serverResponses != null && serverResponses.Count > 0)
                    {
                        responseList.AddRange(serverResponses);
                    }
                }

                // The local-id lookup is skipped when both ids are equal, so the same rows are not
                // added twice.
                if (header.ServerId != header.Id)
                {
                    var responses = SchemeManager.Current.SchemeQuestionResponsesByHeaderNoResult(header.Id);
                    if (responses != null && responses.Count > 0)
                    {
                        responseList.AddRange(responses);
                    }
                }


                // With no responses at all the upload stops here with Success false and the empty
                // list as Data, before markings, signatures or closing are handled.
                if (responseList.Count == 0)
                {
                    return new Result {Data = responseList, Success = false};
                }

                var list = responseList;

                if (list.Count == 0 && header.Questions != null)
                {
                    list = header.Questions;
                }

                // Only responses with a non-zero status below 9 are sent; 0, 9 and above are
                // skipped.
                var toUpload = list.Where(x => x.StatusId < 9 && x.StatusId != 0).ToList();

                //Upload responses to the header
                var count = 1;
                foreach (var response in toUpload)
                {
                    var question = SchemeManager.Current.GetQuestionFromId(response.QuestionId);
                    if (question != null)
                    {
                        //Elevformular registreringsudstyr
                        //Spørgsmål som indeholder svar som indeholder et regsitreringsudstyr skal tjekke udstyret.
                        if (question.AnswerType == SchemeQuestion.AnswerTypeEnum.ChooseEquipment)
                        {
                            response.Value = response.Value;
                        }

                        //Belysningsformular pr lokalitet registreringsudstyr
                        else if (question.AnswerType == SchemeQuestion.AnswerTypeEnum.RegisterEquipment)
                        {
                            //Parse ID's. Register the equipment and exchange the ID for the newly created registrationequipment.
                            int.TryParse(response.Value, out int equipmentId);
                            // A value that does not parse gives id 0. When GetEquipment finds the
                            // equipment, it is created on the server and the response value
                            // becomes the returned id as text.
                            var equipment = ProductManager.Current.GetEquipment(equipmentId);
                            if (equipment != null)
                            {
                                var equipmentResult = await EquipmentService.Current.CreateEquipment(equipment, 0);
                                response.Value = "" + equipmentResult.Data;
                            }
                        }
                    }

                    // Each response gets the header's ServerId before upload; the upload's result
                    // is not checked here.
                    response.HeaderId = header.ServerId;
                    await SchemeQuestionResponseUploadNew(response, count, toUpload.Count);

                    count++;
                }

                //upload tagning
                var markResult = GetMarkedDrawingByResponse(header.ServerId, 1);
                // Markings and map drawings are looked up by server id with type 1; a failed
                // lookup or upload ends the method with that result.
                if (!markResult.Success)
                    return markResult;
                var markedDrawing = (MarkedDrawing)markResult.Data;
                if (!(markedDrawing is null))
                {
                    var tagningResult = await UploadMarkedDrawing(markedDrawing, 1, 1);
                    if (!tagningResult.Success)
                        return tagningResult;
                }

                var mapResult = GetMapDrawingByResponse(header.ServerId, 1);
                if (!mapResult.Success)
                    return mapResult;

                if (mapResult.Data != null)
                {
                    var map = (MapDrawing) mapResult.Data;
                    if (map.Image != null)
                    {
                        var mapUploadResult = await UploadMapDrawing(map, 1, 1);
                        if (!mapUploadResult.Success)
                            return mapUploadResult;
                    }
                }

                var signatures = SchemeManager.Current.GetSignaturesOnSchemeResponse(header.Id);

                foreach (var signature in signatures)
                {
                    // Each signature points at the server id for the upload and is set back to the
                    // local header id before the local delete; signatures that fail to upload stay
                    // stored.
                    signature.SchemeResponseHeaderId = header.ServerId;
                    // Upload given signature
                    bool savedSignature = await SignatureViewModel.Current.SaveSignatureOnline(signature, us);
                    if (savedSignature)
                    {
                        signature.SchemeResponseHeaderId = header.Id;
                        SignatureViewModel.Current.DeleteSignature(signature);
                    }
                }

                //Use sendTo

                Service.SchemeService.Current.DoneUploadingResponses(header.ServerId, header.SendOrderToEmails);
                us.Procent = 100;

                // Progress reaches 100 after responses, markings, signatures and the
                // DoneUploadingResponses call, whose result is not checked.
                OnChunk?.Invoke(us);

                // With forceRemove the partial delete runs and its result is returned, skipping
                // the close step.
                if (forceRemove)
                {
                    //used on autosync

                    //Ingen periodesvar må slettes ved syncToServer den slettes i forbindelse med lukketop

                    return SchemeManager.Current.SchemeResponseHeaderPartialDeleteDoneSync(header.Id);
                }

                if (header.StatusId == 9)
                {
                    // Headers at status 9 are closed on the server and then partially deleted; if
                    // closing fails the method still reports success with resultId.
                    var questionCount = (int) SchemeManager.Current.CountQuestionsOnScheme(header.SchemeId).Data;
                    var headerCreateResult = Service.SchemeService.Current.ResponseHeaderClose(header.ServerId);
                    if (headerCreateResult.Success)
                    {
                        return SchemeManager.Current.SchemeResponseHeaderPartialDeleteDoneSync(header.Id);
                    }

                    return new Result {Success = true, Data = resultId};
                }

                // Other headers are removed by the full done-sync delete; resultId stays -1 when
                // no post happened in this call.
                SchemeManager.Current.SchemeResponseHeaderDeleteDoneSync(header.Id);

                return new Result {Success = true, Data = resultId};
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
                return new Result();
            }
        }

        //ChangesSchemeResponseHeader
        public Result SchemeQuestionResponseUploadPartScheme(SchemeResponseHeader responseHeader)
        {
            // Runs the completeness update first; only when it succeeds are responses read by the
            // header's server id and uploaded.
            var headerResult = Current.SchemeResponseHeaderUpdate(responseHeader);

            if (headerResult.Success)
            {
                var result = SchemeManager.Current.SchemeQuestionResponsesByHeader(responseHeader.ServerId);
                
                if (!result.Success)
                {
                    return result;
                }

                var responseList =
                    (List<SchemeQuestionResponse>) result.Data;

                // Responses below status 9 are uploaded one by one in list order.
                var orderList = responseList.Where(x => x.StatusId < 9);

                var count = 1;

                var signatures = SchemeManager.Current.GetSignaturesOnSchemeResponse(responseHeader.Id);

                foreach (var signature in signatures)
                {
                    signature.SchemeResponseHeaderId = responseHeader.ServerId;
                    // This blocks on the async signature upload. The response uploads below are
                    // also waited for, and the first failure is returned.
                    bool savedSignature = SignatureViewModel.Current.SaveSignatureOnline(signature, new UploadState()).Result;
                    if (savedSignature)
                    {
                        signature.SchemeResponseHeaderId = responseHeader.Id;
                        SignatureViewModel.Current.DeleteSignature(signature);
                    }
                }

                foreach (var response in orderList)
                {
                    var uploadResult = Task.Run(() => SchemeQuestionResponseUploadNew(response, count, orderList.Count())).Result;
                    if (!uploadResult.Success)
                        return uploadResult;
                    count++;
                }
            }

            return new Result {Success = true};
        }

        public async Task<Result> SchemeQuestionResponseUploadNew(SchemeQuestionResponse response, int current, int total)
        {
            UploadState us = new UploadState
            {
                NumberOfTypes = total,
                CurrentTypeNumber = current,
                Type = UploadState.FileType.SchemeResponse,
                Procent = 0
            };

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            Result responseResult = null;
            
            // The server id from before the post is kept so documentation stored under it, or
            // under ClientId when it was 0, can be moved to the new id.
            var oldServerId = response.ServerId;
            
            // Responses at 10 or above are not posted again; their documentation is still handled,
            // and the method returns Success false because responseResult stays null.
            if (response.StatusId < 10)
            {
                responseResult =
                    await Service.NewDesign.SchemeService.Current.PostResponse(response);

                if (responseResult.Success)
                {
                    // A posted response at 8 becomes 9; any other becomes 10.
                    if (response.StatusId == 8)
                    {
                        response.StatusId = 9;
                    }
                    else
                    {
                        response.StatusId = 10;
                    }

                    // The server answers with a JSON object mapping local ids to server ids:
                    // {"12": 345} gives ServerId 345 for response 12. A missing key throws
                    // KeyNotFoundException.
                    Dictionary<int, int> dict =
                        JsonConvert.DeserializeObject<Dictionary<int, int>>(responseResult.Data.ToString());
                    response.ServerId = dict[response.Id];
                }
                else
                {
                    return responseResult;
                }
            }

            DocumentationManager.Current.DocumentationForSchemeUpdate(oldServerId != 0 ? oldServerId : response.ClientId, response.ServerId);

            // Documentation is looked up by the new server id first and, when none is found, by
            // the local id.
            var docList = DocumentationManager.Current.GetDocumentationForScheme(response.ServerId);
            
            if (!docList.Any())
            {
                docList = DocumentationManager.Current.GetDocumentationForScheme(response.Id);
            }

            if (docList.Count > 0)
            {
                var count = 1;
                foreach (var report in docList)
                {
                    var imageCountResult = DocumentationMediaCountByType(report.Id, "image");
                    var soundCountResult = DocumentationMediaCountByType(report.Id, "sound");
                    var textCountResult = DocumentationMediaCountByType(report.Id, "text");
                    var drawingCountResult = DrawingManager.Current.GetMarkedDrawingByResponse(report.Id, 100);
                    


                    // Documentation with no image, sound or text and no type 100 marking is
                    // deleted without upload; the rest gets the response's server id, is uploaded,
                    // and is deleted locally on success.
                    if ((int) imageCountResult.Data + (int) soundCountResult.Data + (int) textCountResult.Data == 0
                        && drawingCountResult.Data == null)
                    {
                        DocumentationManager.Current.DocumentationDelete(report.Id);
                        count++;
                    }
                    else
                    {
                        report.ResponseId = response.ServerId;
                        var reportResult = await DocumentationHelper.Current.DocumentationUploadNew(report,
                            (int)imageCountResult.Data,
                            (int)soundCountResult.Data, (int)textCountResult.Data, count, docList.Count);

                        if (reportResult.Success)
                        {
                            DocumentationManager.Current.DocumentationDelete(report.Id);
                        }

                        count++;
                    }
                }
            }

            // Only after a post, tasks waiting on this response get its server id and are uploaded
            // through TaskUpload with the same progress position.
            if (responseResult != null)
            {
                var taskResult =
                    (List<Model.Task>) TaskManager.Current.TaskReadyForSyncForResponse(response.Id, false).Data;
                foreach (var task in taskResult)
                {
                    task.SchemeResponseId = response.ServerId;
                    var updateResult = TaskManager.Current.TaskUpdate(task);
                    if (updateResult.Success)
                    {
                        await TaskUpload(true, task, current, total);
                    }
                }
            }

            if (responseResult == null)
            {
                responseResult = new Result {Success = false};
            }

            us.Procent = 100;

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            if (responseResult.Success)
            {
                // The local response row is deleted only after a successful post.
                SchemeManager.Current.SchemeQuestionResponseDelete(response.Id);
            }

            return responseResult;
        }

        public Result SchemeQuestionResponseFromServerReady(int headerId, bool uploadNow)
        {
            // Sets every response of the header to status 5; the single & evaluates both operands,
            // and with uploadNow the responses are read again and that read's result is returned
            // instead.
            var result = SchemeManager.Current.SchemeQuestionResponseStatusUpdate(headerId, 5);

            if (result.Success & uploadNow)
            {
                result = SchemeManager.Current.SchemeQuestionResponsesByHeader(headerId);
                if (result.Success)
                {
                    var responseList =
                        (List<SchemeQuestionResponse>) result.Data;

                    var count = 1;
                    foreach (var response in responseList)
                    {
                        if (response.StatusId != 10)
                            count++;
                    }
                }
            }

            return result;
        }

        public Result SchemeCloseHeader(int serverId)
        {
            // Closes the header on the server by its server id; nothing is changed locally here.
            return Service.SchemeService.Current.ResponseHeaderClose(serverId);
        }

        public async Task<Result> SchemeGetMyForShow(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            var result = await Service.NewDesign.SchemeService.Current.SchemeResponseGetMy(menuItemId, projectId, from, to,schemeId);
            return result;
        }

        public async Task<Result> SchemeGetAllForShow(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            var result = await Service.NewDesign.SchemeService.Current.SchemeResponseGetAll(menuItemId, projectId, from, to,schemeId);
            return result;
        }

        public async Task<Result> SchemeLoadOnlineResponse(SchemeResponseHeaderMinimal srhm)
        {
            // The server is told whether the scheme exists locally. When it does, the local scheme
            // is attached to the returned edit data, and a null payload turns the result into a
            // failure.
            var scheme = SchemeManager.Current.GetSchemeById(srhm.SchemeId);
            var hasScheme = scheme != null;
            var result = await Service.NewDesign.SchemeService.Current.GetResponseForEdit(srhm.HeaderId, hasScheme);
            
            if (result.Success & hasScheme)
            {
                var responseForEdit = (SchemeResponseForEdit) result.Data;
                if (responseForEdit != null)
                {
                    responseForEdit.Scheme = scheme;
                    result.Data = responseForEdit;
                }
                else
                {
                    result.Success = false;
                }
            }

            return result;
        }

        public async Task<Result> DownloadSchemeReport(List<int> idList)
        {
            var result = await Service.NewDesign.SchemeService.Current.DownloadReport(idList);
            return result;
        }

        public async Task<Result> SendSchemeReport(ServiceEmailRapport mail)
        {
            var sendResponse = await Service.NewDesign.SchemeService.Current.SchemeSendRapport(mail);
            return sendResponse;
        }

        public Result SchemeQuestionSectionGet(int sectionId)
        {
            return SchemeManager.Current.GetSchemeSection(sectionId);
        }

        public Result SchemeFoldersGet()
        {
            return SchemeManager.Current.GetSchemeFolders();
        }

        public List<SchemeFolder> GetSchemeFolders()
        {
            return SchemeManager.Current.GetFolders();
        }

        public List<SchemeFolder> GetSchemeFolders(int parentId)
        {
            return SchemeManager.Current.GetFolders(parentId);
        }

        public Result SchemeFoldersGet(int parentId)
        {
            return SchemeManager.Current.GetSchemeFolders(parentId);
        }

        //ProjectPhrases
        public Result UpdatePhrases(int masterProjectId)
        {
            // Phrases for the master project are replaced only when the server call succeeds; the
            // server result is returned either way.
            var result = PhraseService.Current.GetPhrases(masterProjectId);
            if (result.Success)
            {
                var list = (List<ProjectInputPhrase>) result.Data;
                PhraseManager.Current.PhrasesClear(masterProjectId);
                PhraseManager.Current.PhrasesSave(list);
            }

            return result;
        }

        //Drawing
        public async Task<Result> GetDrawings(DrawingFolder df, int subProjectId)
        {
            // Only the root folder (Id 0) is refreshed: online it is fetched and saved, falling
            // back to local data on failure. Sub-folders always come from the local store.
            if (df.Id == 0)
            {
                Result result = null;
                if (SettingsHelper.Current.OfflineModeEnabled)
                {
                    result = DrawingManager.Current.GetDrawings(df, subProjectId, SchemeModel.Current.SelectedScheme?.Id ?? 0);
                }
                else
                {
                    // ConfigureAwait(false) lets the rest of the method continue off the caller's
                    // context, so callers touching UI state must switch back themselves.
                    var tempResult = await DrawingService.Current.GetDrawings(df.MasterProjectId, subProjectId, SchemeModel.Current.SelectedScheme?.Id ?? 0).ConfigureAwait(false);
                    result = tempResult;
                    if (result.Success)
                    {
                        DrawingManager.Current.SaveFolder((DrawingFolder) result.Data, df.MasterProjectId);
                    }
                    else
                    {
                        result = DrawingManager.Current.GetDrawings(df, subProjectId, SchemeModel.Current.SelectedScheme?.Id ?? 0);
                    }
                }

                return result;
            }

            return DrawingManager.Current.GetDrawings(df, subProjectId, SchemeModel.Current.SelectedScheme?.Id ?? 0);
        }

        public async Task<Result> UpdateDrawings(int masterProjectId, int subProjectId)
        {
            // Offline returns a failure without a message; online saves the fetched root folder on
            // success.
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                return new Result { Success = false };
            }

            var tempResult = await DrawingService.Current.GetDrawings(masterProjectId, subProjectId, SchemeModel.Current.SelectedScheme?.Id ?? 0).ConfigureAwait(false);
            var result = tempResult;
            if (result.Success)
            {
                DrawingManager.Current.SaveFolder((DrawingFolder)result.Data, masterProjectId);
            }

            return result;
        }

        public async Task<Result> GetDrawingData(Drawing drawing, bool skipOfflinemode = false)
        {

            // A drawing that has an image but none loaded is read from the local store.
            if (drawing.HasImage && drawing.Image == null)
            {
                return DrawingManager.Current.GetDrawingData(drawing.UId);
            }

            // Offline without skipOfflinemode, a failure with a fixed message is returned and no
            // download is tried.
            if (SettingsHelper.Current.OfflineModeEnabled && !skipOfflinemode)
            {
                return new Result
                {
                    Success = false,
                    Message = "Tegningen ligger desværre ikke gemt på telefonen, og du er i offlinemode. Gå i onlinemode for at hente tegningen."
                };
            }
            else
            {

                var tempResult = await DrawingService.Current.GetDrawing( drawing.RevId, true);
                var result = tempResult;

                if (result.Success)
                {
                    var data = (byte[])result.Data;
                    // An image is stored only when the payload is non-empty; an empty one turns
                    // the result into a failure with MessageId 111 and "No image".
                    if (data.Length > 0)
                    {
                        DrawingManager.Current.UpdateDrawing(drawing.Id, data);
                    }
                    else
                    {
                        result.Success = false;
                        result.MessageId = 111;
                        result.Message = "No image";
                    }
                }
                return result;
            }
        }

        public async Task<Result> GetDrawingDataAsync(Drawing drawing, bool skipOfflinemode = false)
        {

            // Differs from GetDrawingData only in this check: any drawing with HasImage is read
            // locally, even when Image is already loaded.
            if (drawing.HasImage)
            {
                return DrawingManager.Current.GetDrawingData(drawing.UId);
            }

            if (SettingsHelper.Current.OfflineModeEnabled && !skipOfflinemode)
            {
                return new Result
                {
                    Success = false,
                    Message = "Tegningen ligger desværre ikke gemt på telefonen, og du er i offlinemode. Gå i onlinemode for at hente tegningen."

                };
            }
            else
            {

                var tempResult = await DrawingService.Current.GetDrawing(drawing.RevId, true);
                var result = tempResult;


                if (result.Success)
                {
                    var data = (byte[])result.Data;
                    if (data.Length > 0)
                    {
                        DrawingManager.Current.UpdateDrawing(drawing.Id, data);
                    }
                    else
                    {
                        result.Success = false;
                        result.MessageId = 111;
                        result.Message = "No image";
                    }
                }
                return result;
            }
        }

        public Result GetDrawingsByUId(Guid drawingUId)
        {
            return DrawingManager.Current.GetDrawing(drawingUId);
        }


        //Drawings
        public Result SaveMarkedDrawing(MarkedDrawing markedDrawing, int status = -1)
        {
            // A status of -1, the default, stores the marking at status 1; any other value is used
            // as given.
            markedDrawing.StatusId = status != -1 ? status : 1;
            return DrawingManager.Current.SaveMarkedDrawing(markedDrawing);
        }

        //Drawings
        public void SaveMarkedDrawings(List<MarkedDrawing> markedDrawings, int status = -1)
        {
            // The status, including -1, is passed through unchanged to the manager.
            DrawingManager.Current.SaveMarkedDrawings(markedDrawings, status);
        }

        public Result UpdateMarkedDrawing(MarkedDrawing markedDrawing)
        {
            return DrawingManager.Current.UpdateMarkedDrawing(markedDrawing);
        }

        public async Task<List<PredefinedCheckpoint>> GetPredefinedCheckpoints(int projectId, int schemeId,
            int drawingRevId)
        {
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                // Offline returns the locally stored checkpoints.
                return await PredefinedCheckpointManager.Get(projectId, schemeId, drawingRevId, false);
            }

            var online = await Service.NewDesign.SchemeService.Current.GetPredefinedCheckPoints(projectId, schemeId, drawingRevId);

            //Get locals in time
            var doneHeaders = (await PredefinedCheckpointManager.GetLocallyAnswered(online.Select(x => x.Id).ToList(), true)).Select(y => y.Item2);
            // Server checkpoints answered locally and done get Done set to now. Those answered but
            // not done get Done cleared and the local header id (Item1), matched through Item2,
            // attached.
            var notDoneHeaders = await PredefinedCheckpointManager.GetLocallyAnswered(online.Select(x => x.Id).ToList(), false);

            online.Where(x => doneHeaders.Contains(x.Id)).ToList().ForEach(x =>
            {
                x.Done = DateTime.Now;
            });

            online.Where(x => notDoneHeaders.Select(y => y.Item2).Contains(x.Id)).ToList().ForEach(x =>
            {
                x.Done = null;
                x.SchemeResponseHeaderId = notDoneHeaders.FirstOrDefault(y => y.Item2 == x.Id).Item1;
            });

            return online;
        }

        public async Task<(int awaiting, int overdue)> GetPredefinedCountForSchemeAndDrawing(int projectId, int schemeId, int drawingRevId)
        {
            // Server counts minus locally answered counts for this drawing: server (6, 1) with 2
            // and 0 local gives (4, 1).
            var result = await Service.NewDesign.SchemeService.Current.GetPredefinedCountForDrawing(projectId, schemeId, drawingRevId);

            var alreadyAwaiting =
                await SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, schemeId, drawingRevId,
                    SchemeManager.PredefinedType.InTime);
            var alreadyOverDue =
                await SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, schemeId, drawingRevId,
                    SchemeManager.PredefinedType.Overdue);
            // Data is unboxed as (int, int), so any other payload type throws
            // InvalidCastException.
            var (onlineAwaiting, onlineOverDue) = ((int, int)) result.Data;

            return (onlineAwaiting-alreadyAwaiting, onlineOverDue-alreadyOverDue);
        }

        public List<Tuple<int, int, int>> GetPredefinedCountFroSchemeAndDrawings(int projectId, int schemeId,
            List<int> drawingRevIds)
        {
            //Returns list of tuple<int, int, int> <awaiting, overdue, drawingRevId or TaskStatusId>
            var result = new List<Tuple<int, int, int>>();
            // Runs synchronously: the server payload is parsed from its JSON text and each local
            // count is waited for through Result.
            var data = JsonConvert.DeserializeObject<List<Tuple<int, int, int>>>(Service.SchemeService.Current
                .GetPredefinedCountForDrawings(projectId, schemeId, drawingRevIds).Data.ToString());

            foreach (var t in data)
            {
                int alreadyAwaiting =
                    SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, schemeId, t.Item3,
                        SchemeManager.PredefinedType.InTime).Result;
                int alreadyOverDue =
                    SchemeManager.Current.GetResponsesWithPredefinedIdCount(projectId, 0, schemeId, t.Item3,
                        SchemeManager.PredefinedType.Overdue).Result;
                (int onlineAwaiting, int onlineOverDue) = (t.Item1, t.Item2);

                // Example: server (3, 2, 17) with 1 awaiting and 2 overdue local gives (2, 0, 17).
                result.Add(new Tuple<int, int, int>(onlineAwaiting - alreadyAwaiting, onlineOverDue - alreadyOverDue, t.Item3));
            }

            return result;
        }

        public async Task<List<MarkedDrawing>> GetMarkedDrawingByResponseIdsAndType(int[] ids, int typeId, bool save = true, bool checkLocal = true)
        {
            var markings = new List<MarkedDrawing>();
            //there could be responses answered the offline-content request.
            if (SettingsHelper.Current.OfflineModeEnabled)
            {
                // Offline returns local markings only.
                var localMarkings =
                    DrawingManager.Current.GetDrawingMarkingsByTaskIdsAndMenuItem(ids, typeId);
                if (localMarkings.Success)
                {
                    markings = localMarkings.Data as List<MarkedDrawing>;
                }
            }
            else
            {
                //Check local markings too. They could be from user-created responses
                if (checkLocal)
                {
                    // Online, local markings are added first when checkLocal is set, then server
                    // markings not already in the list.
                    var localMarkings =
                        DrawingManager.Current.GetDrawingMarkingsByTaskIdsAndMenuItem(ids, typeId);
                    if (localMarkings.Success)
                    {
                        markings.AddRange(localMarkings.Data as List<MarkedDrawing>);
                    }
                }
                    

                var result = await DrawingService.Current.GetDrawingMarkings(ids, typeId);

                if (result != null && result.Success)
                {
                    foreach (var marking in result.Data)
                    {
                        // Contains uses MarkedDrawing's equality, which is reference equality
                        // unless the type overrides Equals.
                        if (!markings.Contains(marking))
                        {
                            markings.Add(marking);
                        }
                    }
                }
            }



            return markings;
        }


        public Result GetMarkedDrawingByResponse(int responseId, int type)
        {
            return DrawingManager.Current.GetMarkedDrawingByResponse(responseId, type);
        }

        public async Task<Result> UploadMarkedDrawing(MarkedDrawing markedDrawing, int current, int total)
        {
            // The local marking is deleted only when the post succeeds with MessageId 1; other
            // successful replies leave it stored but still report success.
            var result = await DrawingService.Current.PostDrawingNew(markedDrawing);
            if (result.Success)
            {
                if (result.MessageId == 1)
                {
                    DrawingManager.Current.DeleteMarkedDrawing(markedDrawing.Id);
                }

                return new Result {Success = true};
            }

            return new Result {Success = false};
        }

        public bool HasDrawings(DrawingFolder df)
        {
            // Depth-first search that stops at the first folder with drawings; Drawings and
            // Folders must be non-null at every level.
            if (df.Drawings.Count > 0)
            {
                return true;
            }

            foreach (DrawingFolder d in df.Folders)
            {
                if (HasDrawings(d))
                {
                    return true;
                }
            }

            return false;
        }

        public int CountDrawings(DrawingFolder df)
        {
            // Adds the drawings of this folder and all sub-folders: a root with 2 and one
            // sub-folder with 3 gives 5.
            var count = 0;

            if (df.Drawings.Count > 0)
            {
                count += df.Drawings.Count;
            }

            foreach (var d in df.Folders)
            {
                count += CountDrawings(d);
            }

            return count;
        }

        public List<Drawing> GetDrawingsRecursively(DrawingFolder df)
        {
            // Unlike the two methods above, this tolerates a null folder, null Drawings or null
            // Folders; drawings are listed folder first, then each sub-folder in order.
            if (df == null)
                return new List<Drawing>();

            var drawings = new List<Drawing>();
            
            if (df.Drawings?.Count > 0)
            {
                drawings.AddRange(df.Drawings);
            }

            if (df.Folders != null)
            {
                foreach (var d in df.Folders)
                {
                    drawings.AddRange(GetDrawingsRecursively(d));
                }
            }
            
            return drawings;
        }

        //Documents
        public async Task<Result> DocumentsGetByMasterProjectId(int masterProjectId)
        {
            var result = await DocumentService.Current.GetDocuments(masterProjectId);
            return result;
        }

        public async Task<Result> DocumentsGlobal()
        {
            var result = await DocumentService.Current.GetGlobalDocuments();
            return result;
        }

        //Markings
        public Task<Result> GetDrawingMarkingsCount(int[] menuItems, int projectId, string drawingUid,
            int schemeId)
        {
            // ShowAll comes from the saved task list settings when schemeId is 0, staying false
            // when none are saved, and from the scheme model otherwise.
            var showAll = false;
            if (schemeId == 0)
            {
                var res = PrefUtil.Get<TaskListSettings>("task_list_settings");
                if (res != null)
                    showAll = res.ShowAll;
            }
            else
            {
                showAll = NewDesign.SchemeModel.Current.ShowAll;
            }

            return DrawingService.Current.GetDrawingMarkingsCount(menuItems, projectId, drawingUid,
                schemeId, showAll);
        }

        //MapDrawings
        public Result MapDrawingSave(MapDrawing mapDrawing)
        {
            // Map drawings are stored at status 1.
            mapDrawing.StatusId = 1;
            return MapDrawingManager.Current.Save(mapDrawing);
        }

        public Result GetMapDrawingByResponse(int responseId, int type)
        {
            return MapDrawingManager.Current.GetByResponse(responseId, type);
        }

        public async Task<Result> UploadMapDrawing(MapDrawing mapDrawing, int current, int total)
        {
            UploadState us = new UploadState
            {
                NumberOfTypes = total,
                CurrentTypeNumber = current,
                Type = UploadState.FileType.Map,
                Procent = 0
            };

            if (OnChunk != null)
            {
                OnChunk(us);
            }

            // Sends the image with the response and type ids; on success the local map drawing is
            // deleted and a second progress event at 100 is raised with FileType.Drawing, while a
            // failure leaves it stored.
            var result = await MapDrawingService.Current.CreateMapDrawing(mapDrawing.ResponseId, mapDrawing.TypeId,
                mapDrawing.Image, us);

            if (result)
            {
                UploadState us2 = new UploadState
                {
                    NumberOfTypes = total,
                    CurrentTypeNumber = current,
                    Type = UploadState.FileType.Drawing,
                    Procent = 100
                };
                MapDrawingManager.Current.Delete(mapDrawing.Id);
                if (OnChunk != null)
                {
                    OnChunk(us2);
                }
            }
            else
            {
                return new Result {Success = false};
            }

            return new Result {Success = true};
        }

        private static string QueryStringHash(System.IO.FileStream stream)
        {
            // SHA-512 of the stream from its current position, returned as Base64; the text can
            // contain "+", "/" and "=", so DatabaseUpload URL-encodes it.
            using (var algo = new System.Security.Cryptography.SHA512Managed())
            {
                var hashBytes = algo.ComputeHash(stream);
                return System.Convert.ToBase64String(hashBytes);
            }
        }

        public async Task<Result> DatabaseUpload()
        {
            // Each database file named by GetDBFilePaths is uploaded with a file name of its key
            // plus a dd-MM-yyyy_HH-mm-ss local timestamp, and with its hash; the first failed
            // upload stops the loop.
            var result = LoginDBHandler.Current.GetDBFilePaths();
            var isSuccessful = false;

            if (result.Success)
            {
                var paths = (Dictionary<string, string>) result.Data;
                var count = paths.Count;

                foreach (var pair in paths)
                {
                    var databasePath = pair.Value;
                    var sha = "";
                    // The file is opened only for hashing and closed before the upload reads it by
                    // path.
                    using (var dbStream = System.IO.File.OpenRead(databasePath))
                    {
                        sha = QueryStringHash(dbStream);
                    }

                    isSuccessful = await GenerelService.Current.UploadFileAsync(pair.Value,  Constants.BaseUrl + "Utils/UploadDatabase/?fileName=" + pair.Key + "_" + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + "&sha=" + System.Web.HttpUtility.UrlEncode(sha));
                    if (!isSuccessful)
                    {
                        return new Result();
                    }
                }
            }

            return new Result {Success = true};
        }
    }
}
