using Android.Graphics;

using AppLibrary.Database;
using AppLibrary.Helpers;
using AppLibrary.Localization;
using AppLibrary.ViewModels.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.Task;

using branoVik;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using System.Linq;

using TaskStatus = AppLibrary.Model.TaskStatus;
using Task = AppLibrary.Model.Task;

namespace AppLibrary.ViewModels.NewDesign
{
    /// <summary>
    /// View Model for the task view page. Use Current for instance object.
    /// </summary>
    public class TaskViewModel
    {
        #region Task properties

        /// <summary>
        /// Project to which task belongs to.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Location of the task.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Page title including additional info, most often task number.
        /// </summary>
        public string PageTitle { get; private set; }

        /// <summary>
        /// Text displaying priority.
        /// </summary>
        public string PriorityLabel { get; set; }

        /// <summary>
        /// Color to use for priority view.
        /// </summary>
        public string PriorityColor { get; set; }

        /// <summary>
        /// Date description.
        /// </summary>
        public string ScheduledDate { get; set; }

        /// <summary>
        /// Date when the task should be completed based on menu item settings.
        /// </summary>
        public string Deadline { get; set; }

        /// <summary>
        /// First text field label from menu item. This one if prioritized over the text 2 label and thus the text 2 value can be hidden.
        /// </summary>
        public string Text1Label { get; set; }

        /// <summary>
        /// First text field value.
        /// </summary>
        public string Text1 { get; set; }

        /// <summary>
        /// Second text field label from menu item. This one will only be displayed of the first one is without value. 
        /// </summary>
        public string Text2Label { get; set; }

        /// <summary>
        /// Second text field value.
        /// </summary>
        public string Text2 { get; set; }

        /// <summary>
        /// Task status text displayed.
        /// </summary>
        public string TxtLblStatus { get { return TextManager.Current.Get("App.ViewTask", "StatusTitle"); } }
        public string ObserverLabel { get { return TextManager.Current.Get("App.ViewTask", "Observers"); } }
        public string Observer { get; set; }

        /// <summary>
        /// Responsible users, professions and user groups of the task.
        /// </summary>
        public string Responsible { get; set; }
        public string ResponsibleLabel { get { return TextManager.Current.Get("App.ViewTask", "Responsibles"); } }

        public bool IsMine { get; set; }

        /// <summary>
        /// Task text fields.
        /// </summary>
        public List<TaskTextFieldValue> TaskTextFieldValues { get; set; }


        /// <summary>
        /// Path to the marked drawing of the task.
        /// </summary>
        public string DrawingImageLink { get; set; }

        /// <summary>
        /// Does the task have a marked drawing by default?
        /// </summary>
        public bool HasMarking { get { return !string.IsNullOrEmpty(DrawingImageLink); } }

        public bool IsDelayed { get; set; }

        #endregion

        #region Task visibility control

        /// <summary>
        /// Should the location activity be visible.
        /// </summary>
        public bool ShowLocation { get; set; }

        /// <summary>
        /// Should the priority panel be visible.
        /// </summary>
        public bool ShowPriority { get; set; }

        /// <summary>
        /// Should the deadline panel be visible and active.
        /// </summary>
        public bool ShowScheduledDate { get; set; } = false;
        /// <summary>
        /// Set only when the task has a RealDeadline. It also makes TextDateChangeTitle show the
        /// deadline title instead of the start date title.
        /// </summary>
        public bool ShowDeadline { get; set; } = false;

        public bool ShowText2 { get; set; } = false;

        public bool ShowResponsible { get; set; }
        public bool ShowObserver { get; set; }
        public bool ReloadTaskList { get; set; }
        /// <summary>
        /// Set by PlanTask and TakeTask after a successful update. Clear and Init leave it as it
        /// is.
        /// </summary>
        public bool ShouldReloadTaskList { get; set; }

        #endregion

        #region Rights

        /// <summary>
        /// Can the user change both dates, from to deadlines?
        /// </summary>
        public bool CanChangeDate { get { return Helper.Current.HasRights("b0e1387c-3cc5-4898-a4e5-a6b1dbbd4a88"); } }

        /// <summary>
        /// Can the user take tasks that are not his/her's own?
        /// </summary>
        public bool CanTakeTask { get { return Helper.Current.HasRights("2befb2c6-3c23-4de8-b052-93ce99a4c681"); } }

        /// <summary>
        /// Can the user take tasks that are not his/her's own?
        /// </summary>
        public bool CanTakeAllTasks { get { return Helper.Current.HasRights("34558196-6b0e-48ac-8a20-699f38f71b92"); } }

        /// <summary>
        /// Does the current user have right to comment on tasks?
        /// </summary>
        public bool CanComment { get { return Helper.Current.HasRights("ca082773-c2ca-4129-b10c-22375a627f66"); } }

        #endregion

        #region Date time

        /// <summary>
        /// Should the start date button and label be visible
        /// </summary>
        public bool StartDateVisible { get; set; }

        /// <summary>
        /// Should the deadline button and label be visible
        /// </summary>
        public bool DeadlineVisible { get; set; }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTime? StartDate { get; set; } = null;

