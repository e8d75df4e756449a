/*
 * Builds query strings for task endpoints under Constants.BaseUrl and sends them through the
 * inherited CreateGet and CreatePost helpers. Most calls return a Result wrapper, while
 * GetInitialTasks and the two update calls return the unwrapped value. The list and count queries
 * share one filter scheme: each list filter is written as repeated "name[]=" pairs, booleans
 * appear as True or False, and ScheduledTypes is sent as its integer value. GET calls pass the
 * shared _defaultCts token and POST calls do not. A single instance is reached through Current.
 */
using System.Linq;
using System.Threading.Tasks;

using AppLibrary.Model;

using Newtonsoft.Json;

namespace AppLibrary.Service.NewDesign
{
    public class TaskService : BaseServiceAsync
    {
        private static TaskService cCurrentInstance;

        /// <summary>
        /// Created on first read; every later read returns the same instance.
        /// </summary>
        public static TaskService Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new TaskService();
                }
                return cCurrentInstance;
            }
        }

        public async Task<Result> ReadoutTasks(System.Collections.Generic.List<int> taskStatusIds, int projectId, bool withDrawing)
        {
            // Each status id becomes its own pair, so [1, 4] gives
            // "taskStatusIds[]=1&taskStatusIds[]=4". An empty list sends one empty pair, and a
            // null list makes string.Join throw ArgumentNullException. withDrawing is sent under
            // the key withImages.
            string uri = Constants.BaseUrl + "Task/ReadoutTasks?" +
                                                    "taskStatusIds[]=" + string.Join("&taskStatusIds[]=", taskStatusIds) +
                                                    "&withImages=" + withDrawing.ToString() +
                                                    "&projectId=" + projectId.ToString();

            // The payload is deserialized as a Result, so the returned Result carries another
            // Result as its data.
            return await CreateGet<Result>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetTasksReadoutMetadata(System.Collections.Generic.List<int> taskStatusIds, int projectId, bool withDrawing)
        {
            // Same query as ReadoutTasks; concatenating the bool directly produces the same
            // True/False text as calling ToString.
            string uri = Constants.BaseUrl + "Task/ReadoutTasksMetadata?" +
                                                    "taskStatusIds[]=" + string.Join("&taskStatusIds[]=", taskStatusIds) +
                                                    "&withImages=" + withDrawing +
                                                    "&projectId=" + projectId;

            return await CreateGet<Result>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        /// <summary>
        /// Task is written as AppLibrary.Model.Task throughout because System.Threading.Tasks is
        /// also imported and its Task type would otherwise clash.
        /// </summary>
        public async Task<Result<TaskCreateResult>> TaskUpload(AppLibrary.Model.Task task)
        {
            string uri = Constants.BaseUrl + "Task/CreateTask/";

            return await CreatePost<Result<TaskCreateResult>>(uri, task, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Retrieve singular task
        /// </summary>
        public async Task<Result> GetTask(int taskId)
        {
            string uri = $"{Constants.BaseUrl}Task/GetTask/?taskId={taskId}";
            
            return await CreateGet<AppLibrary.Model.Task>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetTasksById(string taskIds)
        {
            // taskIds is appended exactly as given, so the caller must already format the list the
            // way the endpoint expects.
            string uri = Constants.BaseUrl + "Task/GetTaskByIds/?taskIds=" + taskIds;

            return await CreateGet<System.Collections.Generic.List<AppLibrary.Model.Task>>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetTasks(int projectId,  System.Collections.Generic.List<int> statusIds, 
                                            bool all, ScheduledTypes scheduled, 
                                            System.Collections.Generic.List<int> priorityIds = null, 
                                            System.Collections.Generic.List<int> entrepriseIds = null,
                                            int from = default, int to = int.MaxValue)
        {
            string uri = Constants.BaseUrl + string.Format("Task/Get?projectId={0}", projectId);

            if (statusIds != null)
            {
                // Distinct drops repeats, so [2, 2, 3] yields "&statusIds[]=2&statusIds[]=3". A
                // null list omits the filter, but an empty list still sends a single empty
                // statusIds[] pair, unlike the priority and entreprise filters, which are skipped
                // when empty.
                uri += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList());
            }

            uri += string.Format("&all={0}", all.ToString());

            // The enum is sent as its integer value, not its member name.
            uri += string.Format("&scheduled={0}", ((int)scheduled).ToString());

            if (priorityIds != null && priorityIds.Count != 0)
            {
                uri += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds);
            }

            if (entrepriseIds != null && entrepriseIds.Count != 0)
            {
                uri += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds);
            }

            // With the defaults the range reads "from=0&to=2147483647", so the upper bound is the
            // largest int.
            uri += $"&from={from}&to={to}";

            return await CreateGet<System.Collections.Generic.List<AppLibrary.Model.Task>>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetTasksNewDesign(int projectId, int[] statusIds,
                                           int taskListId,
                                            bool all, ScheduledTypes scheduled,
                                            System.Collections.Generic.IEnumerable<int> priorityIds = null,
                                            System.Collections.Generic.IEnumerable<int> entrepriseIds = null,
                                            System.Collections.Generic.List<int> excludeTaskIds = null,
                                            int from = default, int to = int.MaxValue)
        {
            // Same Task/Get query as GetTasks, plus a taskListId that is always sent and an
            // optional excludeTaskIds filter.
            string uri = Constants.BaseUrl + string.Format("Task/Get?projectId={0}", projectId);

            if (statusIds != null)
            {
                uri += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList());
            }

            uri += $"&taskListId={taskListId}";

            uri += string.Format("&all={0}", all);

            uri += string.Format("&scheduled={0}", (int)scheduled);

            // Count() on a lazily built sequence enumerates it once here and again inside
            // string.Join.
            if (priorityIds != null && priorityIds.Count() != 0)
            {
                uri += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds);
            }

            if (entrepriseIds != null && entrepriseIds.Count() != 0)
            {
                uri += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds);
            }

            if (excludeTaskIds != null && excludeTaskIds.Count != 0)
            {
                uri += $"&excludeTaskIds[]=" + string.Join("&excludeTaskIds[]=", excludeTaskIds);
            }

            uri += $"&from={from}&to={to}";

            return await CreateGet<System.Collections.Generic.List<AppLibrary.Model.Task>>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<(int dId, AppLibrary.Model.Task[] loadedTasks, int totalItems)[]> GetInitialTasks(int pageSize, int projectId, int[] statusIds,
                                               int taskListId,
                                                bool all, ScheduledTypes scheduled,
                                                System.Collections.Generic.IEnumerable<int> priorityIds = null,
                                                System.Collections.Generic.IEnumerable<int> entrepriseIds = null,
                                                int[] excludeTaskIds = default)
        {
            // Uses pageSize in place of the from/to range of the other list queries.
            string uri = $"{Constants.BaseUrl}Task/GetInitialTasks?pageSize={pageSize}&projectId={projectId}";

            if (statusIds != null)
            {
                uri += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList());
            }

            uri += $"&taskListId={taskListId}";

            uri += string.Format("&all={0}", all);

            uri += string.Format("&scheduled={0}", (int)scheduled);

            if (priorityIds != null && priorityIds.Count() != 0)
            {
                uri += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds);
            }

            if (entrepriseIds != null && entrepriseIds.Count() != 0)
            {
                uri += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds);
            }

            // For an array, comparing with default is a null check; a null or empty array omits
            // the filter.
            if (excludeTaskIds != default && excludeTaskIds.Length != 0)
            {
                uri += "&excludeTaskIds[]=" + string.Join("&excludeTaskIds[]=", excludeTaskIds);
            }

            // Each element pairs a dId with its loaded tasks and a total count; the tuple names
            // are compile-time only, so the elements are matched by position.
            var res = await CreateGet<(int dId, AppLibrary.Model.Task[] loadedTasks, int totalItems)[]>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);

            if (res.Success)
            {
                return res.GetData<(int dId, AppLibrary.Model.Task[] loadedTasks, int totalItems)[]>();
            }

            // On failure this returns null rather than a Result, so callers must test for null;
            // the failure message is dropped.
            return default;
        }

        public async Task<Result> GetMinimalTasks(int projectId, System.Collections.Generic.IEnumerable<int> statusIds,
                                                        bool all, ScheduledTypes scheduled, int taskListId,
                                                        System.Collections.Generic.IEnumerable<int> priorityIds = null,
                                                        System.Collections.Generic.IEnumerable<int> entrepriseIds = null,
                                                        System.Collections.Generic.IEnumerable<int> excludeTaskIds = null,
                                                        int from = default, int to = int.MaxValue,
                                                        System.Guid? guid = null)
        {
            string uri = Constants.BaseUrl + string.Format("Task/GetMinimal?projectId={0}", projectId);

            if (guid != null)
            {
                // The guid is formatted with Guid.ToString, in the default hyphenated 32-digit
                // form, and is only sent when given.
                uri += string.Format("&drawingUid={0}", guid);
            }

            if (statusIds != null)
            {
                uri += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList());
            }

            uri += string.Format("&all={0}", all.ToString());

            uri += string.Format("&scheduled={0}", ((int)scheduled).ToString());

            // Unlike in GetTasks, taskListId is part of this query and is always sent.
            uri += string.Format("&taskListId={0}", taskListId);

            if (priorityIds != null && priorityIds.Count() != 0)
            {
                uri += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds);
            }

            if (entrepriseIds != null && entrepriseIds.Count() != 0)
            {
                uri += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds);
            }

            if (excludeTaskIds != null && excludeTaskIds.Count() != 0)
            {
                uri += "&excludeTaskIds[]=" + string.Join("&excludeTaskIds[]=", excludeTaskIds);
            }

            uri += $"&from={from}&to={to}";

            return await CreateGet<System.Collections.Generic.List<MinimalTaskData>>(url: uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        /// <summary>
        /// Deletes a singular task
        /// </summary>
        public async Task<Result> DeleteTask(int taskId)
        {
            // The interpolation already fills in taskId, so string.Format receives a string with
            // no placeholders and returns it unchanged.
            string uri = Constants.BaseUrl + string.Format($"Task/Delete?taskId={taskId}");

            // Deletion is a POST with no body; the id travels only in the query.
            return await CreatePost<Result>(uri, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<bool> UpdateFields(int taskId, (int Id, string Value)[] values)
        {
            string uri = Constants.BaseUrl + string.Format($"Task/UpdateFields/?taskId={taskId}");

            // The tuple names Id and Value are compile-time only; the reply comes back as a bare
            // bool, not wrapped in a Result.
            return await CreatePost<bool>(uri, values, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<bool> UpdateStorageEqTaskEvent(StorageEqTaskEvent sete)
        {
            string uri = Constants.BaseUrl + "Task/UpdateStorageEqTaskEvent";
            // Returns the endpoint's bool directly rather than a Result.
            return await CreatePost<bool>(uri, sete, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Done with uploading all responses for this task
        /// </summary>
        public async Task<Result> DoneUploading(int taskId, UploadType uploadType)
        {
            // uploadType is formatted through string.Format, so a defined enum value is sent by
            // member name, unlike ScheduledTypes elsewhere, which is cast to int. Completion is
            // signalled with a GET that expects a bool payload.
            string uri = Constants.BaseUrl + string.Format("Task/DoneUploading/?id={0}&type={1}", taskId, uploadType);
            return await CreateGet<bool>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        /// <summary>
        /// Retrieves count of tasks that are in located in diffrent statuses.
        /// </summary>
        /// <returns> Dictionary point to point StatusId (Key) and count (value) </returns>
        public async Task<Result> GetTaskCount(int projectId, System.Collections.Generic.List<int> statusIds,
                                               bool all, ScheduledTypes scheduled,
                                               System.Collections.Generic.IEnumerable<int> priorityIds = null,
                                               System.Collections.Generic.IEnumerable<int> entrepriseIds = null,
                                               System.Collections.Generic.List<int> excludeTaskIds = default)
        {
            // Uses the same filters as GetTasks plus excludeTaskIds, but has no taskListId and no
            // from/to range. The reply maps each status id to its task count.
            string uri = Constants.BaseUrl + string.Format("Task/GetTaskCount?projectId={0}", projectId);
            if (statusIds != null)
            {
                uri += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList());
            }

            uri += string.Format("&all={0}", all.ToString());

            uri += string.Format("&scheduled={0}", ((int)scheduled).ToString());

            if (priorityIds != null && priorityIds.Count() != 0)
            {
                uri += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds);
            }

            if (entrepriseIds != null && entrepriseIds.Count() != 0)
            {
                uri += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds);
            }

            if (excludeTaskIds != null && excludeTaskIds.Count != 0)
            {
                uri += $"&excludeTaskIds[]=" + string.Join("&excludeTaskIds[]=", excludeTaskIds);
            }            

            return await CreateGet<System.Collections.Generic.Dictionary<int, int>>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetTaskCounts(int projectId)
        {
            // Reads from the MenuItem badge endpoint; the reply maps each int key to an int array.
            string uri = $"{Constants.BaseUrl}MenuItem/GetBadges?projectId={projectId}";            

            return await CreateGet<System.Collections.Generic.Dictionary<int, int[]>>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> TaskSendRapport(ServiceEmailRapport mail)
        {
            string uri = Constants.BaseUrl + string.Format("Task/SendTaskPdf/");

            return await CreatePost<Result>(uri, mail, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> TakeTask(int id, System.DateTime? start, System.DateTime? end)
        {
            // The "s" format gives yyyy-MM-ddTHH:mm:ss with no fraction or time-zone part, so
            // sub-second precision and DateTimeKind are dropped. A null bound sends an empty
            // value, as in "start=&end=".
            string sStart = start.HasValue ? start.Value.ToString("s") : "";
            string sEnd = end.HasValue ? end.Value.ToString("s") : "";
            string uri = Constants.BaseUrl + string.Format("Task/Take/?id={0}&start={1}&end={2}", id, sStart, sEnd);
            // A POST with no body; the id and both bounds travel only in the query.
            return await CreatePost(uri, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> TaskPlan(int id, System.DateTime? start, System.DateTime? end)
        {
            // Same date handling as TakeTask, sent to the Plan endpoint.
            string sStart = start.HasValue ? start.Value.ToString("s") : "";
            string sEnd = end.HasValue ? end.Value.ToString("s") : "";
            string uri = Constants.BaseUrl + string.Format("Task/Plan/?id={0}&start={1}&end={2}", id, sStart, sEnd);
            return await CreatePost(uri, null, Constants.DEFAULT_TIMEOUT);
        }

    }
}
