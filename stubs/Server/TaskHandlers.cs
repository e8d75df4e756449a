// Stand-in for the company's web API: the Task and TaskComment controllers (task lists by status
// with paging, one task, map pins, create, take, plan, status change with comment, text fields,
// delete, read-out and task reports). Task/Get, Task/GetTaskCount and MenuItem/GetBadges are in
// ProjectHandlers.cs.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        private const string RightTakeTask = "2befb2c6-3c23-4de8-b052-93ce99a4c681", RightTakeAllTasks = "34558196-6b0e-48ac-8a20-699f38f71b92",
            RightChangeDate = "b0e1387c-3cc5-4898-a4e5-a6b1dbbd4a88", RightDeleteAll = "4733c242-69dc-4194-82a9-41c3b285000c", RightDeleteOwn = "61398cfd-4f35-4ca7-b58d-edf1afbdf8e4";

        private bool HasRight(JObject user, string right) => user == null || Items("UserGroups").Any(g => Ids(user, "UserGroupIds").Contains((int)g["Id"])
            && (g["Roles"]?.Values<string>() ?? new string[0]).Contains(right, StringComparer.OrdinalIgnoreCase));

        private JObject TaskOut(Call c, JObject t)
        {
            var task = (JObject)t.DeepClone();
            var project = Find("Projects", (int)t["ProjectId"]);
            task["IsMine"] = c.User != null && Mine(c.User, t);
            task["ProjectBreadcrumb"] = project == null ? "" : Breadcrumbs(project);
            task["ProjectAddress"] = project == null ? "" : (project["Address"] + ", " + project["Zip"] + " " + project["City"]).Trim(' ', ',');
            task["DrawingMarkingUId"] = Items("DrawingMarkings").FirstOrDefault(m => (int)m["TypeId"] == 400 && (int)m["RowId"] == (int)t["Id"])?["UId"];
            return task;
        }

        private int NextId(string list) => Items(list).Select(x => (int?)x["Id"] ?? 0).DefaultIfEmpty(0).Max() + 1;

        private static DateTime? Date(string s) => DateTime.TryParse(s, out var d) ? d : (DateTime?)null;

        /// <summary>
        /// Per status of statusIds[] that has tasks: {Item1: status id, Item2: its first pageSize tasks, Item3: its total}.
        /// </summary>
        private JObject Task_GetInitialTasks(Call c)
        {
            var tasks = FilterTasks(c, c.Ints("statusIds"), c.Bool("all")).ToList();
            return Env(c.Ints("statusIds").Distinct().Select(s => tasks.Where(t => (int)t["StatusId"] == s).ToList()).Where(l => l.Count > 0)
                .Select(l => new JObject { ["Item1"] = l[0]["StatusId"], ["Item2"] = new JArray(l.Take(c.Int("pageSize")).Select(t => TaskOut(c, t))), ["Item3"] = l.Count }));
        }

        private JObject Task_GetTask(Call c)
        {
            var task = Find("Tasks", c.Int("taskId"));
            return task == null ? Env(null, false, "The task does not exist.") : Env(TaskOut(c, task));
        }

        private JObject Task_GetTaskByIds(Call c)
        {
            var ids = (c.Str("taskIds") ?? "").Split(',', ';', ' ').Where(x => int.TryParse(x, out _)).Select(int.Parse).ToList();
            return Env(Items("Tasks").Where(t => ids.Contains((int)t["Id"])).Select(t => TaskOut(c, t)));
        }

        /// <summary>
        /// Map pins: the filtered tasks (of one drawing when drawingUid is given) in the MinimalTaskData shape.
        /// </summary>
        private JObject Task_GetMinimal(Call c)
        {
            int from = c.Int("from"), to = c.Query["to"] == null ? int.MaxValue : c.Int("to");
            string drawing = c.Str("drawingUid");
            return Env(FilterTasks(c, c.Ints("statusIds"), c.Bool("all")).Where(t => string.IsNullOrEmpty(drawing) || string.Equals((string)t["DrawingUid"], drawing, StringComparison.OrdinalIgnoreCase))
                .Skip(from).Take(Math.Max(0, to - from)).Select(t => new JObject
                {
                    ["Id"] = t["Id"], ["MenuItemId"] = t["MenuItemId"], ["StatusId"] = t["StatusId"], ["TaskNumber"] = t["TaskNumber"], ["Text1"] = t["Text1"],
                    ["GpsX"] = t["GpsX"] ?? 0, ["GpsY"] = t["GpsY"] ?? 0, ["ProjectId"] = t["ProjectId"], ["PriorityId"] = t["PriorityId"] ?? 0, ["ProjectAddress"] = TaskOut(c, t)["ProjectAddress"]
                }));
        }

        /// <summary>
        /// Body: the task. Numbers it within its function, stores it with a first comment, and answers {TaskId, CommentId}.
        /// </summary>
        private JObject Task_CreateTask(Call c)
        {
            var task = c.Json as JObject;
            if (task == null || (int?)task["ProjectId"] == null || Find("Projects", (int)task["ProjectId"]) == null)
            {
                return Env(null, false, "The task has no valid project.");
            }
            int id = NextId("Tasks");
            task["Id"] = id;
            task["TaskNumber"] = Items("Tasks").Where(t => (int)t["MenuItemId"] == (int?)task["MenuItemId"]).Select(t => (int?)t["TaskNumber"] ?? 0).DefaultIfEmpty(0).Max() + 1;
            task["UserId"] = c.User?["Id"] ?? task["UserId"];
            if (IsNull(task["Datetime"]) || (DateTime)task["Datetime"] == DateTime.MinValue)
            {
                task["Datetime"] = DateTime.Now;
            }
            foreach (var value in (task["TaskTextFieldValues"] as JArray ?? new JArray()).OfType<JObject>())
            {
                value["TaskId"] = id;
            }
            task.Remove("ServerId");
            task.Remove("Status");
            task.Remove("Hidden");
            (Data["Tasks"] as JArray ?? (JArray)(Data["Tasks"] = new JArray())).Add(task);
            int commentId = AddComment(c, task, (int)task["StatusId"], "");
            Save();
            return Env(new { TaskId = id, CommentId = commentId });
        }

        private int AddComment(Call c, JObject task, int statusId, string text)
        {
            int id = NextId("TaskComments");
            (Data["TaskComments"] as JArray ?? (JArray)(Data["TaskComments"] = new JArray())).Add(new JObject
            {
                ["Id"] = id, ["TaskId"] = task["Id"], ["Comment"] = text, ["Datetime"] = DateTime.Now, ["UserId"] = c.User?["Id"] ?? 0,
                ["UserName"] = c.User == null ? "" : (c.User["Firstname"] + " " + c.User["Lastname"]).Trim(), ["StatusId"] = statusId,
                ["PreviousStatusId"] = task["StatusId"], ["DidChangeStatus"] = statusId != (int)task["StatusId"], ["DocumentationHeaderId"] = 0
            });
            return id;
        }

        private JObject TaskComment_GetComments(Call c)
        {
            return Env(Items("TaskComments").Where(x => (int)x["TaskId"] == c.Int("taskId")).OrderByDescending(x => (DateTime)x["Datetime"]));
        }

        /// <summary>
        /// A comment, moving the task to newStatusId (a status of the task's function); Data is the comment's id.
        /// </summary>
        private JObject Task_ChangeStatus(Call c)
        {
            var task = Find("Tasks", c.Int("taskId"));
            var status = Items("TaskStatuses").FirstOrDefault(s => (int)s["StatusId"] == c.Int("newStatusId"));
            if (task == null || status == null || (int)status["MenuItemId"] != (int)task["MenuItemId"])
            {
                return Env(null, false, "The task or the status does not exist.");
            }
            int id = AddComment(c, task, c.Int("newStatusId"), c.Str("comment") ?? "");
            if ((int)task["StatusId"] != c.Int("newStatusId"))
            {
                task["PreviousStatusId"] = task["StatusId"];
                task["StatusId"] = c.Int("newStatusId");
            }
            Save();
            return Env(id);
        }

        private JObject Task_DoneUploading(Call c)
        {
            return Env(true);
        }

        /// <summary>
        /// Takes the task: the user becomes its only assignee, with the start and deadline given.
        /// </summary>
        private JObject Task_Take(Call c)
        {
            var task = Find("Tasks", c.Int("id"));
            if (task == null)
            {
                return Env(null, false, "The task does not exist.");
            }
            if (!HasRight(c.User, RightTakeAllTasks) && !(HasRight(c.User, RightTakeTask) && IsNull(task["Deadline"]) && IsNull(task["StartDatetime"])))
            {
                return Env(null, false, "You may not take this task.");
            }
            task["UserIds"] = new JArray(c.User == null ? new int[0] : new[] { (int)c.User["Id"] });
            task["EntrepriseIds"] = new JArray();
            task["UserGroupIds"] = new JArray();
            return Plan(task, c);
        }

        private JObject Task_Plan(Call c)
        {
            var task = Find("Tasks", c.Int("id"));
            if (task == null)
            {
                return Env(null, false, "The task does not exist.");
            }
            return HasRight(c.User, RightChangeDate) ? Plan(task, c) : Env(null, false, "You may not change the dates of this task.");
        }

        private JObject Plan(JObject task, Call c)
        {
            task["StartDatetime"] = Date(c.Str("start"));
            task["Deadline"] = Date(c.Str("end"));
            Save();
            return Env(null);
        }

        /// <summary>
        /// Body [{Item1: field id, Item2: value}]; answers a bare bool.
        /// </summary>
        private object Task_UpdateFields(Call c)
        {
            var task = Find("Tasks", c.Int("taskId"));
            if (task == null || !(c.Json is JArray values))
            {
                return false;
            }
            var fields = task["TaskTextFieldValues"] as JArray ?? (JArray)(task["TaskTextFieldValues"] = new JArray());
            foreach (var v in values)
            {
                var field = fields.OfType<JObject>().FirstOrDefault(f => (int)f["TaskMultiFieldId"] == (int)v["Item1"]);
                if (field == null)
                {
                    fields.Add(field = new JObject { ["Id"] = fields.Count + 1, ["TaskMultiFieldId"] = v["Item1"], ["TaskId"] = task["Id"] });
                }
                field["Value"] = v["Item2"];
            }
            Save();
            return true;
        }

        private JObject Task_Delete(Call c)
        {
            var task = Find("Tasks", c.Int("taskId"));
            if (task == null)
            {
                return Env(null, false, "The task does not exist.");
            }
            if (!HasRight(c.User, RightDeleteAll) && !(c.User != null && (int)task["UserId"] == (int)c.User["Id"] && HasRight(c.User, RightDeleteOwn)))
            {
                return Env(null, false, "You may not delete this task.");
            }
            task.Remove();
            Save();
            return Env(null);
        }

        private JObject[] Readout(Call c) => Items("Tasks").Where(t => (c.Query["projectId"] == null || c.Int("projectId") == 0 || SubTree(c.Int("projectId")).Contains((int)t["ProjectId"]))
            && c.Ints("taskStatusIds").Contains((int)t["StatusId"]) && (c.User == null || Find("Projects", (int)t["ProjectId"]) is JObject p && CanSee(c.User, p))).ToArray();

        /// <summary>
        /// The tasks of the statuses in the project, with their comments (drawing markings: none kept here).
        /// </summary>
        private JObject Task_ReadoutTasks(Call c)
        {
            var tasks = Readout(c);
            var ids = tasks.Select(t => (int)t["Id"]).ToList();
            return Env(new { Tasks = tasks.Select(t => TaskOut(c, t)), TaskComments = Items("TaskComments").Where(x => ids.Contains((int)x["TaskId"])), DrawingMarkings = new JArray() });
        }

        private JObject Task_ReadoutTasksMetadata(Call c)
        {
            var tasks = Readout(c);
            long size = tasks.Sum(t => (long)t.ToString().Length);
            return Env(new { TaskCount = tasks.Length, ImageCount = 0, DrawingsCount = 0, RequiredSpace = size, RequiredSpaceString = (size / 1024.0).ToString("0.0") + " KB" });
        }

        /// <summary>
        /// A plain-text PDF of the tasks.
        /// </summary>
        private byte[] Task_GetTaskPdfByIds(Call c)
        {
            var ids = c.Ints("taskIds");
            var lines = Items("Tasks").Where(t => ids.Contains((int)t["Id"])).Select(t => "(" + t["TaskNumber"] + ". " + ((string)t["Text1"] ?? "").Replace("(", "").Replace(")", "") + ") Tj T*");
            string text = "BT /F1 12 Tf 40 800 Td 14 TL " + string.Join(" ", lines) + " ET";
            return Encoding.UTF8.GetBytes("%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj 2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj 3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Contents 4 0 R/Resources<</Font<</F1<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>>>>>>>endobj 4 0 obj<</Length "
                + text.Length + ">>stream\n" + text + "\nendstream endobj\ntrailer<</Root 1 0 R>>\n%%EOF");
        }

        /// <summary>
        /// Body ServiceEmailRapport; the mail with the report of its Ids is appended to outbox.txt in the data folder.
        /// </summary>
        private JObject Task_SendTaskPdf(Call c)
        {
            var mail = c.Json as JObject;
            var to = mail?["ToEmails"]?.Values<string>().Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if (to == null || to.Count == 0 || Ids(mail, "Ids").Count == 0)
            {
                return Env(null, false, "Give at least one recipient and one task.");
            }
            File.AppendAllText(Path.Combine(DataDir, "outbox.txt"), DateTime.Now.ToString("s") + " To: " + string.Join(", ", to) + " - " + mail["Subject"] + ": " + mail["Message"]
                + " [task report " + string.Join(",", Ids(mail, "Ids")) + "]" + Environment.NewLine);
            return Env(null, true, "The report has been sent.");
        }
    }
}
