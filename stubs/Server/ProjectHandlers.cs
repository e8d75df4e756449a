// Stand-in for the company's web API: projects (lookup, search, templates), the offline package
// that fills the project list, the badge and task counts of a project's functions (and the tasks
// they are checked against), unread chat messages and input phrases.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        private readonly Dictionary<int, JObject> _packages = new Dictionary<int, JObject>();

        /// <summary>
        /// A user sees the projects whose master project is in the user's ProjectIds; a request
        /// without credentials sees all.
        /// </summary>
        private bool CanSee(JObject user, JObject project) => user == null || Ids(user, "ProjectIds").Contains((int?)project["MasterProjectId"] ?? (int)project["Id"]);

        private static bool IsTemplate(JObject project) => (bool?)project["IsTemplate"] ?? false;

        private IEnumerable<JObject> Projects(JObject user) => Items("Projects").Where(p => !IsTemplate(p) && CanSee(user, p));

        /// <summary>
        /// The project and the projects under it (all of a master project's sub-projects).
        /// </summary>
        private List<int> SubTree(int projectId) => Items("Projects")
            .Where(p => (int)p["Id"] == projectId || (int?)p["ParentId"] == projectId || (int?)p["MasterProjectId"] == projectId)
            .Select(p => (int)p["Id"]).ToList();

        private JObject Project_GetById(Call c)
        {
            var project = Find("Projects", c.Int("projectId"));
            if (project == null)
            {
                return Env(null, false, "The project does not exist.");
            }
            return CanSee(c.User, project) ? Env(project) : Env(null, false, "You have no access to the project.");
        }

        /// <summary>
        /// Looks the text up as a project id, case number or QR code, then as a task id. Data is
        /// {Item1: 0 none, 1 no access, 2 project, 3 task; Item2: the id}.
        /// </summary>
        private JObject Project_SearchForProjectOrTask(Call c)
        {
            string id = (c.Str("id") ?? "").Trim();
            var project = Items("Projects").FirstOrDefault(p => id.Length > 0 && ((string)p["Id"] == id || string.Equals((string)p["CaseNumber"], id, StringComparison.OrdinalIgnoreCase) || (string)p["QrCode"] == id));
            if (project != null)
            {
                return Env(new { Item1 = CanSee(c.User, project) ? 2 : 1, Item2 = (int)project["Id"] });
            }
            var task = Items("Tasks").FirstOrDefault(t => (string)t["Id"] == id);
            if (task != null)
            {
                var taskProject = Find("Projects", (int)task["ProjectId"]);
                return Env(new { Item1 = taskProject == null || CanSee(c.User, taskProject) ? 3 : 1, Item2 = (int)task["Id"] });
            }
            return Env(new { Item1 = 0, Item2 = 0 });
        }

        private JObject Project_GetTemplates(Call c)
        {
            return Env(Items("Projects").Where(IsTemplate).Select(p => new { Id = (int)p["Id"], Name = (string)p["Name"], Breadcrumbs = Breadcrumbs(p) }));
        }

        private string Breadcrumbs(JObject project)
        {
            var names = new List<string>();
            for (var p = project; p != null; p = (int?)p["ParentId"] > 0 ? Find("Projects", (int)p["ParentId"]) : null)
            {
                names.Insert(0, (string)p["Name"]);
            }
            return string.Join(" / ", names);
        }

        /// <summary>
        /// Body {Id: template project, Name: name of the new project}: copies the template (its
        /// functions included) as a new master project the user is on.
        /// </summary>
        private JObject Project_CreateFromTemplate(Call c)
        {
            var body = c.Json as JObject;
            var template = body == null ? null : Find("Projects", (int?)body["Id"] ?? 0);
            if (template == null || !IsTemplate(template))
            {
                return Env(null, false, "The template does not exist.");
            }
            string name = ((string)body["Name"] ?? "").Trim();
            if (name.Length == 0)
            {
                return Env(null, false, "The project needs a name.");
            }
            int id = Items("Projects").Max(p => (int)p["Id"]) + 1;
            var project = (JObject)template.DeepClone();
            project.Remove("IsTemplate");
            project["Id"] = id;
            project["MasterProjectId"] = id;
            project["ParentId"] = 0;
            project["SubProjectCount"] = 0;
            project["Name"] = name;
            project["Start"] = DateTime.Today;
            foreach (var link in (project["ProjectMenuItems"] as JArray ?? new JArray()).OfType<JObject>())
            {
                link["ProjectId"] = id;
            }
            ((JArray)Data["Projects"]).Add(project);
            if (c.User != null)
            {
                var ids = c.User["ProjectIds"] as JArray ?? (JArray)(c.User["ProjectIds"] = new JArray());
                ids.Add(id);
            }
            Save();
            return Env(project, true, "The project has been created.");
        }

        /// <summary>
        /// Builds the package of the user's projects and the parts asked for, and tells its id and
        /// size; DownloadPackage hands it out.
        /// </summary>
        private JObject Offline_LookForUpdates(Call c)
        {
            if (c.User == null)
            {
                return Env(null, false, "Not logged in");
            }
            JToken Part(string flag, string name) => c.Bool(flag) ? Data[name] : null;
            var projects = Projects(c.User).ToList();
            var projectIds = projects.Select(p => (int)p["Id"]).ToList();
            var package = new JObject
            {
                ["User"] = UserInfo(c.User),
                ["Projects"] = new JArray(projects),
                ["ProjectFolders"] = new JArray(Items("ProjectFolders").Select(f =>
                {
                    var folder = (JObject)f.DeepClone();
                    folder["ProjectIds"] = new JArray(Ids(f, "ProjectIds").Where(projectIds.Contains));
                    return folder;
                })),
                ["Entreprises"] = Part("entreprises", "Entreprises"),
                ["UserGroups"] = Part("userGroups", "UserGroups"),
                ["OtherUsers"] = c.Bool("otherUsers") ? OtherUsers(c.User) : null,
                ["MenuItems"] = Part("menuItems", "MenuItems"),
                ["TaskStatuss"] = Part("taskStatus", "TaskStatuses"),
                ["TaskStatusSchemes"] = Part("taskStatus", "TaskStatusSchemes"),
                ["DocumentationFolders"] = Part("documentationFolders", "DocumentationFolders"),
                ["Schemes"] = Part("schemes", "Schemes"),
                ["SchemeProjects"] = Part("schemes", "SchemeProjects"),
                ["SchemeFolders"] = Part("schemes", "SchemeFolders"),
                ["SchemeHelps"] = Part("schemes", "SchemeHelps"),
                ["SchemeValidationRules"] = Part("schemes", "SchemeValidationRules"),
                ["PredefinedCheckpoints"] = Part("schemes", "PredefinedCheckpoints"),
                ["ExtraModules"] = Part("extraModules", "ExtraModules"),
                ["InputPhrases"] = Part("inputPhrases", "Phrases"),
                ["Drawings"] = c.Bool("drawings") ? new JObject(projects.Select(p => (int?)p["MasterProjectId"] ?? (int)p["Id"]).Distinct().Select(m => new JProperty(m.ToString(), DrawingRoot(m, 0)))) : null,
                ["TaskLists"] = Part("tasklist", "TaskLists"),
                ["TimeRegActivities"] = Data["TimeRegActivities"],
                ["ProductRoot"] = Part("products", "ProductRoot"),
                ["ProjectOverviewHeadline"] = Company["ProjectOverviewHeadline"],
                ["CurrentSystemAppVersion"] = Company["CurrentAppVersion"],
                ["ShowUpdateBar"] = OlderThan(c.Str("versionNr"), (string)Company["CurrentAppVersion"])
            };
            int id = _packages.Count + 1;
            _packages[id] = package;
            return Env(new { UpdateSize = (long)package.ToString(Newtonsoft.Json.Formatting.None).Length, PackageId = id });
        }

        private JObject Offline_DownloadPackage(Call c)
        {
            return _packages.TryGetValue(c.Int("packageId"), out var package) ? Env(package) : Env(null, false, "Unknown package");
        }

        /// <summary>
        /// Per function of the project: [predefined checkpoints awaiting, overdue, partly answered
        /// scheme responses], counted in the project and its sub-projects.
        /// </summary>
        private JObject MenuItem_GetBadges(Call c)
        {
            var project = Find("Projects", c.Int("projectId"));
            if (project == null)
            {
                return Env(null, false, "The project does not exist.");
            }
            var projectIds = SubTree((int)project["Id"]);
            var master = Find("Projects", (int?)project["MasterProjectId"] ?? (int)project["Id"]) ?? project;
            var schemeMenu = Items("Schemes").ToDictionary(s => (int)s["Id"], s => (int?)s["MenuItemId"] ?? 0);
            var badges = new JObject();
            foreach (int menuItemId in (master["ProjectMenuItems"] as JArray ?? new JArray()).Select(x => (int)x["MenuItemId"]))
            {
                var open = Items("PredefinedCheckpoints").Where(x => projectIds.Contains((int)x["ProjectId"]) && IsNull(x["Done"]) && IsNull(x["Deleted"])
                    && schemeMenu.TryGetValue((int)x["SchemeId"], out var m) && m == menuItemId).ToList();
                int overdue = open.Count(x => !IsNull(x["Deadline"]) && (DateTime)x["Deadline"] < DateTime.Now);
                int partial = Items("SchemeResponseHeaders").Count(x => (int?)x["MenuItemId"] == menuItemId && projectIds.Contains((int)x["ProjectId"]) && !((bool?)x["Done"] ?? false));
                badges[menuItemId.ToString()] = new JArray(open.Count - overdue, overdue, partial);
            }
            return Env(badges);
        }

        private static bool IsNull(JToken token) => token == null || token.Type == JTokenType.Null;

        /// <summary>
        /// Task count per status id. New form: projectId (0 = every project), statusIds[], all,
        /// scheduled, priorityIds[], entrepriseIds[], excludeTaskIds[]; old form: menuItemId and
        /// projectId, counting every task of the function's statuses.
        /// </summary>
        private JObject Task_GetTaskCount(Call c)
        {
            var statusIds = c.Query["menuItemId"] == null ? c.Ints("statusIds")
                : Items("TaskStatuses").Where(s => (int)s["MenuItemId"] == c.Int("menuItemId")).Select(s => (int)s["StatusId"]).ToList();
            return Env(FilterTasks(c, statusIds, c.Query["all"] == null || c.Bool("all"))
                .GroupBy(t => (int)t["StatusId"]).ToDictionary(g => g.Key.ToString(), g => g.Count()));
        }

        /// <summary>
        /// Tasks of the filters (as GetTaskCount, plus taskListId), from index from up to to, each
        /// with IsMine for the user.
        /// </summary>
        private JObject Task_Get(Call c)
        {
            int from = c.Int("from"), to = c.Query["to"] == null ? int.MaxValue : c.Int("to");
            return Env(FilterTasks(c, c.Ints("statusIds"), c.Bool("all")).Skip(from).Take(Math.Max(0, to - from)).Select(t =>
            {
                var task = (JObject)t.DeepClone();
                task["IsMine"] = c.User != null && Mine(c.User, t);
                return task;
            }));
        }

        private static bool Mine(JObject user, JObject task) => Ids(task, "UserIds").Contains((int)user["Id"])
            || Ids(task, "EntrepriseIds").Intersect(Ids(user, "EntrepriseIds")).Any() || Ids(task, "UserGroupIds").Intersect(Ids(user, "UserGroupIds")).Any();

        /// <summary>
        /// The tasks of the task list filters; without all only those assigned to the user, their
        /// profession or their user group.
        /// </summary>
        private IEnumerable<JObject> FilterTasks(Call c, List<int> statusIds, bool all)
        {
            int projectId = c.Int("projectId");
            var projectIds = projectId == 0 ? Projects(c.User).Select(p => (int)p["Id"]).ToList() : SubTree(projectId);
            int scheduled = c.Int("scheduled") == 0 ? 3 : c.Int("scheduled");
            var priorityIds = c.Ints("priorityIds");
            var entrepriseIds = c.Ints("entrepriseIds");
            var excluded = c.Ints("excludeTaskIds");
            int taskListId = c.Int("taskListId");
            return Items("Tasks").Where(t => projectIds.Contains((int)t["ProjectId"])
                && (statusIds.Count == 0 || statusIds.Contains((int)t["StatusId"]))
                && (all || c.User == null || Mine(c.User, t))
                && (taskListId <= 0 || (int?)t["TaskListId"] == taskListId)
                && (scheduled & (IsNull(t["Deadline"]) ? 2 : 1)) != 0
                && (priorityIds.Count == 0 || priorityIds.Contains((int?)t["PriorityId"] ?? 0))
                && (entrepriseIds.Count == 0 || Ids(t, "EntrepriseIds").Count == 0 || Ids(t, "EntrepriseIds").Intersect(entrepriseIds).Any())
                && !excluded.Contains((int)t["Id"])
                && !((bool?)t["Hidden"] ?? false));
        }

        private JObject CommunicationPlus_GetUnreadCount(Call c)
        {
            return Env((int?)c.User?["UnreadMessages"] ?? 0);
        }

        private JObject Phrase_GetByMasterProjectId(Call c)
        {
            return Env(Items("Phrases").Where(p => (int?)p["MasterProjectId"] == c.Int("masterProjectId")));
        }
    }
}
