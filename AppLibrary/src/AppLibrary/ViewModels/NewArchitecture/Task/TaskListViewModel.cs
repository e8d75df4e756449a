/*
 * Backs a task list grouped into status sections. Initialize reads the saved settings and loads
 * statuses and menu items on a background thread. GetInitialTasks then fetches the first page per
 * status, from the server or, in offline mode, from local storage, and BuildSections splits the
 * result into parallel per-section lists: Sections, _tasks, _displayItems and _statusIds, all
 * indexed by a section's Index. ReloadDisplayList flattens the visible sections, plus the rows of
 * the open ones, into Tasks. SelectTask and OnTaskLongpress store a (section, index) pair that
 * later calls such as OnTaskDataChanged, DeleteTask, PlanTask and TakeTask read back, so a
 * selection must come before those calls.
 */
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using AppLibrary.Util;
using AppLibrary.ViewModels.NewDesign;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.ViewModels.NewArchitecture.Task
{
    /// <summary>
    /// Every public method returns its outcome as a bool, a string array or an ActionType, and the
    /// calling view decides what to show.
    /// </summary>
    public class TaskListViewModel : ViewModel
    {
        /// <summary>
        /// A new empty dictionary is returned on each read, so this view model declares no expected
        /// incoming data keys.
        /// </summary>
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        // Constants
        private const int PAGE_SIZE = 20;

        // Public properties
        public static string TextTitle =>
            MenuItemModel.Current.SelectedMenuItem != null
            && MenuItemModel.Current.SelectedMenuItem.Type == MenuItemType.Assignment
            ? MenuItemModel.Current.SelectedMenuItem.Name
            : GeneralTexts.TextGlobalTasks;
        /// <summary>
        /// Set by OnTaskLongpress to the task behind the most recent long press.
        /// </summary>
        public Model.Task LongPressTask { get; private set; }
        /// <summary>
        /// Rebuilt on every read. Outside Global mode it has three entries, and two in Global mode,
        /// where the drawing option is left out. SelectExtraOption matches the chosen entry by its
        /// text, so the same index can mean different actions in different modes.
        /// </summary>
        public static string[] ExtraOptions =>
            (MenuItemModel.Current.Mode != MenuItemModelMode.Global)
            ? new string[] {
                    TextShowOnDrawing,
                    TextShowOnMap,
                    TextSendEmail
                }
            : new string[] {
                    TextShowOnMap,
                    TextSendEmail
                };
        /// <summary>
        /// The entries of Sections whose Visible is true, in their original order.
        /// DisplayItemsForSection maps a position in this array back to the section's Index.
        /// </summary>
        public TaskListSection[] VisibleSections { get; private set; }
        /// <summary>
        /// One entry per section. A section's Index is its position here and in _tasks,
        /// _displayItems and _statusIds.
        /// </summary>
        public List<TaskListSection> Sections { get; private set; }
        /// <summary>
        /// Flattened rows for the view: each visible section header, since the section object is
        /// itself a list item, followed by its rows when the section is open.
        /// </summary>
        public List<TaskListItem> Tasks { get; private set; }
        /// <summary>
        /// Reads the stored settings again under the same key that Initialize uses and compares
        /// them with the copy loaded at Initialize or ReloadForSettings, using
        /// TaskListSettings.Equals.
        /// </summary>
        public bool SettingsWereUpdated
        {
            get
            {
                var settings = PrefUtil.Get<TaskListSettings>("task_list_settings");
                return !_currentSettings.Equals(settings);
            }
        }

        // Public static properties
        public static string TextShowOnMap => TextManager.Current.Get("App.DrawingOverview", "ShowOnMap");
        public static string TextDeadline => TextManager.Current.Get("App.ViewTask", "RealDeadline");
        public static string TextSingularScheduled => TextManager.Current.Get("App.DrawingFilter", "SingularScheduled");
        public static string TextShowOnDrawing => ProjectModel.Current.TextShowOnDrawing;
        public static string TextSendEmail => TextManager.Current.Get("App.TaskList", "SendEmail");
        public static string TextTakeTask => TextManager.Current.Get("App.TaskList", "TakeTask");
        public static string TextChangeDeadline => TextManager.Current.Get("App.TaskList", "ChangeDeadline");
        public static string TextShowCustomerInfo => TextManager.Current.Get("App.ProjectList", "ShowCustomerInfo");
        public static string TextSureToDeleteTask => TextManager.Current.Get("App.TaskList", "SureToDeleteTask");
        public static string TextNoTasks => TextManager.Current.Get("App.TaskList", "NoTasksSimple");
        public static string TextShowApproved => TextManager.Current.Get("App.TaskList", "ShowApproved");
        public static string TextRouteHelp => TextManager.Current.Get("App.ProjectList", "ExtraFunctionRoute");
        /// <summary>
        /// Each rights flag calls Helper with a fixed rights id on every read, so the result
        /// follows the user's current rights.
        /// </summary>
        public static bool CanChangeDate => Helper.Current.HasRights("b0e1387c-3cc5-4898-a4e5-a6b1dbbd4a88");
        public static bool CanTakeTask => Helper.Current.HasRights("2befb2c6-3c23-4de8-b052-93ce99a4c681");
        public static bool CanTakeAllTasks => Helper.Current.HasRights("34558196-6b0e-48ac-8a20-699f38f71b92");
        /// <summary>
        /// The drawing overview entry is offered only in Global mode, which is the same mode in
        /// which ExtraOptions leaves out the drawing option.
        /// </summary>
        public static bool ShowDrawingOverviewMenuPoint => MenuItemModel.Current.Mode == MenuItemModelMode.Global;

        public static string SETTINGS_KEY = "settings";
        /// <summary>
        /// The key under which OnTaskDataChanged reads the changed task's id from the message data.
        /// </summary>
        public static string TASK_ID_KEY = "task_id";

        /// <summary>
        /// The next step the view should take after a call into this view model.
        /// </summary>
        public enum ActionType
        {
            None,
            Alert,
            GoToTask,
            GoToInspection,
            ShowCustomerInfo,
            ChangeDeadline,
            TakeTask,
            DeleteTask,
            ShowOnDrawing,
            ShowOnMap,
            SendEmail,
            ReloadUI,
            GoToEquipmentInspection,
            Directions
        }

        // Private fields
        private bool _loadingPage;
        /// <summary>
        /// Null until Initialize or ReloadForSettings reads it. GetInitialTasks overwrites its
        /// ExcludeTasks.
        /// </summary>
        private TaskListSettings _currentSettings;
        /// <summary>
        /// Per section, the status ids merged into it. LoadNextPage sends these ids when it
        /// requests more rows, and OnTaskDataChanged uses them to find a section for a task by its
        /// status.
        /// </summary>
        private List<List<int>> _statusIds;
        private List<Model.TaskStatus> _taskStatusses;
        /// <summary>
        /// Per section, the loaded tasks. Position i here matches the TaskMinimal row whose Index
        /// is i in the same section of _displayItems.
        /// </summary>
        public List<List<Model.Task>> _tasks;
        /// <summary>
        /// Per section, one row per task in _tasks order, plus a trailing LoadMoreTasksItem while
        /// fewer tasks are loaded than the section's TotalCount.
        /// </summary>
        private List<List<TaskListItem>> _displayItems;
        private List<MenuItem> _menuItems;
        /// <summary>
        /// Written by SelectTask and read by OnTaskDataChanged to find the row whose status
        /// changed.
        /// </summary>
        private (int section, int index) _selectedIndex;
        /// <summary>
        /// Written by OnTaskLongpress and read by DeleteTask, SelectLongpressOption, PlanTask and
        /// TakeTask.
        /// </summary>
        private (int section, int index) _indexOfLongpressTask;
        private string[] _longpressOptions;
        /// <summary>
        /// True means no filter is picked and every section is shown. ToggleFilter moves between
        /// this state and the filtered state.
        /// </summary>
        private bool _allFiltersOff;
        public bool ReloadUI { get; private set; }
        /// <summary>
        /// SelectExtraOption replaces this with an empty list when the email option is picked, and
        /// ToggleId edits it afterwards.
        /// </summary>
        public List<int> SelectedIds { get; private set; }
        public string AlertMessage { get; private set; }
        /// <summary>
        /// Static, so every instance shares it. It holds the names of the sections the user has
        /// filtered on.
        /// </summary>
        public static List<string> SelectedFilters { get; set; }

        #region Public methods
        /// <summary>
        /// Deletes the task at the long-press position through TaskService. Only after the server
        /// reports success are the local lists changed. On failure the lists stay as they were, and
        /// the alert text is set for the view.
        /// </summary>
        public async Task<ActionType> DeleteTask()
        {
            // Remove task from the list
            var task = _tasks[_indexOfLongpressTask.section][_indexOfLongpressTask.index];
            var result = await TaskService.Current.DeleteTask(task.Id);

            if (result.Success)
            {
                // The task is removed from both _tasks and _displayItems, and the later rows of
                // this section have their indexes shifted down.
                RemoveTaskAtIndex(_indexOfLongpressTask.section, _indexOfLongpressTask.index);
                ReloadDisplayList();
                return ActionType.ReloadUI;
            }
            else
            {
                AlertMessage = "Task could not be deleted.";
                return ActionType.Alert;
            }
        }

        /// <summary>
        /// Adds the id when it is absent and removes it when present, so the list never holds the
        /// same id twice from this method.
        /// </summary>
        public void ToggleId(int id)
        {
            if (SelectedIds.Contains(id))
            {
                SelectedIds.Remove(id);
            }
            else
            {
                SelectedIds.Add(id);
            }
        }

        /// <summary>
        /// Maps the picked menu row to a mode: 0 gives SeeOwn, 1 gives SeeAll, and any other value,
        /// negative ones included, gives Cancel.
        /// </summary>
        public static MenuItemSeeMode MenuItemOptionClicked(int index)
        {
            if (index == 0)
                return MenuItemSeeMode.SeeOwn;
            else if (index == 1)
                return MenuItemSeeMode.SeeAll;
            else
                return MenuItemSeeMode.Cancel;
        }

        /// <summary>
        /// The index is checked against the array for the current mode, and an index outside it
        /// returns None. Only the email choice changes state: it starts a new, empty id selection.
        /// </summary>
        public ActionType SelectExtraOption(int index)
        {
            if (index >= 0 && index < ExtraOptions.Length)
            {
                var option = ExtraOptions[index];

                if (option.Equals(TextShowOnDrawing))
                    return ActionType.ShowOnDrawing;
                else if (option.Equals(TextShowOnMap))
                    return ActionType.ShowOnMap;
                else if (option.Equals(TextSendEmail))
                {
                    SelectedIds = new List<int>();
                    return ActionType.SendEmail;
                }
            }

            return ActionType.None;
        }

        /// <summary>
        /// Returns false without loading anything when no settings are stored. Statuses and menu
        /// items have to be in place before GetInitialTasks runs, because BuildSections and
        /// GetDisplayItem look tasks up in them.
        /// </summary>
        public override async Task<bool> Initialize()
        {
            // Starts the filter state with no filter picked, which is the state BuildSections
            // produces, with every section visible.
            _allFiltersOff = true;
            _currentSettings = PrefUtil.Get<TaskListSettings>("task_list_settings") ?? null;

            if (_currentSettings == null)
                return false;

            // The two manager calls run on a thread-pool thread, and both must finish before the
            // await continues.
            await System.Threading.Tasks.Task.Run(() =>
            {
                _taskStatusses = TaskManager.Current.TaskStatusGetAll().GetData<List<Model.TaskStatus>>();
                _menuItems = ProjectMenuManager.ProjectMenuGet().GetData<List<MenuItem>>();
            });

            Loaded = await GetInitialTasks();
            // Both local and server status changes go to OnTaskDataChanged. These callbacks are
            // registered on every call to Initialize.
            ViewModelMessageController.AddAsyncCallback(typeof(TaskCommentModel), TaskCommentModel.ActionType.StatusChangedLocal, OnTaskDataChanged);
            ViewModelMessageController.AddAsyncCallback(typeof(TaskCommentModel), TaskCommentModel.ActionType.StatusChangedServer, OnTaskDataChanged);
            return Loaded;
        }

        /// <summary>
        /// Rebuilds Tasks from the section lists. For visible sections only, Count and MineCount
        /// are recomputed from _tasks, and hidden sections keep their old counts. For example, with
        /// section A visible, open and holding two tasks, and section B visible and closed, Tasks
        /// becomes A, A's two rows, then B.
        /// </summary>
        private void ReloadDisplayList()
        {
            var newTasks = new List<TaskListItem>();

            for (var i = 0; i < Sections.Count; i++)
            {
                var section = Sections[i];

                if (section.Visible)
                {
                    section.MineCount = _tasks[section.Index].Count(x => x.IsMine);
                    section.Count = _tasks[section.Index].Count;
                    newTasks.Add(section);

                    if (section.Open)
                    {
                        // The whole row list is copied, so a trailing load-more row is shown as
                        // well.
                        newTasks.AddRange(_displayItems[section.Index]);
                    }
                }
            }

            Tasks = newTasks;
            VisibleSections = Sections.Where(x => x.Visible).ToArray();
        }

        /// <summary>
        /// The argument is a position in VisibleSections, not in Sections. For example, if only
        /// sections 0 and 2 are visible, position 1 returns the rows of section 2.
        /// </summary>
        public List<TaskListItem> DisplayItemsForSection(int section)
        {
            var index = VisibleSections[section].Index;
            return _displayItems[index];
        }

        /// <summary>
        /// Unlike DisplayItemsForSection, this reads Sections directly by index, counting hidden
        /// sections too.
        /// </summary>
        public bool IsSectionOpen(int section)
        {
            return Sections[section].Open;
        }

        /// <summary>
        /// True only after a filter has been picked and the section is visible. While no filter is
        /// picked, every section returns false even though all of them are shown.
        /// </summary>
        public bool SectionShouldBeActive(int index) => (!_allFiltersOff && Sections[index].Visible);

        /// <summary>
        /// Flips the open state of one section and rebuilds the rows. An index outside Sections is
        /// ignored.
        /// </summary>
        public void ToggleSection(int index)
        {
            if (index >= 0 && index < Sections.Count)
            {
                var section = Sections[index];

                if (section != null)
                {

                    section.Open = !section.Open;
                    ReloadDisplayList();
                }

                VisibleSections = Sections.Where(x => x.Visible).ToArray();
            }
        }

        /// <summary>
        /// The first pick from the no-filter state hides and closes every section, then shows only
        /// the picked one. Later picks flip the picked section's visibility and add or remove its
        /// name in SelectedFilters. Any section left visible is opened. If no section is left
        /// visible, the no-filter state returns, with all sections visible and closed. For example,
        /// picking B among A, B and C shows only B. Picking B again hides it, and since nothing is
        /// visible, A, B and C all come back closed.
        /// </summary>
        public void ToggleFilter(int index)
        {
            if (index >= 0 && index < Sections.Count)
            {
                var tmpTitle = Sections[index];
                var newValue = !tmpTitle.Visible;
                // The shared list can still be null when no instance has filtered yet.
                if (SelectedFilters == null)
                {
                    SelectedFilters = new List<string>();
                }
                if (_allFiltersOff)
                {
                    // The name can already be in the list because the list is static and outlives
                    // earlier instances.
                    if (!SelectedFilters.Contains(tmpTitle.Name))
                    {
                        SelectedFilters.Add(tmpTitle.Name);
                    }

                    foreach (var item in Sections)
                    {
                        item.Visible = false;
                        item.Open = false;
                    }
                    _allFiltersOff = false;
                    tmpTitle.Visible = true;
                }
                else
                {
                    tmpTitle.Visible = newValue;
                    if (!SelectedFilters.Contains(tmpTitle.Name))
                    {
                        SelectedFilters.Add(tmpTitle.Name);
                    }
                    else
                    {
                        SelectedFilters.Remove(tmpTitle.Name);
                    }
                }

                if (tmpTitle.Visible)
                {
                    tmpTitle.Open = true;
                }

                // Runs after either branch, so hiding the last visible section always falls back
                // to showing all of them.
                if (Sections.All(x => !x.Visible))
                {
                    _allFiltersOff = true;
                    foreach (var item in Sections)
                    {
                        item.Visible = true;
                        item.Open = false;
                    }
                }


                ReloadDisplayList();
            }
        }

        /// <summary>
        /// Loads the next page of one section. The _loadingPage flag makes an overlapping call
        /// return false straight away, as does an index outside Sections.
        /// </summary>
        public async Task<bool> LoadNextPage(int sectionIndex)
        {
            if (!_loadingPage && sectionIndex >= 0 && sectionIndex < Sections.Count)
            {
                _loadingPage = true;
                var section = Sections[sectionIndex];
                // PageIndex is advanced before the request and is rolled back if the request
                // fails, so a failed load requests that page again next time.
                section.PageIndex += 1;
                // Page p covers rows p*20 through (p+1)*20-1. For example, after the initial page
                // 0, the first call sets PageIndex to 1 and requests rows 20 to 39.
                int endIndex = section.PageIndex + 1;
                Result result = await TaskListHelper.GetTasks(_currentSettings.ProjectId, _currentSettings.EntrepriseIds, _currentSettings.PriorityIds, _statusIds[section.Index].ToArray(), _currentSettings.TaskListId, _currentSettings.ScheduledTypes, _currentSettings.ShowAll, (section.PageIndex * PAGE_SIZE), (endIndex * PAGE_SIZE - 1));

                if (result.Success)
                {
                    // Remove Load More Tasks trigger from the list (will re-add later if needed)
                    var tasks = result.GetData<List<Model.Task>>();
                    // The last row is the load-more row that started this call. It is dropped here
                    // so the new rows can be appended after the existing ones.
                    _displayItems[section.Index].RemoveAt(_displayItems[section.Index].Count - 1);
                    _tasks[section.Index].AddRange(tasks);

                    for (int i = 0; i < tasks.Count; i++)
                        _displayItems[section.Index].Add(GetDisplayItem(tasks[i], _tasks[section.Index].IndexOf(tasks[i]), section.Index));

                    // The load-more row is added back only while the section still has fewer
                    // loaded tasks than its total.
                    if (_tasks[section.Index].Count < section.TotalCount)
                        _displayItems[section.Index].Add(new LoadMoreTasksItem() { SectionIndex = section.Index });

                    ReloadDisplayList();
                    _loadingPage = false;
                    return true;
                }

                section.PageIndex -= 1;
                _loadingPage = false;
            }

            return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Each input entry holds a status id, that status's first page of tasks and its total
        /// count. Entries are first ordered by status name, then stably regrouped with Rejected
        /// first, then Created, Done, Approved, Definable and every other code, each group keeping
        /// its name order. Consecutive entries with the same status name share one section. For
        /// example, two adjacent "Open" statuses with ids 3 and 7 and totals 10 and 4 form one
        /// section with ids [3, 7] and TotalCount 14.
        /// </summary>
        private void BuildSections((int statusid, Model.Task[] section, int totalcount)[] tasks)
        {
            Sections = new List<TaskListSection>();
            _tasks = new List<List<Model.Task>>();
            _displayItems = new List<List<TaskListItem>>();
            _statusIds = new List<List<int>>();
            TaskListSection currentSection = null;
            string lastStatus = "";
            // Every status id in the input is looked up in _taskStatusses, which Initialize loads.
            var ordered = tasks.OrderBy(x => _taskStatusses.FirstOrDefault(y => y.StatusId == x.statusid).Status)
                .Select(x => (_taskStatusses.FirstOrDefault(y => y.StatusId == x.statusid), x.section, x.totalcount))
                .ToArray();
            int pos = 0;

            foreach ((Model.TaskStatus status, Model.Task[] sectionTasks, int totalCount) in ordered.OrderByDescending(x => x.Item1.Code == TaskStatusCode.Rejected).ThenByDescending(x => x.Item1.Code == TaskStatusCode.Created).ThenByDescending(x => x.Item1.Code == TaskStatusCode.Done).ThenByDescending(x => x.Item1.Code == TaskStatusCode.Approved).ThenByDescending(x => x.Item1.Code == TaskStatusCode.Definable))
            {
                if (!status.Status.Equals(lastStatus))
                {
                    // Index takes the next position, so it equals the section's place in Sections
                    // and in the three parallel lists. pos only grows when a new section is
                    // opened.
                    currentSection = new TaskListSection { Index = pos++, Code = status.Code, Name = status.Status, HexColor = status.Color, Visible = true, TotalCount = totalCount };
                    var newWorkingSection = new List<Model.Task>();
                    var newDisplaySection = new List<TaskListItem>();
                    var statusesInSection = new List<int>();
                    statusesInSection.Add(status.StatusId);

                    Sections.Add(currentSection);
                    _tasks.Add(newWorkingSection);
                    _displayItems.Add(newDisplaySection);
                    _statusIds.Add(statusesInSection);
                    lastStatus = status.Status;
                }
                else
                {
                    // A status id is added to a section once, and its total count is added only
                    // the first time that id is seen.
                    if (!_statusIds[currentSection.Index].Contains(status.StatusId))
                    {
                        _statusIds[currentSection.Index].Add(status.StatusId);
                        currentSection.TotalCount += totalCount;
                    }
                }

                for (var j = 0; j < sectionTasks.Length; j++)
                {
                    var t = sectionTasks[j];

                    _tasks[currentSection.Index].Add(t);
                    currentSection.Count++;

                    if (t.IsMine)
                        currentSection.MineCount++;

                    var displaySection = _displayItems[currentSection.Index];
                    // Each row's index is the current row count, which here equals the task's
                    // position in _tasks, because load-more rows are only added after this loop.
                    displaySection.Add(GetDisplayItem(t, displaySection.Count, currentSection.Index));
                }
            }

            // Added last, so a load-more row always sits at the end of a section's rows, where
            // LoadNextPage and OnTaskDataChanged expect it.
            for (var i = 0; i < Sections.Count; i++)
            {
                var section = Sections[i];
                if (section.Count < section.TotalCount)
                    _displayItems[section.Index].Add(new LoadMoreTasksItem() { SectionIndex = section.Index });
            }

            VisibleSections = Sections.Where(x => x.Visible).ToArray();
        }

        /// <summary>
        /// Does nothing unless the section has no tasks. In that case the section is dropped from
        /// all four lists, and each later section, along with the Section field of its task rows,
        /// moves down by one. For example, removing section 1 of three makes the old section 2 into
        /// section 1.
        /// </summary>
        private void RemoveSectionIfEmpty(int section)
        {
            if (_tasks[section].Count == 0)
            {
                _tasks.RemoveAt(section);
                _displayItems.RemoveAt(section);
                _statusIds.RemoveAt(section);
                Sections.RemoveAt(section);

                for (var i = section; i < Sections.Count; i++)
                {
                    Sections[i].Index -= 1;

                    for (var j = 0; j < _displayItems[i].Count; j++)
                    {
                        if (_displayItems[i][j] is TaskMinimal)
                        {
                            var task = (TaskMinimal)_displayItems[i][j];
                            task.Section -= 1;
                            _displayItems[i][j] = task;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the task and its row at the same position, then lowers the Index of every later
        /// task row by one so each row still matches its task's position in _tasks. The load-more
        /// row is skipped by the type check.
        /// </summary>
        private void RemoveTaskAtIndex(int section, int index)
        {
            _tasks[section].RemoveAt(index);
            _displayItems[section].RemoveAt(index);

            for (var i = index; i < _displayItems[section].Count; i++)
            {
                if (_displayItems[section][i] is TaskMinimal)
                {
                    var task = (TaskMinimal)_displayItems[section][i];
                    task.Index -= 1;
                    _displayItems[section][i] = task;
                }
            }
        }

        /// <summary>
        /// The row to drop is found from _selectedIndex, which SelectTask recorded, and the task id
        /// is used only to fetch the changed task. A local change just drops the row. A server
        /// change also fetches the task and, if it is the user's own or ShowAll is set, adds it to
        /// the section whose status ids contain its status. If there is no such section, a new one
        /// is appended. Returns true early when there are no sections, otherwise false.
        /// </summary>
        private async Task<bool> OnTaskDataChanged(ViewModelMessageController.ViewModelResult result)
        {
            var action = (TaskCommentModel.ActionType)result.TriggeredActionType;
            var taskId = result.GetDataForKey<int>(TASK_ID_KEY);
            var (section, index) = _selectedIndex;

            if (!Sections.Any())
                return true;

            // All three counts of the selected section drop by one before the row itself is
            // removed.
            Sections[section].TotalCount -= 1;
            Sections[section].MineCount -= 1;
            Sections[section].Count -= 1;

            if(action == TaskCommentModel.ActionType.StatusChangedLocal)
            {
                RemoveTaskAtIndex(section, index);
                ReloadDisplayList();
                ReloadUI = true;
            }
            else if(action == TaskCommentModel.ActionType.StatusChangedServer)
            {
                RemoveTaskAtIndex(section, index);
                var result2 = await TaskService.Current.GetTask(taskId);

                if (result2.Success)
                {
                    var task = result2.GetData<Model.Task>();

                    if(task.IsMine || _currentSettings.ShowAll)
                    {
                        // A position in _statusIds is also the section's Index, because the lists
                        // are kept parallel.
                        var sectionId = _statusIds.FindIndex(x => x.Any(y => y == task.StatusId));

                        if(sectionId == -1)
                        {
                            var status = _taskStatusses.FirstOrDefault(x => x.StatusId == task.StatusId);
                            var newSection = new TaskListSection { Index = Sections.Count, Name = status.Status, HexColor = status.Color, Visible = true, TotalCount = 1 };
                            var workingSection = new List<Model.Task> { task };
                            var displaySection = new List<TaskListItem> { GetDisplayItem(task, 0, newSection.Index) };
                            var statusIds = new List<int>() { status.StatusId };

                            Sections.Add(newSection);
                            _tasks.Add(workingSection);
                            _displayItems.Add(displaySection);
                            _statusIds.Add(statusIds);
                        }
                        else
                        {
                            _tasks[sectionId].Add(task);
                            var sectionItems = _displayItems[sectionId];
                            // The new task goes at the end of _tasks, so its row index is the last
                            // position there.
                            var newItem = GetDisplayItem(task, _tasks[sectionId].Count - 1, sectionId);
                            // The row is placed before a trailing load-more row, so that row stays
                            // last.
                            if (sectionItems.Count > 0 && sectionItems[sectionItems.Count - 1] is LoadMoreTasksItem)
                                sectionItems.Insert(sectionItems.Count - 1, newItem);
                            else
                                sectionItems.Add(newItem);
                        }
                    }
                }
            }

            // Runs after any new section has been appended at the end, so removing the emptied
            // section shifts the new section's Index down too.
            RemoveSectionIfEmpty(section);
            ReloadDisplayList();
            ReloadUI = true;
            return false;
        }

        /// <summary>
        /// Rereads the stored settings and rebuilds every section through GetInitialTasks, which
        /// replaces the section lists.
        /// </summary>
        public async Task<bool> ReloadForSettings()
        {
            _currentSettings = PrefUtil.Get<TaskListSettings>("task_list_settings") ?? null;

            return await GetInitialTasks();
        }

        /// <summary>
        /// Hidden task comments are fetched first, and their distinct task ids become ExcludeTasks.
        /// If that fetch fails, the previous ExcludeTasks is kept. Online, the helper returns the
        /// first page per status. Offline, every matching task is loaded and grouped by status
        /// here.
        /// </summary>
        public async Task<bool> GetInitialTasks()
        {
            var result = await System.Threading.Tasks.Task.Run(() =>
            {
                return TaskManager.Current.TaskCommentsGetHidden();
            });

            if (result.Success)
            {
                var list = result.GetData<List<TaskComment>>();
                _currentSettings.ExcludeTasks = list.Select(x => x.TaskId).Distinct().ToArray();
            }

            (int statusid, Model.Task[] section, int totalcount)[] responive;

            if (!SettingsHelper.Current.OfflineModeEnabled)
            {
                responive = await TaskListHelper.GetInitialTasks(PAGE_SIZE, _currentSettings.ProjectId, _currentSettings.StatusIds, _currentSettings.TaskListId, _currentSettings.ShowAll, _currentSettings.ScheduledTypes, _currentSettings.PriorityIds, _currentSettings.EntrepriseIds, _currentSettings.ExcludeTasks);
            }
            else
            {
                var tasks = await TaskManager.Current.GetTasksForList(_currentSettings.ProjectId, _currentSettings.EntrepriseIds, _currentSettings.PriorityIds, _currentSettings.StatusIds, _currentSettings.TaskListId, _currentSettings.ScheduledTypes, _currentSettings.ShowAll);
                // The total equals the number of tasks loaded, so offline sections never get a
                // load-more row. For example, tasks with statuses 3, 3 and 5 give (3, two tasks,
                // 2) and (5, one task, 1).
                responive = tasks.GroupBy(x => x.StatusId).Select(x =>
                    (x.Key,
                     x.ToArray(),
                     x.Count())
                ).ToArray();
            }

            // A null result returns false and leaves the previous sections in place.
            if (responive != null)
            {
                BuildSections(responive);
                ReloadDisplayList();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Loads the drawings and reports whether a drawing folder came back.
        /// </summary>
        public async Task<bool> PrepareForDrawingOverview()
        {
            await DrawingModel.Current.LoadDrawings();
            return DrawingModel.Current.DrawingFolder != null;
        }

        public void PrepareForMap()
        {
        }

        public void PrepareForFilters()
        {
        }

        /// <summary>
        /// Records the position for OnTaskDataChanged and initializes TaskViewModel with the task,
        /// then picks one of three screens. A task marked for inspection, and a task whose menu
        /// item is an inspection module, both set up the shared inspection, menu and project state
        /// before returning. Any other task simply opens the task view.
        /// </summary>
        public async Task<ActionType> SelectTask(int section, int index)
        {
            _selectedIndex = (section, index);
            var task = _tasks[section][index];

            await TaskViewModel.Current.Init(task);

            if (TaskViewModel.Current.ForInspection)
            {
                QuestionResponseViewModel.Current.InInspectionMode = true;
                InspectionViewModel.Current.CurrentTask = task;
                InspectionViewModel.Current.IsGlobal = MenuItemModel.Current.Mode == MenuItemModelMode.Global;
                // The task's menu item is selected before the project, and the project and its
                // master project are fetched only when the current project differs from the task's
                // project.
                await MenuItemModel.Current.SelectById(InspectionViewModel.Current.CurrentTask.MenuItemId);

                // Like the branch below, this one checks for a null project before reading
                // MasterProjectId.
                if (ProjectModel.Current.SelectedProject == null || ProjectModel.Current.SelectedProject.Id != InspectionViewModel.Current.CurrentTask.ProjectId)
                {
                    ProjectModel.Current.SelectedProject = await ProjectHelper.ProjectGet(InspectionViewModel.Current.CurrentTask.ProjectId);

                    if (ProjectModel.Current.SelectedProject != null)
                    {
                        ProjectModel.Current.SelectedMasterProject = await ProjectHelper.ProjectGet(ProjectModel.Current.SelectedProject.MasterProjectId);
                    }
                }

                // The list is reset first, so it ends up empty when the equipment list request
                // fails.
                InspectionViewModel.Current.EquipmentLists = new List<EquipmentList>();
                var resultList = await InspectionViewModel.Current.GetEquipmentListFromId(InspectionViewModel.Current.CurrentTask.EquipmentListId);

                if (resultList.Success)
                {
                    InspectionViewModel.Current.EquipmentLists.Add(new EquipmentList()
                    {
                        Equipment = resultList.Data,
                        Id = InspectionViewModel.Current.CurrentTask.EquipmentListId
                    });
                }

                return ActionType.GoToInspection;
            }
            else if (TaskViewModel.Current.MenuItem.ModuleType == ModuleTypeEnum.Inspection)
            {
                QuestionResponseViewModel.Current.InInspectionMode = true;
                InspectionViewModel.Current.CurrentTask = task;
                InspectionViewModel.Current.IsGlobal = MenuItemModel.Current.Mode == MenuItemModelMode.Global;
                await MenuItemModel.Current.SelectById(InspectionViewModel.Current.CurrentTask.MenuItemId);

                if (ProjectModel.Current.SelectedProject == null || ProjectModel.Current.SelectedProject.Id != InspectionViewModel.Current.CurrentTask.ProjectId)
                {
                    ProjectModel.Current.SelectedProject = await ProjectHelper.ProjectGet(InspectionViewModel.Current.CurrentTask.ProjectId);

                    if (ProjectModel.Current.SelectedProject != null)
                    {
                        ProjectModel.Current.SelectedMasterProject = await ProjectHelper.ProjectGet(ProjectModel.Current.SelectedProject.MasterProjectId);
                    }
                }

                var tmpResult = new EquipmentAndInspections();
                // The offline source is used when offline mode is on or the network manager
                // reports no connection.
                if (SettingsHelper.Current.OfflineModeEnabled || !branoVik.NetworkManager.IsConnected)
                {
                    tmpResult = await InspectionViewModel.Current.GetEquipmentAndInspectionsOffline(task.Id);
                }
                else
                {
                    tmpResult = await InspectionViewModel.Current.GetEquipmentAndInspections(task.Id);
                }
                InspectionViewModel.Current.EquipmentLists = new List<EquipmentList>();
                // Each equipment item is given a list holding only the first inspection whose
                // EquipmentId matches it.
                if (tmpResult != null && tmpResult.Equipment.Count > 0)
                {
                    var eqList = new EquipmentList()
                    {
                        Equipment = new List<Equipment>()
                    };
                    foreach (var equipment in tmpResult.Equipment)
                    {
                        var tmp = equipment;
                        tmp.EquipmentInspections = new List<EquipmentInspection> { tmpResult.EquipmentInspections.FirstOrDefault(x => x.EquipmentId == tmp.Id) };
                        eqList.Equipment.Add(tmp);
                    }
                    InspectionViewModel.Current.EquipmentLists = new List<EquipmentList> { new EquipmentList() { Id = InspectionViewModel.Current.CurrentTask.EquipmentListId, Equipment = tmpResult.Equipment } };
                }

                return ActionType.GoToEquipmentInspection;
            }

            return ActionType.GoToTask;
        }

        /// <summary>
        /// Builds the long-press menu for the task at this position. Customer info is always first.
        /// Change deadline needs the date right and a task of the user's own. Take task needs a
        /// task that is not the user's own, and either the take-all right, or the take right with
        /// no deadline and no start time. Route help needs an inspection menu item. Delete needs
        /// one right, or the user's own task plus a second right.
        /// </summary>
        public string[] OnTaskLongpress(int section, int index)
        {
            var task = _tasks[section][index];

            _indexOfLongpressTask = (section, index);
            LongPressTask = task;

            var options = new List<string>()
            {
                TextShowCustomerInfo
            };

            if (CanChangeDate && task.IsMine)
            {
                options.Add(TextChangeDeadline);
            }

            if (CanTakeAllTasks || (CanTakeTask && !task.Deadline.HasValue && !task.StartDatetime.HasValue))
            {
                if (!task.IsMine)
                    options.Add(TextTakeTask);
            }

            // The task's menu item must be in _menuItems, which Initialize loads.
            var taskMenuItem = _menuItems.FirstOrDefault(x => x.Id == task.MenuItemId);
            if (taskMenuItem.ModuleType == ModuleTypeEnum.Inspection)
            {
                options.Add(TextRouteHelp);
            }
            if (Helper.Current.HasRights("4733c242-69dc-4194-82a9-41c3b285000c") || (LoginHelper.Current.UserId == task.UserId && Helper.Current.HasRights("61398cfd-4f35-4ca7-b58d-edf1afbdf8e4")))
            {
                options.Add(GeneralTexts.TextDelete);
            }

            // Kept so that SelectLongpressOption resolves the index against the exact list that
            // was shown.
            _longpressOptions = options.ToArray();
            return _longpressOptions;
        }

        /// <summary>
        /// Matches the picked option by its text against the stored long-press list and the current
        /// text properties. An index outside that list, or text that matches no action, returns
        /// None.
        /// </summary>
        public async Task<ActionType> SelectLongpressOption(int index)
        {
            if (index >= 0 && index < _longpressOptions.Length)
            {

                var task = _tasks[_indexOfLongpressTask.section][_indexOfLongpressTask.index];
                var option = _longpressOptions[index];

                if (option.Equals(TextShowCustomerInfo))
                {
                    var result = await CustomerInfoViewModel.Current.GetCustomerInfo(task.ProjectId, task.Id);

                    if (result)
                    {
                        return ActionType.ShowCustomerInfo;
                    }

                    AlertMessage = TextManager.Current.Get("App.ProjectList", "NoCustomerInfo");
                    return ActionType.Alert;
                }
                else if (option.Equals(TextChangeDeadline))
                {
                    // TaskViewModel is initialized before the view asks for new dates, and
                    // PlanTask or TakeTask then sends those dates.
                    await TaskViewModel.Current.Init(task.Id);
                    return ActionType.ChangeDeadline;
                }
                else if (option.Equals(TextTakeTask))
                {
                    await TaskViewModel.Current.Init(task.Id);
                    return ActionType.TakeTask;
                }
                else if (option.Equals(GeneralTexts.TextDelete))
                {
                    return ActionType.DeleteTask;
                }
                else if (option.Equals(TextRouteHelp))
                {
                    return ActionType.Directions;
                }
            }

            return ActionType.None;
        }

        /// <summary>
        /// Returns the first non-null of start time, deadline and real deadline as a short date in
        /// the current culture, or an empty string when all three are null.
        /// </summary>
        private string GetDateStringFromTask(DateTime? startDatetime, DateTime? deadline, DateTime? realDeadline)
        {
            if(startDatetime != null)
            {
                return startDatetime.Value.ToString("d");
            }
            else if(deadline != null)
            {
                return deadline.Value.ToString("d");
            }
            else if(realDeadline != null)
            {
                return realDeadline.Value.ToString("d");
            }

            return "";
        }

        /// <summary>
        /// Builds the TaskMinimal row for one task. A scheduled task is marked delayed when its
        /// start date, or its deadline if it has no start, falls before today. A task with only a
        /// real deadline is delayed when that date falls before today. The title joins the number
        /// and Text1, so task 12 with text "Fix" reads "12. Fix".
        /// </summary>
        private TaskListItem GetDisplayItem(Model.Task t, int index, int section)
        {
            var items = new List<TaskListItem>();
            var sectionTitle = GetDateStringFromTask(t.StartDatetime, t.Deadline, t.RealDeadline);
            var sec = new DateSection { SectionTitle = sectionTitle };
            var delayed = false;
            var dateStringLabel = "";
            var dateString = "";

            if ((t.StartDatetime != null || t.Deadline != null) && ((t.StartDatetime != null && t.StartDatetime.Value.Date < DateTime.Now.Date) || (t.StartDatetime == null && t.Deadline != null && t.Deadline.Value.Date < DateTime.Now.Date)))
            {
                delayed = true;
            }

            // With both start and deadline, the date string shows both in general format, joined
            // by an arrow. With only a start it is empty, and with only a deadline it is the short
            // date. The label is the scheduled text in all three cases.
            if (t.StartDatetime != null || t.Deadline != null)
            {
                dateStringLabel = TextSingularScheduled;
                if (t.StartDatetime != null && t.Deadline != null)
                    dateString = t.StartDatetime.Value.ToString("g") + " -> " + (t.Deadline == null ? "" : t.Deadline.Value.ToString("g"));
                else if (t.Deadline == null)
                    dateString = "";
                else
                    dateString = t.Deadline.Value.ToString("d");
            }
            else if (t.RealDeadline != null)
            {
                delayed = t.RealDeadline.Value.Date < DateTime.Now.Date;
                dateStringLabel = TextDeadline;
                dateString = t.RealDeadline.Value.ToString("d");
            }
            else
            {
                dateStringLabel = dateString = "";
            }

            // The task's menu item is looked up three times, so it has to be in _menuItems.
            var task = new TaskMinimal
            {
                Section = section,
                Index = index,
                Id = t.Id,
                Number = t.TaskNumber,
                IsMine = t.IsMine,
                AppFunctionName = _menuItems.FirstOrDefault(x => x.Id == t.MenuItemId).Name,
                OfTypeInspection = _menuItems.FirstOrDefault(x => x.Id == t.MenuItemId).IsForInspection,
                Title = t.TaskNumber.ToString() + ". " + t.Text1,
                StartDatetime = t.StartDatetime,
                Deadline = t.Deadline,
                RealDeadline = t.RealDeadline,
                ProjectString = t.ProjectBreadcrumb,
                ProjectAddress = t.ProjectAddress,
                DateStringLabel = dateStringLabel,
                DateString = dateString,
                IsDelayed = delayed,
                MenuItemModuleType = _menuItems.FirstOrDefault(x => x.Id == t.MenuItemId).ModuleType,
                StatusId = t.StatusId
            };

            return task;
        }

        /// <summary>
        /// Sends new dates for the long-pressed task. On success only ReloadUI is set, and the
        /// loaded task and its row are left unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task PlanTask(DateTime? startDate, DateTime? deadlineDate)
        {
            var task = _tasks[_indexOfLongpressTask.section][_indexOfLongpressTask.index];

            if (task != null)
            {
                var result = await TaskListHelper.PlanTask(task.Id, startDate, deadlineDate);

                if (result.Success)
                {
                    ReloadUI = true;
                }
            }
        }

        /// <summary>
        /// Assigns the long-pressed task to the user with the given dates. On success the loaded
        /// task is also marked as the user's own.
        /// </summary>
        public async System.Threading.Tasks.Task TakeTask(DateTime? startDate, DateTime? deadlineDate)
        {
            var task = _tasks[_indexOfLongpressTask.section][_indexOfLongpressTask.index];

            if(task != null)
            {
                var result = await TaskListHelper.TakeTask(task.Id, startDate, deadlineDate);

                if (result.Success)
                {
                    ReloadUI = true;
                    task.IsMine = true;
                }
            }
        }
        #endregion
    }
}