        /// <summary>
        /// Deadline date.
        /// </summary>
        public DateTime? DeadlineDate { get; set; } = null;
        /// <summary>
        /// Builds the choices shown to the user. The comment entry comes first when CanComment is
        /// true, followed by the names of the reachable statuses. As a side effect it refreshes
        /// _currentStatusOptions, which StatusIdForIndex reads, so this must run before a status is
        /// picked by index.
        /// </summary>
        public async Task<List<string>> AnswerOptions()
        {
            List<string> options = new List<string>();
            List<TaskStatus> statusList = new List<TaskStatus>();

            if (CanComment)
                options.Add(TextComment);

            // The task's own status must be in _taskStatusList, which Init loads for the task's
            // menu item, or the next line has no object to read.
            TaskStatus currentStatus = _taskStatusList.FirstOrDefault(x => x.StatusId == _task.StatusId);

            // Fixed workflow: Done can go to Approved or Rejected, and Created or Rejected can go
            // to Done. Any other code gives no status choices. Only statuses of this task's menu
            // item are offered.
            if (currentStatus.Code != AppLibrary.Model.TaskStatusCode.Definable)
            {
                // Branches on _statusId, the status Init settled on, not on the task's status
                // looked up above.
                TaskStatus statusObject = _taskStatusList.FirstOrDefault(x => x.StatusId == _statusId);

                switch (statusObject.Code)
                {
                    case TaskStatusCode.Done:
                        statusList = _taskStatusList.Where(x => x.MenuItemId == _menuItem.Id && (x.Code == TaskStatusCode.Approved || x.Code == TaskStatusCode.Rejected)).ToList();
                        break;
                    case TaskStatusCode.Created:
                    case TaskStatusCode.Rejected:
                        statusList = _taskStatusList.Where(x => x.MenuItemId == _menuItem.Id && x.Code == TaskStatusCode.Done).ToList();
                        break;
                }
            }
            else
            {
                // A definable status without definable settings yields no options at all, not even
                // the comment entry. This return also leaves _currentStatusOptions as it was.
                if (currentStatus.TaskStatusDefinable == null)
                    return new List<string>();

                List<int> statusIds = currentStatus.TaskStatusDefinable.NextStatusIds.ToList();

                // Adds the previous status so the user can step back, but only when the current
                // status allows it and the task remembers one.
                if (currentStatus.TaskStatusDefinable.PreviousAllowed
                    && _task.PreviousStatusId.HasValue)
                    statusIds.Add(_task.PreviousStatusId.Value);

                statusList.AddRange(await TaskStatusDefinableManager.GetAvailableStatusses(statusIds.ToArray()));
            }

            _currentStatusOptions = statusList.ToArray();

            options.AddRange(_currentStatusOptions.Select(x => x.Status));

            return options;
        }

        TaskStatus[] _currentStatusOptions;

        List<TaskStatus> _taskStatusList;
        /// <summary>
        /// Only definable target statuses are checked; every other target is allowed, and the name
        /// array is then null. If the check fails and no required field is hidden by permissions, a
        /// message is sent to open the missing-fields view for this task with the required field
        /// ids and the target status. In that case the caller gets false with an empty array.
        /// </summary>
        public async Task<(bool success, string[] RequiredFieldNamesWithNoAccess)> CanChangeToStatus(TaskStatus status)
        {
            if (status.Code == TaskStatusCode.Definable)
            {
                DefinableStatusMessage result = await DefinableStatusHelper.CanChangeStatus(_task.StatusId, status.StatusId, _task);

                if(!result.Success && result.RequiredFieldNamesWithNoPermission.Length == 0)
                    ViewModelMessageController.ConstructMessage(typeof(MissingTaskTextFieldsViewModel)).Add("task_id", _task.Id).Add("field_ids", result.RequiredFieldIds).Add("status", status).Send();

                return (result.Success, result.RequiredFieldNamesWithNoPermission);
            }

            return (true, null);
        }

        List<TaskComment> _taskComments;

