using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    using TaskStatus = AppLibrary.Model.TaskStatus;
    /// <summary>
    /// Holds the app functions (menu items) of the selected project, or the task functions in
    /// global mode, and the one the user picked. It is shared through Current.
    /// </summary>
    public class MenuItemModel
    {
        private static MenuItemModel _current;

        public static MenuItemModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new MenuItemModel();
                }
                return _current;
            }
        }

        private List<MenuItem> _items = new List<MenuItem>();

        private MenuItemModel()
        {
        }

        public MenuItemModelMode Mode { get; set; }

        public MenuItem SelectedMenuItem { get; set; }

        /// <summary>
        /// Set after something was registered, so the function list reloads its badges.
        /// </summary>
        public bool ShouldRefresh { get; set; }

        public List<MenuItem> TaskItems => _items.Where(x => x.MasterTypeId == (int)MenuItemType.Assignment).ToList();
        public List<MenuItem> DocumentationItems => _items.Where(x => x.Type == MenuItemType.Documentation).ToList();
        public List<MenuItem> SchemeItems => _items.Where(x => x.Type == MenuItemType.Scheme || x.Type == MenuItemType.SchemeWithDescription).ToList();

        public int Count => _items.Count;
        public bool HasDocumentationMenuItems => DocumentationItems.Count > 0;
        public bool HasSchemeMenuItems => SchemeItems.Count > 0;
        public bool HasTaskMenuItems => TaskItems.Count > 0;

        public string SelectedMenuItemName => SelectedMenuItem?.Name;
        public bool AllowBarcodeAsLocation => SelectedMenuItem?.AllowBarcodeAsLocation ?? false;

        /// <summary>
        /// A scheme function "with description" asks for a location description with its response.
        /// </summary>
        public bool HasDescription => SelectedMenuItem?.Type == MenuItemType.SchemeWithDescription;

        public string TextTitle => TextManager.Current.Get("App.Menu", "GlobalTasks");
        public string TextShowAll => TextManager.Current.Get("App.TaskMenuChooser", "ShowAll");
        public string TextShowOwn => TextManager.Current.Get("App.TaskMenuChooser", "ShowOwn");
        public string TextSelectAppFunction => TextManager.Current.Get("App.TaskMenuChooser", "Title");
        public string TextCreate => TextManager.Current.Get("App.General", "Create");
        public string TextCreateFromDrawing => TextManager.Current.Get("App.TaskMenuChooser", "CreateFromDrawing");
        public string TextLocalTasks => TextManager.Current.Get("App.TaskList", "LocalTasks");
        public string TextReadOut => TextManager.Current.Get("App.DownloadTasks", "Title");

        /// <summary>
        /// Actions on a task function, as the selected item allows them. Local tasks are offered
        /// while some wait for upload; reading tasks out for offline work is offered in offline mode.
        /// </summary>
        private List<(MenuItemEvent Event, string Text)> TaskOptionList
        {
            get
            {
                MenuItem item = SelectedMenuItem;
                var list = CreateAndSeeOptions(item, DocumentationType.Task);
                if (item != null && TaskManager.Current.CountLocalTasks(ProjectModel.Current.SelectedProjectId, item.Id) > 0)
                {
                    list.Add((MenuItemEvent.ShowLocal, TextLocalTasks));
                }
                if (SettingsHelper.Current.OfflineModeEnabled)
                {
                    list.Add((MenuItemEvent.ReadOut, TextReadOut));
                }
                return list;
            }
        }

        /// <summary>
        /// In global mode (and for inspections) tasks are only listed: own first, then all. The
        /// "show all" row has no item and offers both.
        /// </summary>
        private List<(MenuItemEvent Event, string Text)> GlobalTaskOptionList
        {
            get
            {
                var list = new List<(MenuItemEvent Event, string Text)>();
                if (SelectedMenuItem?.AllowSeeOwn ?? true)
                {
                    list.Add((MenuItemEvent.SeeOwn, TextShowOwn));
                }
                if (SelectedMenuItem?.AllowSeeAll ?? true)
                {
                    list.Add((MenuItemEvent.SeeAll, TextShowAll));
                }
                return list;
            }
        }

        /// <summary>
        /// Creating (also from a drawing) and listing own or all registrations, as the item allows;
        /// for schemes the lists are of responses.
        /// </summary>
        private List<(MenuItemEvent Event, string Text)> CreateAndSeeOptions(MenuItem item, DocumentationType type)
        {
            var list = new List<(MenuItemEvent Event, string Text)>();
            if (item?.AllowCreate ?? false)
            {
                list.Add((MenuItemEvent.Create, TextCreate));
                list.Add((MenuItemEvent.CreateFromDrawing, TextCreateFromDrawing));
            }
            if (item?.AllowSeeOwn ?? false)
            {
                list.Add((MenuItemEvent.SeeOwn, type == DocumentationType.Scheme ? SchemeModel.Current.TextSeeOwnResponses : TextShowOwn));
            }
            if (item?.AllowSeeAll ?? false)
            {
                list.Add((MenuItemEvent.SeeAll, type == DocumentationType.Scheme ? SchemeModel.Current.TextSeeAllResponses : TextShowAll));
            }
            return list;
        }

        public string[] TaskOptions => TaskOptionList.Select(x => x.Text).ToArray();
        public string[] GlobalTaskOptions => GlobalTaskOptionList.Select(x => x.Text).ToArray();
        public string[] DocumentationLongPressOptions => CreateAndSeeOptions(SelectedMenuItem, DocumentationType.Documentation).Select(x => x.Text).ToArray();
        public string[] SchemeLongPressOptions => CreateAndSeeOptions(SelectedMenuItem, DocumentationType.Scheme).Select(x => x.Text).ToArray();

        /// <summary>
        /// The index is the position in the task options shown for the selection: the global ones
        /// in global mode or for an inspection function, the normal ones otherwise.
        /// </summary>
        public MenuItemEvent SelectTaskOption(int index)
        {
            return Pick(Mode == MenuItemModelMode.Global || SelectedMenuItem?.ModuleType == ModuleTypeEnum.Inspection ? GlobalTaskOptionList : TaskOptionList, index);
        }

        /// <summary>
        /// The index is the position in the long-press options of a scheme or documentation
        /// function.
        /// </summary>
        public MenuItemEvent SelectLongPressOption(int index, DocumentationType type)
        {
            return Pick(CreateAndSeeOptions(SelectedMenuItem, type), index);
        }

        private static MenuItemEvent Pick(List<(MenuItemEvent Event, string Text)> options, int index)
        {
            return index >= 0 && index < options.Count ? options[index].Event : MenuItemEvent.Cancel;
        }

        /// <summary>
        /// Selects by the section's position among the non-empty sections (documentation, schemes,
        /// tasks) and the index within it, as the function list shows them.
        /// </summary>
        public void Select(int section, int index)
        {
            List<List<MenuItem>> sections = new[] { DocumentationItems, SchemeItems, TaskItems }.Where(x => x.Count > 0).ToList();
            SelectedMenuItem = section < sections.Count && index >= 0 && index < sections[section].Count ? sections[section][index] : null;
        }

        /// <summary>
        /// Selects the only scheme function, when the function list is skipped.
        /// </summary>
        public void SelectForSkip()
        {
            SelectedMenuItem = SchemeItems.FirstOrDefault();
        }

        public void ClearSelected()
        {
            SelectedMenuItem = null;
        }

        /// <summary>
        /// Loads the functions again; their badges are read anew on the next LoadBadges.
        /// </summary>
        public async Task Refresh()
        {
            await Load();
            lock (_badgeLock)
            {
                _badgeTask = null;
            }
        }

        private readonly object _badgeLock = new object();
        private Task<bool> _badgeTask;
        private Dictionary<int, BadgeData> _badges = new Dictionary<int, BadgeData>();

        /// <summary>
        /// Reads the badges of all functions once (again after ShouldRefresh); every caller waits
        /// for the same read. True when some function has a badge.
        /// </summary>
        public Task<bool> LoadBadges()
        {
            lock (_badgeLock)
            {
                if (_badgeTask == null || ShouldRefresh)
                {
                    ShouldRefresh = false;
                    _badgeTask = Task.Run(() => ReadBadges());
                }
                return _badgeTask;
            }
        }

        /// <summary>
        /// Null for a function without badges (documentation) or before LoadBadges.
        /// </summary>
        public BadgeData BadgesForId(int id)
        {
            return _badges.TryGetValue(id, out BadgeData data) ? data : null;
        }

        /// <summary>
        /// Scheme functions get their open predefined checkpoints (awaiting, overdue) and partial
        /// responses on the project; task functions their task counts per status, merged by status
        /// colour, and their local tasks. In global mode the "show all" row (0) sums all task
        /// functions.
        /// </summary>
        private async Task<bool> ReadBadges()
        {
            int projectId = Mode == MenuItemModelMode.Global ? 0 : ProjectModel.Current.SelectedProjectId;
            var badges = new Dictionary<int, BadgeData>();

            List<MenuItem> schemeItems = SchemeItems;
            Dictionary<int, (int awaiting, int overdue)> checkpoints = schemeItems.Count > 0
                ? PredefinedCheckpointManager.GetPredefinedCount(projectId, 0, schemeItems.Select(x => x.Id).ToArray())
                : new Dictionary<int, (int awaiting, int overdue)>();
            // Online, the server counts the project's checkpoints and partial responses: [awaiting, overdue, partial].
            Result serverResult = schemeItems.Count > 0 && projectId > 0 && !SettingsHelper.Current.OfflineModeEnabled
                ? await Service.NewDesign.TaskService.Current.GetTaskCounts(projectId) : null;
            var serverCounts = serverResult != null && serverResult.Success ? serverResult.Data as Dictionary<int, int[]> : null;
            foreach (MenuItem item in schemeItems)
            {
                checkpoints.TryGetValue(item.Id, out var counts);
                int[] server = serverCounts != null && serverCounts.TryGetValue(item.Id, out int[] s) && s.Length > 2 ? s : null;
                badges[item.Id] = new BadgeData
                {
                    MenuItemId = item.Id,
                    PredefinedCheckPointsAwaiting = server?[0] ?? counts.awaiting,
                    PredefinedCheckPointsOverdue = server?[1] ?? counts.overdue,
                    PartialSchemeHeaders = (server?[2] ?? 0) + SchemeManager.Current.GetPartialResponseCount(projectId, item.Id)
                };
            }

            var all = new BadgeData { TaskCount = new Dictionary<int, int>() };
            var allStatuses = new List<TaskStatus>();
            foreach (MenuItem item in TaskItems)
            {
                List<TaskStatus> statuses = TaskManager.Current.TaskStatusGet(item.Id);
                var data = new BadgeData
                {
                    MenuItemId = item.Id,
                    TaskCount = await Helper.Current.TaskCountGet(item.Id, projectId),
                    LocalTaskCount = TaskManager.Current.CountLocalTasks(projectId, item.Id)
                };
                await data.CreateFilteredCounts(statuses);
                badges[item.Id] = data;

                foreach (KeyValuePair<int, int> count in data.TaskCount)
                {
                    all.TaskCount[count.Key] = (all.TaskCount.TryGetValue(count.Key, out int sum) ? sum : 0) + count.Value;
                }
                all.LocalTaskCount += data.LocalTaskCount;
                allStatuses.AddRange(statuses);
            }

            if (Mode == MenuItemModelMode.Global)
            {
                await all.CreateFilteredCounts(allStatuses);
                badges[0] = all;
            }

            _badges = badges;
            return badges.Values.Any(x => x.PredefinedCheckPointsAwaiting + x.PredefinedCheckPointsOverdue + x.PartialSchemeHeaders + x.LocalTaskCount > 0 || (x.TaskCount?.Values.Any(c => c > 0) ?? false));
        }

        /// <summary>
        /// Every stored menu item, whatever project it belongs to.
        /// </summary>
        public List<MenuItem> GetAll()
        {
            return ProjectMenuManager.ProjectMenuGet().Data as List<MenuItem> ?? new List<MenuItem>();
        }

        /// <summary>
        /// Loads the active functions in their order: in global mode (or with no project) the task
        /// functions, otherwise those linked to the selected project's master project.
        /// </summary>
        public async Task Load()
        {
            Project project = ProjectModel.Current.SelectedProject;

            Result result = await Task.Run(() => Mode == MenuItemModelMode.Global || project == null
                ? ProjectMenuManager.ProjectMenuGetFromType((int)MenuItemType.Assignment)
                : ProjectMenuManager.ProjectMenuGet(SettingsHelper.Current.OfflineModeEnabled, project.MasterProjectId, project.Id == project.MasterProjectId ? 0 : project.Id));

            _items = result.Success ? ((List<MenuItem>)result.Data).Where(x => x.Active).OrderBy(x => x.OrderBy).ToList() : new List<MenuItem>();
        }

        /// <summary>
        /// Selects the menu item with the id. When there is none, an inspection in progress has
        /// no function to run in, so its task is dropped.
        /// </summary>
        public async Task SelectById(int id)
        {
            SelectedMenuItem = _items.FirstOrDefault(x => x.Id == id) ?? await Task.Run(() => GetAll().FirstOrDefault(x => x.Id == id));

            if (SelectedMenuItem == null)
            {
                InspectionViewModel.Current.CleanUp();
            }
        }

        public void CleanUp()
        {
            _items = new List<MenuItem>();
            SelectedMenuItem = null;
            ShouldRefresh = false;
            _badgeTask = null;
        }
    }
}
