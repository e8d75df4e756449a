/*
 * Wraps the task-related server endpoints behind one lazily created TaskService instance. Each
 * method turns its arguments into a query string appended to Constants.BaseUrl. It passes that
 * full address to the inherited CreateGet or CreatePost and returns their Result unchanged. List
 * arguments are repeated as name[]=value pairs. DownloadReport is the exception: it uses plain
 * repeated taskIds and fetches the PDF bytes itself with WebClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using AppLibrary.Model;
using MetadataExtractor.Formats.FileSystem;
using AppLibrary.Service;
using System.Net;

namespace AppLibrary.Service
{
    public class TaskService : BaseService
    {
        private static TaskService cCurrentInstance;

        /// <summary>
        /// Created on the first read of Current and reused for every later read.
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

        public AppLibrary.Model.Result ReadoutTasks(List<int> taskStatusIds, int projectId, bool withDrawing)
        {
            // Statuses [1, 2], project 5 and withDrawing true give
            // ...?taskStatusIds[]=1&taskStatusIds[]=2&withImages=True&projectId=5; an empty list
            // still sends one empty taskStatusIds[] value.
            var url = Constants.BaseUrl + "Task/ReadoutTasks?taskStatusIds[]=" + string.Join("&taskStatusIds[]=", taskStatusIds) + "&withImages=" + withDrawing + "&projectId=" + projectId;
            return base.CreateGet<TaskReadout>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result GetTasksReadoutMetadata(List<int> taskStatusIds, int projectId, bool withDrawing)
        {
            // Same query as ReadoutTasks, sent to the metadata endpoint and read as
            // TaskReadoutMeta.
            var url = Constants.BaseUrl + "Task/ReadoutTasksMetadata?taskStatusIds[]=" + string.Join("&taskStatusIds[]=", taskStatusIds) + "&withImages=" + withDrawing + "&projectId=" + projectId;
            return base.CreateGet<AppLibrary.Model.TaskReadoutMeta>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result TaskUpload(AppLibrary.Model.Task task)
        {
            var url = Constants.BaseUrl + "Task/CreateTask/";
            return base.CreatePost<Model.TaskCreateResult>(url, task, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Hent opgaver
        /// </summary>
        /// <param name="projectId">Hent tasks for valgte projekt</param>
        /// <param name="statusIds">Kun Tasks med statussen hvis angivet</param>
        public AppLibrary.Model.Result GetTasks(int projectId, List<int> statusIds, bool all, Model.ScheduledTypes scheduled, List<int> priorityIds = null, List<int> entrepriseIds = null, int from = 0, int to = int.MaxValue)
        {
            var url = Constants.BaseUrl + string.Format("Task/Get?projectId={0}", projectId);
            // Duplicates are removed, so [3, 3, 4] sends statusIds[]=3&statusIds[]=4. A null list
            // omits the parameter, while an empty one still sends a single empty statusIds[].
            if (statusIds != null) { url += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList()); }
            url += string.Format("&all={0}", all);
            // The enum is sent as its integer value.
            url += string.Format("&scheduled={0}", (int)scheduled);
            // Priority and entreprise filters are left out entirely when null or empty.
            if (priorityIds != null && priorityIds.Count > 0) { url += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds); }
            if (entrepriseIds != null && entrepriseIds.Count > 0) { url += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds); }
            // Defaults are 0 and int.MaxValue, which is sent as 2147483647.
            url += string.Format("&from={0}&to={1}", from, to);
            return base.CreateGet<List<AppLibrary.Model.Task>>(url, Constants.DEFAULT_TIMEOUT, false);
        }

        /// <summary>
        /// Builds the GetTasks query plus excludeTaskIds. The body contains no await, so it runs
        /// synchronously and wraps CreateGet's Result in a completed task.
        /// </summary>
        public async Task<Result> GetTasksNewDesign(int projectId, List<int> statusIds, bool all, Model.ScheduledTypes scheduled, IEnumerable<int> priorityIds = null, IEnumerable<int> entrepriseIds = null, List<int> excludeTaskIds = null, int from = 0, int to = int.MaxValue)
        {
            var url = Constants.BaseUrl + string.Format("Task/Get?projectId={0}", projectId);
            if (statusIds != null) { url += "&statusIds[]=" + string.Join("&statusIds[]=", statusIds.Distinct().ToList()); }
            url += string.Format("&all={0}", all);
            url += string.Format("&scheduled={0}", (int)scheduled);
            if (priorityIds != null && priorityIds.Count() > 0) { url += "&priorityIds[]=" + string.Join("&priorityIds[]=", priorityIds); }
            if (entrepriseIds != null && entrepriseIds.Count() > 0) { url += "&entrepriseIds[]=" + string.Join("&entrepriseIds[]=", entrepriseIds); }
            if (excludeTaskIds != null && excludeTaskIds.Count > 0) { url += "&excludeTaskIds[]=" + string.Join("&excludeTaskIds[]=", excludeTaskIds); }
            url += string.Format("&from={0}&to={1}", from, to);
            return base.CreateGet<List<AppLibrary.Model.Task>> (url, Constants.DEFAULT_TIMEOUT, false);
        }

        public AppLibrary.Model.Result DoneUploading(int taskId, UploadType uploadType)
        {
            // uploadType is written through ToString, which gives the member name for defined enum
            // values.
            var url = Constants.BaseUrl + String.Format("Task/DoneUploading/?id={0}&type={1}", taskId, uploadType);
            return base.CreateGet<bool>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result GetTaskCount(int menuItemId, int projectId)
        {
            var url = Constants.BaseUrl + String.Format("Task/GetTaskCount?menuItemId={0}&projectId={1}", menuItemId, projectId);
            return base.CreateGet<Dictionary<int, int>>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result DownloadReport(List<int> taskIds)
        {
            // Here ids repeat as taskIds=1&taskIds=2, without brackets.
            var url = Constants.BaseUrl + "Task/GetTaskPdfByIds/?taskIds=" + string.Join("&taskIds=", taskIds);
            Result result = new Result();
            try
            {
                // WebClient is used directly, so none of the inherited request helpers apply; any
                // failure, including an HTTP error status, is caught below.
                byte[] bytes = new WebClient().DownloadData(url);
                result.Success = true;
                result.Data = bytes;
            }
            catch (System.Exception e)
            {
                result.Success = false;
                // Message holds the full exception text, including the stack trace, not only
                // e.Message.
                result.Message = e.ToString();
            }
            return result;
        }


        public AppLibrary.Model.Result TaskSendRapport(ServiceEmailRapport mail)
        {
            var url = Constants.BaseUrl + string.Format("Task/SendTaskPdf/");
            return base.CreatePost<Result>(url, mail, Constants.DEFAULT_TIMEOUT);
        }
        
        public AppLibrary.Model.Result TaskCommentGet(int taskId)
        {
            var url = Constants.BaseUrl + "TaskComment/GetComments/?taskId=" + taskId;
            return base.CreateGet<List<Model.TaskComment>>(url, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result TaskCommentUpload(AppLibrary.Model.TaskComment comment)
        {
            // Comment text is escaped with Uri.EscapeDataString ("a b" becomes a%20b), and a null
            // comment sends an empty value. Everything travels in the query string, so the post
            // body is null.
            var url = Constants.BaseUrl + String.Format("Task/ChangeStatus/?taskId={0}&newStatusId={1}&comment={2}", comment.TaskId, comment.StatusId, Uri.EscapeDataString(comment.Comment ?? ""));
            return base.CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public AppLibrary.Model.Result TakeTask(int id, DateTime? start, DateTime? end)
        {
            // The "s" pattern writes year-month-day, 'T', then hours:minutes:seconds with no
            // offset; a null date sends an empty value.
            String startStr = start == null ? "" : ((DateTime) start).ToString("s");
            String endStr = end == null ? "" : ((DateTime) end).ToString("s");
            var url = Constants.BaseUrl + String.Format("Task/Take/?id={0}&start={1}&end={2}", id, startStr, endStr);
            return base.CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Same url shape and date handling as TakeTask, sent to the Plan endpoint.
        /// </summary>
        public AppLibrary.Model.Result TaskPlan(int id, DateTime? start, DateTime? end)
        {
            String startStr = start == null ? "" : ((DateTime)start).ToString("s");
            String endStr = end == null ? "" : ((DateTime)end).ToString("s");
            var url = Constants.BaseUrl + String.Format("Task/Plan/?id={0}&start={1}&end={2}", id, startStr, endStr);
            return base.CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }

    }
}
