/*
 * Keeps the task list filter choices that are stored in preferences under "task_list_settings" and
 * turns them into selectable FilterItem arrays for Entreprises, priorities, app functions and task
 * lists. Initialize loads the stored TaskListSettings, fetches each source list and marks items as
 * selected from the stored ids. A view first calls GetFiltersForType, which remembers the chosen
 * type, then passes the edited array to UpdateFiltersForCurrentType, which writes the selected ids
 * into the settings and saves them. The ShowAll and SelectedTaskListId setters save at once, while
 * ToggleScheduleType changes only the settings held in memory.
 */
using AppLibrary.Database;
using AppLibrary.Helpers;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace AppLibrary.ViewModels.NewArchitecture.Task
{
    public class FilterViewModel : ViewModel
    {
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        public static string TextProfessions => TextManager.Current.Get("App.SyncContent", "Entrepriser");
        public static string TextUserGroups => TextManager.Current.Get("App.SyncContent", "UserGroups");
        public static string TextUsers => TextManager.Current.Get("App.SyncContent", "Users");
        public static string TextPriorites => TextManager.Current.Get("App.DrawingFilter", "Priorities");
        public static string TextStatusses => TextManager.Current.Get("App.DrawingFilter", "TitleStatuses");
        public static string TextAppFunctions => TextManager.Current.Get("App.SyncContent", "MenuItems");
        public static string TextTaskLists => TextManager.Current.Get("App.SyncContent", "TaskLists");
        public static string TextRejected => TextManager.Current.Get("App.TaskList", "Rejected");
        public static string TextScheduled => TextManager.Current.Get("App.DrawingFilter", "Scheduled");
        public static string TextSingularScheduled => TextManager.Current.Get("App.DrawingFilter", "SingularScheduled");
        public static string TextUnscheduled => TextManager.Current.Get("App.DrawingFilter", "Unscheduled");
        public static string TextSeeOwn => TextManager.Current.Get("App.DrawingFilter", "SeeOwn");
        public static string TextSeeAll => TextManager.Current.Get("App.DrawingFilter", "SeeAll");
        public static string TextFiltering => TextManager.Current.Get("App.DrawingFilter", "Filtering");
        public static string TextSelected => TextManager.Current.Get("App.TaskList", "Selected");
        public static string TextScheduledTitle => TextManager.Current.Get("App.ViewTask", "Scheduled");

        private List<TaskStatus> _allStatuses;
        /// <summary>
        /// Set by GetFiltersForType and read by UpdateFiltersForCurrentType, so the two must be
        /// called in that order for the same type.
        /// </summary>
        private FilterViewModel.FilterType _currentType;
        /// <summary>
        /// Loaded from and saved to preferences as a whole; it stays null when nothing was stored,
        /// and Initialize then builds no filters.
        /// </summary>
        private TaskListSettings _currentSettings;

        /// <summary>
        /// Stays false when no settings were stored or the Entreprise lookup failed, even if other
        /// filters were built.
        /// </summary>
        public bool FiltersInited => FilterEntreprises != null;
        /// <summary>
        /// Each setter writes to the held settings and persists them at once.
        /// </summary>
        public bool ShowAll
        {
            get
            {
                return _currentSettings.ShowAll;
            }
            set
            {
                _currentSettings.ShowAll = value;
                SaveFilters();
            }
        }
        public int SelectedTaskListId
        {
            get
            {
                return _currentSettings.TaskListId;
            }
            set
            {
                _currentSettings.TaskListId = value;
                SaveFilters();
            }
        }

        public ScheduledTypes FilterScheduled => _currentSettings.ScheduledTypes;
        public FilterItem[] FilterEntreprises { get; private set; }
        public FilterItem[] FilterPriorities { get; private set; }
        public FilterItem[] FilterAppFunctions { get; private set; }
        public FilterItem[] FilterTaskLists { get; private set; }
        /// <summary>
        /// Joins the titles of selected items for a summary line, so selected "A" and "C" give "A,
        /// C"; nothing selected gives an empty string.
        /// </summary>
        public string DetailTextEntreprises => string.Join(", ", FilterEntreprises.Where(x => x.Selected).Select(x => x.Title));
        public string DetailTextPriorities => string.Join(", ", FilterPriorities.Where(x => x.Selected).Select(x => x.Title));
        public string DetailTextAppFunctions => string.Join(", ", FilterAppFunctions.Where(x => x.Selected).Select(x => x.Title));
        public string DetailTextTaskLists => string.Join(", ", FilterTaskLists.Where(x => x.Selected).Select(x => x.Title));

        public override async System.Threading.Tasks.Task<bool> Initialize()
        {
            _currentSettings = PrefUtil.Get<TaskListSettings>("task_list_settings");
            if (_currentSettings != null)
            {
                // A failed status lookup ends initialization with false before any filter is
                // built.
                Result resultStatuses = await System.Threading.Tasks.Task.Run(() => { return TaskManager.Current.TaskStatusGetAll(); });

                if (resultStatuses.Success)
                {
                    _allStatuses = resultStatuses.GetData<List<TaskStatus>>();
                }
                else return false;

                // Uses the selected project's master project when a project is selected, otherwise
                // the project id stored in the settings. A failed lookup leaves FilterEntreprises
                // null and initialization goes on.
                Result resultEntreprises = await System.Threading.Tasks.Task.Run(() => Helper.Current.EntrepriseGetAll(ProjectModel.Current.SelectedProject?.MasterProjectId ?? _currentSettings.ProjectId));
                if (resultEntreprises.Success)
                {
                    var entreprises = resultEntreprises.GetData<List<Entreprise>>();

                    FilterEntreprises = entreprises.Select(x => new FilterItem
                    {
                        Id = x.Id,
                        Title = x.Name,
                        Selected = _currentSettings.EntrepriseIds.Contains(x.Id)
                    }).ToArray();
                }

                List<ServicePriorityColor> allPriorities = TaskManager.Current.GetPriorityColors();
                // Prepends an entry with Id 0 so 0 can be stored among PriorityIds and shown as
                // selected like any other priority.
                allPriorities.Insert(0, new ServicePriorityColor { Id = 0, Name = "Ingen" });

                FilterPriorities = allPriorities.Select(x => new FilterItem
                {
                    Id = x.Id,
                    Title = x.Name,
                    Selected = _currentSettings.PriorityIds.Contains(x.Id)
                }).ToArray();

                // Only menu items of type Assignment become app-function filters; a failed or null
                // menu result ends initialization with false.
                Result projectAppFunctions = ProjectMenuManager.ProjectMenuGet();
                if (!projectAppFunctions.Success) return false;
                List<MenuItem> appFunctions = projectAppFunctions.GetData<List<MenuItem>>();
                if (appFunctions == null) return false;
                var filteredFunctions = appFunctions.Where(x => x.Type == MenuItemType.Assignment);
                // An empty AppFunctionIds means no restriction, so every item starts selected:
                // with stored [] and assignment items 3 and 5, both are selected and ids 3 and 5
                // go to the task list query below.
                FilterAppFunctions = filteredFunctions.Select(x => new FilterItem
                {
                    Id = x.Id,
                    Title = x.Name,
                    Selected = _currentSettings.AppFunctionIds.Length == 0 || _currentSettings.AppFunctionIds.Contains(x.Id)
                }).ToArray();

                // Task lists are built after the app-function filter because the query uses its
                // selected ids. Outside Global mode a failed query leaves FilterTaskLists null; in
                // Global mode it is an empty array.
                if (MenuItemModel.Current.Mode != MenuItemModelMode.Global)
                {
                    var taskListsForProject = new List<AppLibrary.Model.TaskList>();
                    // The entry with Id 0 stands for all task lists, so a stored TaskListId of 0
                    // selects it.
                    taskListsForProject.Add(new AppLibrary.Model.TaskList() { Id = 0, Name = GeneralTexts.TextAll });

                    Result resultTaskLists = TaskManager.Current.TaskListGet(_currentSettings.ProjectId, 0, FilterAppFunctions.Where(x => x.Selected).Select(x => x.Id).ToArray());
                    if (resultTaskLists.Success)
                    {
                        taskListsForProject.AddRange(resultTaskLists.GetData<List<AppLibrary.Model.TaskList>>());

                        FilterTaskLists = taskListsForProject.Select(x => new FilterItem
                        {
                            Id = x.Id,
                            Title = x.Name,
                            Selected = x.Id == _currentSettings.TaskListId,
                        }).ToArray();
                    }
                }
                else FilterTaskLists = new FilterItem[0];

                // Set even when the Entreprise or task list lookup failed; those arrays are then
                // null.
                Loaded = true;
            }

            return Loaded;
        }

        /// <summary>
        /// Returns the current array for the type and remembers the type for the next
        /// UpdateFiltersForCurrentType call; an unknown value returns null but is still remembered.
        /// </summary>
        public FilterItem[] GetFiltersForType(FilterType type)
        {
            _currentType = type;

            switch (type)
            {
                case FilterType.AppFunctions:
                    return FilterAppFunctions;
                case FilterType.Professions:
                    return FilterEntreprises;
                case FilterType.Priorities:
                    return FilterPriorities;
                case FilterType.TaskLists:
                    return FilterTaskLists;
                default:
                    return null;
            }
        }

        public void UpdateFiltersForCurrentType(FilterItem[] filterItems)
        {
            switch (_currentType)
            {
                case FilterType.AppFunctions:
                    FilterAppFunctions = filterItems;
                    // Choosing app functions also replaces StatusIds with the statuses of each
                    // selected function, concatenated in order without removing duplicates:
                    // statuses {1,2} and {2,4} give [1,2,2,4], and selecting none gives an empty
                    // array.
                    _currentSettings.AppFunctionIds = FilterAppFunctions.Where(x => x.Selected).Select(x => x.Id).ToArray();
                    List<int> chosenStatusses = new List<int>();
                    for (int i = 0; i < _currentSettings.AppFunctionIds.Length; i++)
                    {
                        var statuses = TaskManager.Current.TaskStatusGet(_currentSettings.AppFunctionIds[i]);
                        chosenStatusses.AddRange(statuses.Select(x => x.StatusId));
                    }
                    _currentSettings.StatusIds = chosenStatusses.ToArray();
                    break;
                case FilterType.Professions:
                    FilterEntreprises = filterItems;
                    _currentSettings.EntrepriseIds = FilterEntreprises.Where(x => x.Selected).Select(x => x.Id).ToArray();
                    break;
                case FilterType.Priorities:
                    FilterPriorities = filterItems;
                    _currentSettings.PriorityIds = FilterPriorities.Where(x => x.Selected).Select(x => x.Id).ToArray();
                    break;
                case FilterType.TaskLists:
                    FilterTaskLists = filterItems;
                    // Only the first selected item counts; if none is selected, FirstOrDefault
                    // returns a default FilterItem whose Id is 0, which matches the "all" entry.
                    _currentSettings.TaskListId = FilterTaskLists.FirstOrDefault(x => x.Selected).Id;
                    break;
                default:
                    break;
            }

            SaveFilters();             
        }

        /// <summary>
        /// Clears the given ScheduledTypes flag when it is set and adds it otherwise, leaving other
        /// flags as they were. For a combined value, all its flags are cleared only when every one
        /// is set; otherwise all are added.
        /// </summary>
        public void ToggleScheduleType(ScheduledTypes scheduleType)
        {
            if (FilterScheduled.HasFlag(scheduleType))
            {
                _currentSettings.ScheduledTypes &= ~scheduleType;
            }
            else
            {
                _currentSettings.ScheduledTypes |= scheduleType;
            }
        }
        public void SaveFilters()
        {
            PrefUtil.Save("task_list_settings", _currentSettings);
        }

        /// <summary>
        /// As a struct, items read from these arrays are copies; edits reach the settings only when
        /// the edited array is handed to UpdateFiltersForCurrentType.
        /// </summary>
        public struct FilterItem
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public bool Selected { get; set; }
        }

        public enum FilterType
        {
            Professions,
            Priorities,
            AppFunctions,
            TaskLists
        }
    }
}