        /// <summary>
        /// The index is a position in the list returned by AnswerOptions. With more than one status
        /// option it is shifted down by one when CanComment is true, because the comment entry is then at position 0.
        /// For example, options [Comment, Approved, Rejected] and index 2 give
        /// _currentStatusOptions[1], Rejected. With exactly one status option that option is
        /// returned whatever the index. Otherwise an out-of-range index gives null.
        /// </summary>
        public TaskStatus StatusIdForIndex(int index)
        {
            if (_currentStatusOptions.Length > 1)
            {
                int newId = CanComment ? index - 1 : index;

                if (newId >= 0 && newId < _currentStatusOptions.Length)
                {
                    return _currentStatusOptions[newId];
                }
            }
            else if (_currentStatusOptions.Length == 1)
            {
                return _currentStatusOptions.FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the options, which also refreshes _currentStatusOptions, and classifies the
        /// pick by its text. Any entry equal to TextComment counts as a comment. An index outside
        /// the list, such as -1, gives Cancel.
        /// </summary>
        public async Task<AnswerOption> SelectAnsweringOption(int index)
        {
            List<string> options = await AnswerOptions();

            if (index < options.Count && index >= 0)
            {
                string optionString = options[index];

                if (optionString.Equals(TextComment))
                {
                    return AnswerOption.Comment;
                }
                else
                {
                    return AnswerOption.ChangeStatus;
                }
            }
            else
            {
                return AnswerOption.Cancel;
            }
        }

        /// <summary>
        /// History is a list of structs, so an empty history yields a default item with zero counts
        /// and null strings, never null.
        /// </summary>
        public TaskHistoryItem CurrentStatus
        {
            get { return History.FirstOrDefault(); }
        }

        public List<TaskHistoryItem> History { get; set; }
        /// <summary>
        /// These read the loaded task directly, so Init must have set it first.
        /// </summary>
        public bool HasStartDate { get { return _task.StartDatetime.HasValue; } }
        public bool HasDeadline { get { return _task.Deadline.HasValue; } }
        public bool HasRealDeadline { get { return _task.RealDeadline.HasValue; } }

        public string FromButtonText { get; private set; }
        public string ToButtonText { get; private set; }

        #endregion

        #region Labels

        public string TaskName { get; private set; }

        public string PdfPath { get; private set; }

        #endregion

        #region To and from

        public DateTime? To
        {
            get
            {
                return DeadlineDate;
            }
            set
            {
                DeadlineDate = value;

                // The value must not be null. The time is included only when both the start and
                // deadline panels are visible.
                ToButtonText = DeadlineVisible && StartDateVisible ? DeadlineDate.Value.ToString("dd-MM-yyyy HH:mm") : DeadlineDate.Value.ToString("dd-MM-yyyy");
            }
        }

        public DateTime? From
        {
            get
            {
                return StartDate;
            }

            set
            {
                StartDate = value;

                // The value must not be null. The same format rule applies as for To.
                FromButtonText = DeadlineVisible && StartDateVisible ? StartDate.Value.ToString("dd-MM-yyyy HH:mm") : StartDate.Value.ToString("dd-MM-yyyy");
            }
        }

        /// <summary>
        /// Whether each date exists is read from the refreshed task, but the text is formatted from
        /// StartDate and DeadlineDate as last set on this model. If the fetch fails, the previous
        /// task is kept.
        /// </summary>
        public async System.Threading.Tasks.Task LoadTaskForDateChange()
        {
            //this function should just get the data we need to show deadlines and date, no need for anything else

            Result result = await TaskService.Current.GetTask(TaskId);

            if (result.Success)
                _task = result.GetData<AppLibrary.Model.Task>();

            if (HasStartDate)
                FromButtonText = DeadlineVisible && StartDateVisible ? StartDate.Value.ToString("dd-MM-yyyy HH:mm") : StartDate.Value.ToString("dd-MM-yyyy");
            else
                FromButtonText = TextManager.Current.Get("App.General", "DateTime");

            if (_task.Deadline.HasValue)
                ToButtonText = DeadlineVisible && StartDateVisible ? DeadlineDate.Value.ToString("dd-MM-yyyy HH:mm") : DeadlineDate.Value.ToString("dd-MM-yyyy");
            else
                ToButtonText = TextManager.Current.Get("App.General", "DateTime");
        }

        #endregion

        #region Other Texts

        /// <summary>
        /// "Take task" text displayed to take tasks.
        /// </summary>
        public string TxtTakeTask { get { return TextManager.Current.Get("App.TaskList", "TakeTask"); } }

        /// <summary>
        /// "Comment" text displayed on menu pages.
        /// </summary>
        public string TxtAnswer { get { return TextManager.Current.Get("App.ViewTask", "BtnAnswer"); } }

        /// <summary>
        /// "Project" text displayed to identify the project related to the text beside.
        /// </summary>
        public string TxtLblProject { get { return TextManager.Current.Get("App.ProjectList", "Project"); } }

        /// <summary>
        /// "Location" text displayed to identify the location related to the text beside.
        /// </summary>
        public string TxtLblLocation
        {
            get
            {
                // The menu item's own location term takes precedence over the general localized
                // label.
                if (_menuItem != null && !string.IsNullOrWhiteSpace(_menuItem.TerminologyLocationText))
                {
                    return _menuItem.TerminologyLocationText;
                }
                else
                {
                    return TextManager.Current.Get("App.General", "Location");
                }
            }
        }

        /// <summary>
        /// Alert message when trying to change a task to a "missing input"-status.
        /// </summary>
        public static string TextMissingFieldsWithoutPermission { get { return TextManager.Current.Get("App.TaskComment", "MissingFieldsWithoutPermission"); } }

        /// <summary>
        /// "Priority" text displayed to identify the priority related to the text beside.
        /// </summary>
        public string TxtLblPriority { get { return TextManager.Current.Get("App.AddTask", "Priority"); } }

        /// <summary>
        /// "Scheduled" text displayed to identify the scheduled date related to the text beside.
        /// </summary>
        public string TxtLblScheduled { get { return TextManager.Current.Get("App.ViewTask", "ScheduledDate").Replace(":", ""); } }

        /// <summary>
        /// "Deadline" text displayed to identify the deadline date related to the text beside.
        /// </summary>
        public string TxtLblDeadline { get { return TextManager.Current.Get("App.ViewTask", "RealDeadline").Replace(":", ""); } }

        /// <summary>
        /// Placeholder text displayed inside comment input box.
        /// </summary>
        public string TxtLblComment { get { return TextManager.Current.Get("App.SchemeQuestion", "PlaceholderComment"); } }

        /// <summary>
        /// "Not specified" text displayed when somethings is missing input.
        /// </summary>
        public string TxtNotSpecified { get { return TextManager.Current.Get("App.TimeReg", "NotSpecified"); } }

        /// <summary>
        /// "Images" text displayed in front of a number of images.
        /// </summary>
        public string TxtDocImgHeadline { get { return TextManager.Current.Get("App.Documentation", "Pictures"); } }

        /// <summary>
        /// "Comments" text displayed in front of a number of comments.
        /// </summary>
        public string TxtDocTxtHeadline { get { return TextManager.Current.Get("App.Documentation", "Notes"); } }

        /// <summary>
        /// Task info text displayed to show the info tag from menu settings.
        /// </summary>
        public string TextTaskInfo { get { return TextManager.Current.Get("App.AddTask", "TaskInfo"); } }

        /// <summary>
        /// "History" text displayed to show the history label is describing the visible items.
        /// </summary>
        public string TextHistory { get { return TextManager.Current.Get("App.AddTask", "History"); } }

        /// <summary>
        /// "Comment" text displayed to show the comment label is describing the page.
        /// </summary>
        public string TextComment { get { return TextManager.Current.Get("App.AddTask", "Comment"); } }

        /// <summary>
        /// Page title string.
        /// </summary>
        public string TextTaskView { get { return TextManager.Current.Get("App.ViewTask", "TaskView"); } }

        /// <summary>
        /// "Change status" text displayed to show the change status label is describing the page.
        /// </summary>
        public string TextChangeStatus { get { return TextManager.Current.Get("App.TaskComment", "Title2"); } }
        /// <summary>
        /// Change date page title, the page behind the date picker box tha appear when you change start of deadline.
        /// </summary>
        public string TextDateChangeTitle { get { return ShowDeadline ? TextManager.Current.Get("App.TaskList", "ChangeDeadline") : TextManager.Current.Get("App.TaskList", "ChangeStartDate"); } }

        /// <summary>
        /// "View documentation" text displayed to show the view documentation label is describing the page.
        /// </summary>
        public string TextViewDocumentation { get { return TextManager.Current.Get("App.Documentation", "ViewDocumentation"); } }

        /// <summary>
        /// "From" text displayed to show the from label is describing the visible items.
        /// </summary>
        public string TextFrom { get { return TextManager.Current.Get("App.General", "From"); } }

        /// <summary>
        /// "To" text displayed to show the to label is describing the visible items.
        /// </summary>
        public string TextTo { get { return TextManager.Current.Get("App.General", "To"); } }

        /// <summary>
        /// "Images" text displayed next to a number of images that are of type image. 
        /// </summary>
        public string TextImages { get { return TextManager.Current.Get("App.ViewTask", "Images"); } }

        /// <summary>
        /// "Image" text displayed next to a image thats are of type image. 
        /// </summary>
        public string TextImage { get { return TextManager.Current.Get("App.DocumentationCamera", "Title"); } }

        /// <summary>
        /// "Texts" text displayed next to a number of images that are of type text. 
        /// </summary>
        public string TextTexts { get { return TextManager.Current.Get("App.ViewTask", "Texts"); } }

        /// <summary>
        /// "Text" text displayed next to a number of images that are of type text. 
        /// </summary>
        public string TextText { get { return TextManager.Current.Get("App.ViewTask", "Text"); } }

        /// <summary>
        /// "File" text displayed next to a number of images that are of type file. 
        /// </summary>
        public string TextFile { get { return TextManager.Current.Get("App.ViewTask", "File"); } }

        /// <summary>
        /// "Files" text displayed next to a files number that are of type file. 
        /// </summary>
        public string TextFiles { get { return TextManager.Current.Get("App.ViewTask", "Files"); } }

        /// <summary>
        /// "Choose dates" text displayed to describe the date chooser page for tasks.
        /// </summary>
        public string TextAddScheduledDate { get { return TextManager.Current.Get("App.AddTask", "AddScheduledDate"); } }

        /// <summary>
        /// Alert text displayed when somethings is missing input.
        /// </summary>
        public string TextNeedStartDate { get { return TextManager.Current.Get("App.TaskList", "AlertNeedStartDate"); } }

        /// <summary>
        /// Alert text displayed when end date is excluded.
        /// </summary>
        public string TextNeedEndDate { get { return TextManager.Current.Get("App.TaskList", "AlertNeedEndDate"); } }

        /// <summary>
        /// Alert text displayed when the start date is later than the end date.
        /// </summary>
        public string TextStartLaterThanEnd { get { return TextManager.Current.Get("App.TaskList", "AlertStartLaterThanEnd"); } }


        #endregion

        /// <summary>
        /// Used for displaying bitmaps in full screen. Populate before changing pages.
        /// </summary>
        public Bitmap ActiveBitmap { get; set; }

        /// <summary>
        /// Current singleton instance of this class.
        /// </summary>
        public static TaskViewModel Current
        {
            // Created on first read. The single instance is shared by every screen that uses it,
            // and Clear or Init resets it between tasks.
            get
            {
                if (_current == null)
                {
                    _current = new TaskViewModel();
                }

                return _current;
            }
        }

        /// <summary>
        /// Current task.
        /// </summary>
        public int TaskId
        {
            get
            {
                return this._taskId;
            }
        }

        /// <summary>
        /// Project current task belongs to.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// Menu item for current task.
        /// </summary>
        public int MenuItemId { get; set; }

        /// <summary>
        /// Menu item for current task, looked up among the task menu items or else in the project menu.
        /// </summary>
        public MenuItem MenuItem
        {
            // Looked up again on every read, first among the task menu items and then in the
            // project menu. The result is null when neither has MenuItemId.
            get
            {
                mMenuItem = MenuItemModel.Current.TaskItems.FirstOrDefault(x => x.Id == MenuItemId);

                if (mMenuItem == null)
                {
                    List<MenuItem> menuItems = ProjectMenuManager.ProjectMenuGet().Data as List<MenuItem>;

                    mMenuItem = menuItems.FirstOrDefault(x => x.Id == MenuItemId);
                }

                return mMenuItem;
            }
        }

        /// <summary>
        /// Is the task for inspection?
        /// </summary>
        public bool ForInspection { get; private set; }

        /// <summary>
        /// Returns current status id from current task.
        /// </summary>
        public int StatusId
        {
            get
            {
                return this._statusId;
            }
        }

        /// <summary>
        /// Load all relevant info about the task and save it to the viewmodel. Should be called before opening the view page. 
        /// </summary>
        /// <returns>Boolean - true if task was populated.</returns>
        public async Task<bool> Init(Task t)
        {
            Clear();

            if (t == null)
                return false;

            _task = t;

            _taskId = t.Id;
            TaskName = t.Name;
            PdfPath = t.GetPdfPath;

            Result result = Helper.Current.GetMenuItem(t.MenuItemId);

            if (!result.Success)
                return false;

            _menuItem = result.Data as MenuItem;

            if (_menuItem == null)
                return false;

            ForInspection = _menuItem.IsForInspection;

            // For example, task number 42 with the menu item "Snag" gives "#42 Snag".
            PageTitle = string.Format("#{0} {1}", t.TaskNumber, _menuItem.Name); // task.Name is duplicated in location, use this for something else.

            ProjectId = t.ProjectId;
            MenuItemId = t.MenuItemId;

            Project = t.ProjectBreadcrumb;
            Location = t.Name;

            _taskStatusList = await TaskManager.Current.TaskStatusGetAsync(t.MenuItemId);

            // The comment lookup key is the server id in offline mode and the local id otherwise.
            result = Helper.Current.TaskCommentsGet(SettingsHelper.Current.OfflineModeEnabled ? t.ServerId : t.Id);

            if (!result.Success)
                return false;

            _taskComments = (List<TaskComment>)result.Data;

            ShowLocation = true;

            // A priority id of 0 means no priority. If an id has no matching color entry, the
            // label and color are not assigned here.
            ShowPriority = t.PriorityId != 0;
            if (t.PriorityId != 0)
            {
                ServicePriorityColor priority = TaskManager.Current.GetPriorityColors().FirstOrDefault(x => x.Id == t.PriorityId);

                if (priority != null)
                {
                    PriorityLabel = priority.Name;
                    // Adds a leading "#" only when none is present: "FF0000" becomes "#FF0000",
                    // while "#FF0000" is kept as is.
                    PriorityColor = (priority.Color.Contains("#") ? "" : "#") + priority.Color;
                }
            }
            else
            {
                PriorityLabel = "";
                PriorityColor = "";
            }

            // These menu item properties are read by key without a fallback value.
            Text1Label = _menuItem.Properties["Text1Label"];
            Text2Label = _menuItem.Properties["Text2Label"];

            Text1 = t.Text1;
            // Only Text2 falls back to the "not specified" text; Text1 is shown as stored.
            Text2 = !string.IsNullOrWhiteSpace(t.Text2) ? t.Text2 : TxtNotSpecified;

            Responsible = TextManager.Current.Get("App.Responsible", "Users") + " : ";
            ShowResponsible = false;

            List<OtherUser> otherUsers = (List<OtherUser>)OtherUserManager.Current.OtherUserGet().Data;

            // Adds every other user listed in the task's UserIds.
            foreach (OtherUser otherUser in otherUsers)
            {
                if (t.UserIds.Contains(otherUser.Id))
                {
                    ShowResponsible = true;

                    Responsible += otherUser.Fullname + ", ";
                }
            }

            if (t.UserIds.Count > 0)
            {
                if (t.UserIds.Contains(LoginHelper.Current.UserId))
                {
                    ShowResponsible = true;

                    Responsible += LoginHelper.Current.User.Name + ", ";
                }

                // Drops the trailing ", " of the last name, for example "Users : A, B, " becomes
                // "Users : A, B".
                if (Responsible.EndsWith(", ", StringComparison.OrdinalIgnoreCase))
                    Responsible = Responsible.Substring(0, Responsible.Length - 2);
            }

            if (t.EntrepriseIds.Count > 0)
            {
                List<Entreprise> entreprises = (List<Entreprise>)EntrepriseManager.Current.EntrepriseGet(0).Data;

                // Each responsible section starts on its own line with a localized heading.
                // Profession ids with no matching profession are skipped.
                Responsible += "\n" + TextManager.Current.Get("App.Responsible", "Professions") + " : ";

                ShowResponsible = true;

                foreach (int entrepriseId in t.EntrepriseIds)
                {
                    foreach (Entreprise entreprise in entreprises)
                    {
                        if (entreprise.Id == entrepriseId)
                        {
                            Responsible += entreprise.Name + ", ";

                            break;
                        }
                    }
                }

                if (Responsible.EndsWith(", ", StringComparison.OrdinalIgnoreCase))
                    Responsible = Responsible.Substring(0, Responsible.Length - 2);
            }

            if (t.UserGroupIds.Count > 0)
            {
                ShowResponsible = true;

                Responsible += "\n" + TextManager.Current.Get("App.Responsible", "Usergroups") + " : ";

                List<UserGroup> userGroups = (List<UserGroup>)UserGroupManager.Current.UserGroupGet().Data;

                foreach (int userGroupId in t.UserGroupIds)
                {
                    foreach (UserGroup userGroup in userGroups)
                    {
                        if (userGroup.Id == userGroupId)
                        {
                            Responsible += userGroup.Name + ", ";

                            break;
                        }
                    }
                }

                Responsible = Responsible.Substring(0, Responsible.Length - 2);
            }

            ShowObserver = false;
            Observer = "";

            // Observers include the current user when listed, and other users are matched by id. A
            // name already in the string is not added twice.
            if (t.ObserverUserIds != null
                && t.ObserverUserIds.Count > 0)
            {
                ShowObserver = true;

                List<OtherUser> otherUserNames = OtherUserManager.Current.OtherUserGet().GetData<List<OtherUser>>();

                foreach (int userId in t.ObserverUserIds)
                {
                    if (LoginHelper.Current.UserId == userId)
                        Observer += LoginHelper.Current.User.Name + ", ";

                    foreach (OtherUser otherUserName in otherUserNames)
                    {
                        if (otherUserName.Id == userId && !Observer.Contains(otherUserName.Fullname))
                        {
                            Observer += otherUserName.Fullname + ", ";
                        }
                    }
                }

                // The length check leaves an empty string untouched when no observer id matched a
                // known user.
                if (Observer != null && Observer.Length > 1)
                    Observer = Observer.Substring(0, Observer.Length - 2);
            }

            if (t.DrawingMarkingUId.HasValue)
                this.DrawingImageLink = t.DrawingMarkingPath;
            else
                this.DrawingImageLink = "";

            IsMine = t.IsMine;

            // Any casing of "true" turns Text2 on, and everything else turns it off.
            ShowText2 = _menuItem.Properties["ShowText2"].Equals("true", StringComparison.OrdinalIgnoreCase);

            DeadlineDate = t.Deadline;
            StartDate = t.StartDatetime;
            // bool.Parse accepts only "true" or "false", in any casing, and throws FormatException
            // for other values.
            DeadlineVisible = bool.Parse(_menuItem.Properties["ShowDeadline"]);
            StartDateVisible = bool.Parse(_menuItem.Properties["ShowStartTime"]);

            // The schedule is shown only when there is a deadline. With a start time it reads
            // "start date time", a new line, then "-> deadline date time", using the current
            // culture's short date ("d") and short time ("t").
            if (t.Deadline.HasValue)
            {
                ShowScheduledDate = true;
                if (t.StartDatetime.HasValue)
                {
                    ScheduledDate = t.StartDatetime.Value.ToString("d") + " " + t.StartDatetime.Value.ToString("t") + "\n-> " + t.Deadline.Value.ToString("d") + " " + t.Deadline.Value.ToString("t");
                }
                else
                {
                    ScheduledDate = t.Deadline.Value.ToString("d");
                }
            }
            else
                ShowScheduledDate = false;

            // RealDeadline drives a separate deadline panel, shown as a date only.
            if (t.RealDeadline.HasValue)
            {
                ShowDeadline = true;
                Deadline = t.RealDeadline.Value.ToString("d");
            }

            else
                ShowDeadline = false;

            TaskTextFieldValues = t.TaskTextFieldValues;

            TaskComment latestTaskComment = _taskComments.FirstOrDefault();

            if (latestTaskComment != null)
            {
                TaskStatus taskStatus = _taskStatusList.FirstOrDefault(x => x.StatusId == latestTaskComment.StatusId);

                if (taskStatus != null)
                {
                    // Delay is evaluated only when the first comment's status has StatusCode 1 or
                    // 4. The start time is compared to the current local time when set, otherwise
                    // the deadline. RealDeadline is used only when there is no deadline.
                    if (taskStatus.StatusCode == 1 || taskStatus.StatusCode == 4)
                    {
                        if (t.Deadline.HasValue)
                        {
                            if (t.StartDatetime.HasValue)
                            {
                                IsDelayed = t.StartDatetime.Value < DateTime.Now;
                            }
                            else
                            {
                                IsDelayed = t.Deadline.Value < DateTime.Now;
                            }
                        }
                        else if (t.RealDeadline.HasValue)
                        {
                            IsDelayed = t.RealDeadline.Value < DateTime.Now;
                        }
                    }
                }
            }

            // Starts from the task's status. A value of -1 is replaced by the status of the first
            // comment with a known status.
            _statusId = t.StatusId;
            foreach (TaskComment tc in _taskComments)
            {
                TaskStatus status = _taskStatusList.FirstOrDefault(x => x.StatusId == tc.StatusId);

                if (status != null)
                {
                    TaskHistoryItem historyItem = new TaskHistoryItem();
                    historyItem.TaskCommentId = tc.Id;
                    historyItem.StatusName = status.Status;

                    historyItem.SchemeResponseCount = tc.SchemeResponseHeaders != null ? tc.SchemeResponseHeaders.Count : 0;

                    if (_statusId == -1)
                    {
                        _statusId = status.StatusId;
                    }

                    // Android's ParseColor throws on text it cannot parse. Unlike the priority
                    // color, no "#" is added here.
                    historyItem.StatusColor = Android.Graphics.Color.ParseColor(status.Color);
                    historyItem.Comment = !string.IsNullOrWhiteSpace(tc.Comment) ? tc.Comment : TxtNotSpecified;
                    historyItem.UserString = tc.UserName + " - " + tc.Datetime.ToString("d");

                    // TaskHistoryItem is a struct, so it is passed by value. The counts set inside
                    // GetDocumentationHeaderInfo reach this item only through the returned copy
                    // assigned here.
                    historyItem = await GetDocumentationHeaderInfo(historyItem, tc.DocumentationHeaderId);

                    // Turns each "<br>" into a newline, so "a<br>b" shows as two lines.
                    historyItem.Comment = historyItem.Comment.Replace("<br>", "\n");

                    // History keeps the comment order. Comments whose status is not in the menu
                    // item's status list are left out.
                    History.Add(historyItem);
                }
            }

            return true;
        }

        /// <summary>
        /// If all you need is an instance of the task object without loading all the properties.
        /// </summary>
        /// <returns>The task object</returns>
        public async Task<Task> GetTaskById(int taskId)
        {
            await Init(taskId);

            return _task;
        }

        /// <summary>
        /// Leaves inspection mode before loading. If the fetch fails, a null task is passed and
        /// Init returns false.
        /// </summary>
        public async Task<bool> Init(int taskId)
        {
            QuestionResponseViewModel.Current.InInspectionMode = false;
            Task task = null;
            Result result = await TaskService.Current.GetTask(taskId);

            task = result.Data as Task;

            return await Init(task);
        }

        /// <summary>
        /// If you instantiate the view model with a task from the cache datbase by calling Init(Task), then you should call this function
        /// also if the page pops backwards you might need to call this
        /// </summary>
        public bool Clear()
        {
            this.ProjectId = 0;
            this.MenuItemId = 0;

            _taskId = 0;
            _statusId = 0;
            DrawingImageLink = "";
            IsDelayed = false;

            _taskComments = null;
            _taskStatusList = null;
            _docFromDb = null;

            docFromServer = new Dictionary<int, List<DocumentationItem>>();
            History = new List<TaskHistoryItem>();

            QuestionResponseViewModel.Current.InInspectionMode = false;

            // Each cached bitmap is disposed before the dictionaries are replaced, so their native
            // pixel memory is released right away.
            if (bitmaps != null)
            {
                foreach (KeyValuePair<int, Dictionary<int, Bitmap>> pair in bitmaps)
                {
                    foreach (Bitmap bmp in pair.Value.Values)
                    {
                        if (bmp != null)
                        {
                            bmp.Dispose();
                        }
                    }
                }
            }

            bitmaps = new Dictionary<int, Dictionary<int, Bitmap>>();
            _texts = new Dictionary<int, Dictionary<int, string>>();
            _files = new Dictionary<int, Dictionary<int, byte[]>>();

            return true;
        }

        #region Documentation

        /// <summary>
        /// Documentation caches are keyed by task comment id, then by position among that comment's
        /// items of one type.
        /// </summary>
        Dictionary<int, Dictionary<int, Bitmap>> bitmaps = new Dictionary<int, Dictionary<int, Bitmap>>();
        Dictionary<int, Dictionary<int, string>> _texts = new Dictionary<int, Dictionary<int, string>>();
        Dictionary<int, Dictionary<int, byte[]>> _files = new Dictionary<int, Dictionary<int, byte[]>>();
        public Dictionary<int, List<DocumentationItem>> docFromServer;
        Documentation _docFromDb;

        /// <summary>
        /// Images are cached per task comment id and per position among that comment's image items
        /// (type 0). They are downloaded only when online. In offline mode the result is null, and
        /// that null is cached.
        /// </summary>
        public async Task<Bitmap> GetImage(int taskCommentId, int position)
        {
            Bitmap bitmap = bitmaps.ContainsKey(taskCommentId) ? bitmaps[taskCommentId].ContainsKey(position) ? bitmaps[taskCommentId][position] : null : null;

            try
            {
                if (bitmap == null)
                {
                    if (!SettingsHelper.Current.OfflineModeEnabled)
                    {
                        if (docFromServer.ContainsKey(taskCommentId))
                        {
                            string url = docFromServer[taskCommentId].Where(x => x.type == 0).Select(x => x.uid).ToList()[position];

                            Java.Net.URL imageUrl = new Java.Net.URL(url);

                            // OpenStream is run through Task.Run because Android throws
                            // NetworkOnMainThreadException for network access on the main thread.
                            using (Stream str = await System.Threading.Tasks.Task.Run<Stream>(() => { return imageUrl.OpenStream(); }))
                            {
                                int scale = 1;

                                // An InSampleSize of 1 decodes at full resolution; the next line
                                // then forces 1000x1000, ignoring the aspect ratio.
                                Bitmap tempBitmap = await BitmapFactory.DecodeStreamAsync(str, null, new BitmapFactory.Options() { InSampleSize = scale });

                                bitmap = Bitmap.CreateScaledBitmap(tempBitmap, 1000, 1000, false);
                            }
                        }
                        else
                        {
                            // Comments with no server documentation get a 10x10 placeholder, so
                            // the caller gets a bitmap and not null.
                            bitmap = Android.Graphics.Bitmap.CreateBitmap(10, 10, Android.Graphics.Bitmap.Config.Rgb565);
                        }
                    }

                    if (!bitmaps.ContainsKey(taskCommentId))
                        bitmaps.Add(taskCommentId, new Dictionary<int, Bitmap>());

                    if (bitmaps[taskCommentId].ContainsKey(position))
                        bitmaps[taskCommentId][position] = bitmap;
                    else
                        bitmaps[taskCommentId].Add(position, bitmap);
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading is only logged. The bitmap returned is null and nothing
                // is cached, so a later call tries again.
                Console.WriteLine("EX: " + ex.ToString());
            }

            return bitmap;
        }

        /// <summary>
        /// Texts are type 2 items, and their content is carried in the uid field. The position
        /// counts only text items of that comment.
        /// </summary>
        public string GetText(int taskCommentId, int position)
        {
            string text = _texts.ContainsKey(taskCommentId) ? _texts[taskCommentId].ContainsKey(position) ? _texts[taskCommentId][position] : null : null;

            if (text == null)
            {
                if (!SettingsHelper.Current.OfflineModeEnabled)
                {
                    text = docFromServer[taskCommentId].Where(x => x.type == 2).Select(x => x.uid).ToList()[position];
                }

                if (!_texts.ContainsKey(taskCommentId))
                    _texts.Add(taskCommentId, new Dictionary<int, string>());

                _texts[taskCommentId][position] = text;
            }

            return text;
        }

        /// <summary>
        /// The stored uid holds "uid&amp;|&amp;name". For example, "0&amp;|&amp;image.png" gives
        /// "image.png", and a value without the separator gives an empty name.
        /// </summary>
        public string GetFileName(int taskCommentId, int position)
        {
            //file name split with uid, with this structure: 0&|&image.png

            string[] fileNameWithUid = docFromServer[taskCommentId].Where(x => x.type == 3).Select(x => x.uid).ToList()[position].Split("&|&", StringSplitOptions.None);

            return fileNameWithUid.Length > 1 ? fileNameWithUid[1] : "";
        }

        /// <summary>
        /// Unlike GetFileName, this needs the separator to be present, since it reads index 1
        /// directly.
        /// </summary>
        public (string uid, string name) GetFileData(int taskCommentId, int position)
        {
            string[] fileNameWithUid = docFromServer[taskCommentId].Where(x => x.type == 3).Select(x => x.uid).ToList()[position].Split("&|&", StringSplitOptions.None);

            return (fileNameWithUid[0], fileNameWithUid[1]);
        }

        /// <summary>
        /// A header id of 0 or less means the comment has no documentation, and the counts stay 0.
        /// Offline, the counts come from the local database. Online, the server items are stored
        /// under the task comment id, and types 0, 2 and 3 are counted as images, texts and files,
        /// matching the type filters in GetImage, GetText and the file getters.
        /// </summary>
        async Task<TaskHistoryItem> GetDocumentationHeaderInfo(TaskHistoryItem historyItem, int documentationHeaderId)
        {
            if (documentationHeaderId > 0)
            {
                if (SettingsHelper.Current.OfflineModeEnabled)
                {
                    _docFromDb = DocumentationHelper.Current.DocumentationGet(documentationHeaderId).Data as Documentation;

                    historyItem.ImageCount = (int)Helper.Current.DocumentationMediaCountByType(documentationHeaderId, "image", false).Data;
                    historyItem.TextCount = (int)Helper.Current.DocumentationMediaCountByType(documentationHeaderId, "text", false).Data;
                    historyItem.FileCount = (int)Helper.Current.DocumentationMediaCountByType(documentationHeaderId, "file", false).Data;
                }
                else
                {
                    Result result = await DocumentationHelper.Current.DocumentationGetFromServer(documentationHeaderId);

                    if (result.Data != null) 
                    {
                        if(docFromServer.ContainsKey(historyItem.TaskCommentId))
                            docFromServer[historyItem.TaskCommentId] = result.Data as List<DocumentationItem>;
                        else
                            docFromServer.Add(historyItem.TaskCommentId, (List<DocumentationItem>)result.Data);

                        historyItem.ImageCount = docFromServer[historyItem.TaskCommentId].Count(x => x.type == 0);
                        historyItem.TextCount = docFromServer[historyItem.TaskCommentId].Count(x => x.type == 2);
                        historyItem.FileCount = docFromServer[historyItem.TaskCommentId].Count(x => x.type == 3);
                    }
                }
            }

            return historyItem;
        }

        // so I don't have to upload bitmaps as a parameter
        public void ClickOnImage(int taskCommentId, int position)
        {
            // The image must already be in the cache from GetImage; otherwise the dictionary
            // lookup throws KeyNotFoundException.
            ActiveBitmap = bitmaps[taskCommentId][position];
        }

        #endregion

        #region Change date

        /// <summary>
        /// Updates the view object after a start date has been assigned, called when coming back from the set date page.
        /// </summary>
        public async System.Threading.Tasks.Task PlanTask()
        {
            Result result = await TaskListHelper.PlanTask(_taskId, StartDate, DeadlineDate.Value);

            if (result.Success)
            {
                string scheduledDateString = "";

                if (StartDate.HasValue)
                {
                    scheduledDateString = StartDate.Value.ToString("d") + " " + StartDate.Value.ToString("t") + "\n-> " + DeadlineDate.Value.ToString("d") + " " + DeadlineDate.Value.ToString("t");
                }
                else
                {
                    scheduledDateString = DeadlineDate.Value.ToString("d");
                }

                DateTime? start = StartDate;
                DateTime? deadline = DeadlineDate.Value;

                ShowScheduledDate = true;
                ScheduledDate = scheduledDateString;
                IsMine = true;
                StartDate = start;
                DeadlineDate = deadline;
                ShouldReloadTaskList = true;

                await Init(_taskId);
            }
        }

        /// <summary>
        /// Updates the view object after you take a task.
        /// </summary>
        public async System.Threading.Tasks.Task TakeTask()
        {
            Result result = await TaskListHelper.TakeTask(_taskId, StartDate, DeadlineDate);

            if (result.Success)
            {
                string scheduledDateString = "";

                if (StartDate.HasValue && DeadlineDate.HasValue)
                {
                    scheduledDateString = StartDate.Value.ToString("d") + " " + StartDate.Value.ToString("t") + "\n-> " + DeadlineDate.Value.ToString("d") + " " + DeadlineDate.Value.ToString("t");
                }
                else
                {
                    if (StartDate.HasValue)
                    {
                        scheduledDateString = StartDate.Value.ToString("d") + " " + StartDate.Value.ToString("t");
                    }
                    else if (DeadlineDate.HasValue)
                    {
                        scheduledDateString = DeadlineDate.Value.ToString("d") + " " + DeadlineDate.Value.ToString("t");
                    }
                }

                DateTime? start = StartDate;
                DateTime? deadline = DeadlineDate;

                ShowScheduledDate = true;
                ScheduledDate = scheduledDateString;
                IsMine = true;
                StartDate = start;
                DeadlineDate = deadline;
                ShouldReloadTaskList = true;

                await Init(_taskId);
            }
        }

        #endregion

        public struct TaskHistoryItem
        {
            public int TaskCommentId { get; set; }
            public string StatusName { get; set; }
            public Android.Graphics.Color StatusColor { get; set; }
            public string Comment { get; set; }
            public string UserString { get; set; }
            public int ImageCount { get; set; }
            public int TextCount { get; set; }
            public int FileCount { get; set; }

            public int SchemeResponseCount { get; set; }

            public string DocString
            {
                // Gives, for example, "1 image / 0 Texts / 3 Files". The singular form,
                // lowercased, is used only for a count of exactly 1, and zero takes the plural.
                get { return ImageCount.ToString() + " " + (ImageCount == 1 ? TaskViewModel.Current.TextImage.ToLower() : TaskViewModel.Current.TextImages) + " / " + TextCount.ToString() + " " + (TextCount == 1 ? TaskViewModel.Current.TextText.ToLower() : TaskViewModel.Current.TextTexts) + " / " + FileCount.ToString() + " " + (FileCount == 1 ? TaskViewModel.Current.TextFile.ToLower() : TaskViewModel.Current.TextFiles); }
            }
        }

        public enum AnswerOption
        {
            Comment,
            ChangeStatus,
            Cancel
        }

        #region Privates

        private static TaskViewModel _current;

        private MenuItem mMenuItem;
        private MenuItem _menuItem;

        private int _taskId = 0;
        private int _statusId = 0;
        private bool _takeTask;
        private int _hours;
        private int _minutes;
        private Task _task;

        #endregion

        /// <summary>
        /// Private so that the only instance is the one from Current.
        /// </summary>
        private TaskViewModel()
        {
        }
    }
}
