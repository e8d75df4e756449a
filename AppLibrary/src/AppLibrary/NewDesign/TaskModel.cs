/*
 * Runs the create-or-edit flow for one task through a single shared instance. An optional call to
 * PrepareForTaskFromScheme switches to Scheme mode and picks the menu item. Begin then reads
 * display and mandatory flags from that item and stores a new local draft (or takes an existing
 * task) with a start status and default field values. After that it binds documentation and loads
 * the status schemes. The UI sets dates, priority and task list, and supplies entered text through
 * NeedValueDelegate. SaveOnServer or SaveLocally then validates the draft, may divert to
 * unanswered schemes, and uploads or stores it, optionally cloning it once per marked-drawing
 * coordinate. CleanUp or CleanUpForNew resets the shared state, along with the DocumentationModel
 * and LocationModel singletons.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service;
using AppLibrary.Util;
using ixdaNix.Utils;
using Newtonsoft.Json;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace AppLibrary.NewDesign
{
	public class TaskModel : ITaskSchemeModel
	{
		/// <summary>
		/// Backing field for the shared instance; every screen in the task flow reads and writes
		/// the same TaskModel through Current.
		/// </summary>
		private static TaskModel _current;
		public static TaskModel Current
		{
			get
			{
				// Created on first access; the constructor is private, so this is the only place
				// an instance is made.
				if (_current == null)
				{
					_current = new TaskModel();
				}

				return _current;
			}
		}

		/// <summary>
		/// Cache of product names filled by GetProductListForOrder; a zero-length array means it
		/// has not been filled yet.
		/// </summary>
		string[] _products = new string[0];
		TaskModel()
		{
			
		}

		#region Localizations
		public string TextUploadingTask => TextManager.Current.Get("App.AddTask", "UploadingTask");
		public string TextSaveTask => TextManager.Current.Get("App.AddTask", "SaveTask");
		public string TextCouldNotUpload => TextManager.Current.Get("App.Inspection", "AlertErrorOnUpload");
		public string TextAbortTaskCreation => TextManager.Current.Get("App.AddTask", "AlertAbort");
		public string TextSpecifyTask => TextManager.Current.Get("App.AddTask", "SpecifyTask");
		public string TextSchemes => TextManager.Current.Get("App.TaskScheme", "Title");
		public string TextResponses => TextManager.Current.Get("App.TaskScheme", "Responses");
		public string TextFinishTask => TextManager.Current.Get("App.AddTask", "EndTask");
		public string TextAlertNotFilledOut => TextManager.Current.Get("App.Alerts", "NotBeenFilledOut");
		public string TextAlertNeedDeadline => TextManager.Current.Get("App.Alerts", "AlertNeedDeadline");
		public string TextAlertNeedResponsible => TextManager.Current.Get("App.Alerts", "AlertNeedResponsible");
		public string TextNotAllSchemesAnswered => TextManager.Current.Get("App.ViewTask", "NotAllSchemeAnsweredAlert");
		public string TextNotAllRequiredSchemesAnswered => TextManager.Current.Get("App.AddTask", "NotAllRequiredSchemesAnswered");
		public string TextScheduledStart => TextManager.Current.Get("App.ViewTask", "ScheduledStart");
		public string TextScheduledEnd => TextManager.Current.Get("App.ViewTask", "ScheduledEnd");
		/// <summary>
		/// Any colon in the localized text is removed, here and in TextDeadline below.
		/// </summary>
		public string TextScheduledDate => TextManager.Current.Get("App.ViewTask", "ScheduledDate").Replace(":", "");
		public string TextDeadline => TextManager.Current.Get("App.ViewTask", "RealDeadline").Replace(":", "");
		public string TextTimeUsed => TextManager.Current.Get("App.ViewTask", "TimeUsed");
		public string TextHours => TextManager.Current.Get("App.General", "Hours");
		public string TextNoneSelected => TextManager.Current.Get("App.ViewTask", "NoneSelected");
		public string TextDescribeTask => TextManager.Current.Get("App.AddTask", "TitleDescribeTask");
		public string TextPriority => TextManager.Current.Get("App.AddTask", "Priority");
		public string TextSelectAssignee => TextManager.Current.Get("App.AddTask", "SelectAssignee");
		public string TextSelectObserver => TextManager.Current.Get("App.Responsible", "SelectObserver");
		public string TextSelectedAssignees => TextManager.Current.Get("App.AddTask", "SelectedAssignees");
		public string TextSelectedObservers => TextManager.Current.Get("App.Responsible", "SelectedObservers");
		public string TextSelectPriority => TextManager.Current.Get("App.AddTask", "SelectPriority");
		public string TextSpecifyDeadline => TextManager.Current.Get("App.AddTask", "SpecifyDeadline");
		public string TextSelectTaskList => TextManager.Current.Get("App.TaskListSelector", "Title");
		public string TextNotInList => TextManager.Current.Get("App.TaskListSelector", "NotInList");
		public string TextAnsweredTimes => TextManager.Current.Get("App.TaskComment", "AnsweredTimes");
		public string TextAlertDeleteSchemeResponses => TextManager.Current.Get("App.AddTask", "AlertDeleteSchemeResponses");
		public string TextSchemesNotAnswered => TextManager.Current.Get("App.AddTask", "NotAnsweredSchemes");
		public string TextSchemesAnswered => TextManager.Current.Get("App.AddTask", "AnsweredSchemes");
		#endregion

		public bool FromOverview { get; set; }
		public bool ShouldCancel { get; set; }

		public TaskMode Mode { get; set; }

		/// <summary>
		/// Cached task lists for the current menu item. Null means not loaded; CleanUp and
		/// CleanUpForNew set it back to null so the next read reloads.
		/// </summary>
		List<TaskList> taskLists;
		public List<TaskList> TaskLists
		{
			get
			{
				if (taskLists == null)
				{
					
					// Normal mode uses the globally selected menu item, Scheme mode uses
					// SelectedTaskMenuItem, which must already be set. If the call fails,
					// taskLists stays null and the next read tries again.
					Result result = TaskManager.Current.TaskListGet(ProjectModel.Current.SelectedProject.MasterProjectId, Mode == TaskMode.Normal ? MenuItemModel.Current.SelectedMenuItem.Id : SelectedTaskMenuItem.Id, null);
					if (result.Success)
					{
						taskLists = result.Data as List<TaskList>;
					}

					

					// The extra entry (Id 0, TextNotInList label) is added only when at least one
					// real list came back, so an empty result still leaves HasTaskLists false.
					// Choosing that entry in SelectTaskList sets the list id to 0.
					if (taskLists?.Count > 0)
					{
						taskLists.Add(new TaskList()
						{
							Id = 0,
							Name = TextNotInList,
							MenuItemId = Mode == TaskMode.Normal ? MenuItemModel.Current.SelectedMenuItem.Id : SelectedTaskMenuItem.Id,
							ProjectId = ProjectModel.Current.SelectedProject.Id
						});
					}
				}

				return taskLists;
			}
		}

		public MenuItem SelectedTaskMenuItem { get; set; }

		/// <summary>
		/// Chosen task list id; set by SelectTaskList, or copied from the task in Begin when
		/// editing. 0 means no list, and both cleanup methods reset it only in CleanUp.
		/// </summary>
		int selectedTaskListId;
		public int SelectedTaskListId => selectedTaskListId;

		string TextFromSchemeQuestionResponse { get; set; }

		public int PriorityId { get; set; }
		public int ProjectId => Task.ProjectId;
		/// <summary>
		/// Returns 0 when there is no draft, so the save methods can stamp field values with it
		/// without checking Task.
		/// </summary>
		public int CurrentTaskId {
			get
			{
				if (Task == null)
				{
					return 0;
				}
				return Task.Id;
			}
		}

		public int TaskCommentId { get; set; }
		/// <summary>
		/// textOne and textTwo hold the Text1Label and Text2Label properties read in Begin; they
		/// are used as field names in the "not filled out" messages.
		/// </summary>
		string textOne;
		public string TextOne => textOne;

		string textTwo;
		public string TextTwo => textTwo;

		/// <summary>
		/// The show* flags below are parsed in Begin with bool.TryParse, which sets a flag to false
		/// when its property value is not a valid boolean.
		/// </summary>
		bool showText2;
		public bool ShowText2 => showText2;

		bool showAssignedTo;
		public bool ShowAssignedTo => showAssignedTo;

		bool showObservers;
		public bool ShowObservers => showObservers;

		bool showEstimatedHours;
		public bool ShowEstimatedHours => showEstimatedHours;

		bool showDeadline;
		public bool ShowDeadline => showDeadline;

		bool showStartTime;
		public bool ShowStartTime => showStartTime;

		bool showRealDeadline;
		public bool ShowRealDeadline => showRealDeadline;

		bool showPriority;
		public bool ShowPriority => showPriority;

		bool showOrder;
		public bool ShowOrder => showOrder;

		/// <summary>
		/// True when anything worth keeping has been entered: location data, a deadline, a
		/// priority, text, documentation, or a non-blank custom field. A start time counts only
		/// together with a nonzero hour estimate. Returns false when there is no delegate or no
		/// draft.
		/// </summary>
		public bool TaskHasData
		{
			get
			{
				if (NeedValueDelegate == null || Task == null)
				{
					return false;
				}

				// The delegate returns the values still held by the UI, which have not yet been
				// copied onto Task.
				AppLibrary.NewDesign.TaskModel.TaskValues taskValues = NeedValueDelegate.OnNeedValues();

				return !(!LocationModel.Current.HasData &&
				         Task.Deadline == null &&
				         Task.RealDeadline == null &&
				         Task.PriorityId == 0 &&
				         (Task.StartDatetime == null || Task.NumberOfHours == 0) &&
				         string.IsNullOrEmpty(taskValues.Text1) &&
				         string.IsNullOrEmpty(taskValues.Text2) &&
				         !DocumentationModel.Current.HasDocumentation &&
				         !taskValues.TaskTextFieldValues.Any(x => !string.IsNullOrWhiteSpace(x.Value)));
			}
		}

		/// <summary>
		/// Builds the list of date cells in a fixed order: start, deadline, hours, real deadline.
		/// For example, with only ShowStartTime and ShowRealDeadline set, the result is [StartTime,
		/// RealDeadline].
		/// </summary>
		public List<DateCellType> DateCellSetup
		{
			get
			{
				List<DateCellType> setup = new List<DateCellType>();

				if (ShowStartTime)
				{
					setup.Add(DateCellType.StartTime);
				}
				if (ShowDeadline)
				{
					setup.Add(DateCellType.Deadline);
				}
				if (ShowEstimatedHours)
				{
					setup.Add(DateCellType.EstimatedHours);
				}
				if (ShowRealDeadline)
				{
					setup.Add(DateCellType.RealDeadline);
				}
				return setup;
			}
		}

		/// <summary>
		/// Option labels for the save prompt, matched back by text in SelectSaveOption. Scheme mode
		/// offers only local saving. AlwaysAsk online gives [local, server, Cancel]; AlwaysLocal
		/// gives [local, Cancel].
		/// </summary>
		public string[] SaveOptions
		{
			get
			{
				List<string> possibleOptions = new List<string>();
				if (Mode == TaskMode.Scheme)
				{
					return new string[] {GeneralTexts.TextSaveLocally};
				}

				if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysAsk)
				{
					possibleOptions.Add(GeneralTexts.TextSaveLocally);

					// With AlwaysAsk and offline mode on, only the local option is returned,
					// without Cancel.
					if (SettingsHelper.Current.OfflineModeEnabled)
					{
						return possibleOptions.ToArray();
					}

					possibleOptions.Add(GeneralTexts.TextSaveOnServer);
				}

				else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysLocal)
				{
					possibleOptions.Add(GeneralTexts.TextSaveLocally);

				}
				else if (SettingsValues.StandardSaveMode == SettingsValues.SaveMode.AlwaysServer)
				{
					possibleOptions.Add(GeneralTexts.TextSaveOnServer);

				}

				// In every non-scheme path except the offline early return, Cancel is the last
				// entry.
				possibleOptions.Add(TextManager.Current.Get("App.General", "Cancel"));

				return possibleOptions.ToArray();

			}
		}

		public string ErrorMessage { get; private set; }
		public bool CreateMultiple { get; set; }

		public string CurrentText1
		{
			get
			{
				if (Task != null)
				{
					return Task.Text1;
				}
				return "";
			}
		}

		public string CurrentText2
		{
			get
			{
				if (Task != null)
				{
					return Task.Text2;
				}
				return "";
			}
		}

		public bool HasTaskLists => TaskLists != null && TaskLists.Count > 0;

		/// <summary>
		/// Returns the placeholder "_" for an index outside the field list instead of throwing.
		/// </summary>
		public string LabelForTextField(int index)
		{
			if (index >= 0 && index < TaskTextFields.Count)
			{
				return TaskTextFields[index].Name;
			}
			return "_";
		}

		/// <summary>
		/// Requires a draft whose TaskTextFieldValues list exists. It indexes by position in the
		/// value list, which Begin fills only for fields that have a non-blank default.
		/// </summary>
		public string TextForField(int index)
		{
			if (index >= 0 && index < Task.TaskTextFieldValues.Count)
			{
				return Task.TaskTextFieldValues[index].Value;
			}
			return "_";
		}

		/// <summary>
		/// Picks the same source as TaskLists. In Scheme mode without a selected item (or without
		/// fields on it), an empty list is returned rather than null.
		/// </summary>
		public List<TaskTextField> TaskTextFields
		{
			get
			{
				if (Mode == TaskMode.Normal)
				{
					return MenuItemModel.Current.SelectedMenuItem.TaskTextFields;
				}
				if (SelectedTaskMenuItem?.TaskTextFields != null)
				{
					return SelectedTaskMenuItem?.TaskTextFields;
				}
				return new List<TaskTextField>();
			}
		}

		public DateTime? StartDate => Task?.StartDatetime;
		public DateTime? Deadline => Task?.Deadline;
		public DateTime? RealDeadline => Task?.RealDeadline;
		public decimal? EstimatedHours => Task?.NumberOfHours;

		List<ServicePriorityColor> priorityColors;

		/// <summary>
		/// Fetched from TaskManager on every read; the field keeps only the latest result.
		/// SelectPriorityByIndex therefore fetches it twice.
		/// </summary>
		public List<ServicePriorityColor> PriorityColors
		{
			get
			{
				priorityColors = TaskManager.Current.GetPriorityColors();
				return priorityColors;
			}
		}

		public void ClearPriority()
		{
			Task.PriorityId = 0;
		}

		/// <summary>
		/// Null when there is no draft, when PriorityId is 0, or when the id is not in the current
		/// colour list.
		/// </summary>
		public ServicePriorityColor SelectedPriority
		{
			get
			{
				if (Task != null && Task.PriorityId != 0)
				{
					return PriorityColors.FirstOrDefault(x => x.Id == Task.PriorityId);
				}
				return null;
			}
		}

		public bool ForEdit { get; private set; } = false;
		MenuItem menuItem;

		/// <summary>
		/// Counts required schemes that are still open and not answered. For example, two required
		/// schemes with one answered gives a count of 1, so the result is false.
		/// </summary>
		public override bool AllRequiredSchemesAnswered => SchemesForStatus.Count(x => x.Required && !AnsweredSchemesForStatus.Contains(x)) == 0;

		/// <summary>
		/// Keeps the schemes still open for an answer: unanswered ones, plus answered ones that
		/// allow multiple answers. It needs Begin to have loaded schemesForTaskStatusId, because it
		/// does not check for null.
		/// </summary>
		public override List<TaskStatusScheme> SchemesForStatus => schemesForTaskStatusId.Where(x => !x.Answered || x.AllowMultipleAnswers).ToList();

		/// <summary>
		/// Null-safe: gives an empty list before Begin has loaded any schemes.
		/// </summary>
		public override List<TaskStatusScheme> AnsweredSchemesForStatus => schemesForTaskStatusId?.Where(x => x.Answered).ToList() ?? new List<TaskStatusScheme>();

		/// <summary>
		/// Set to Server or Local when a save is diverted to schemes (TaskSaveResult.Scheme), so
		/// the caller knows which save to resume. Reset to Cancel by the cleanup methods.
		/// </summary>
		public ExitMode QueuedExitMode { get; set; }

		public void CancelExitMode()
		{
			QueuedExitMode = ExitMode.Cancel;
		}

		/// <summary>
		/// The draft being created or edited. Begin stores a new draft locally right away so it has
		/// an Id for documentation and marked drawings. It is null between flows.
		/// </summary>
		public AppLibrary.Model.Task Task;

		/// <summary>
		/// Status schemes for the draft's status, loaded at the end of Begin and changed by
		/// SchemeSaved and DeleteSchemeResponses.
		/// </summary>
		List<TaskStatusScheme> schemesForTaskStatusId;
		/// <summary>
		/// Suggestions loaded in Begin; an empty array when the disable_suggestions setting is
		/// true.
		/// </summary>
		string[] _autoCompletionData;
		public string[] AutoCompletionData => _autoCompletionData;

		/// <summary>
		/// Id of the question response the task comes from; written to Task.SchemeResponseId in
		/// Begin and reset to 0 by CleanUp.
		/// </summary>
		int schemeQuestionResponseId;

		List<MenuItem> possibleTaskMenuItems;

		/// <summary>
		/// Ids of the candidate menu items found by PrepareForTaskFromScheme, which must have run
		/// first.
		/// </summary>
		public int[] FilteredTaskMenuItemsForTaskFromScheme => possibleTaskMenuItems.Select(x => x.Id).ToArray();

		List<TaskDeal> _taskDeals;
		/// <summary>
		/// Never returns null: a missing list is replaced by an empty one on read, so assigning
		/// null clears it.
		/// </summary>
		public List<TaskDeal> taskDeals
		{
			get
			{
				if (_taskDeals == null)
				{
					_taskDeals = new List<TaskDeal>();
				}
				return _taskDeals;
			}
			set
			{
				_taskDeals = value;
			}
		}

		/// <summary>
		/// Keeps only the ids that match one of MenuItemModel's task items, in the given order. For
		/// example, ids [4, 9] where only 9 is a task item leaves one candidate, 9. Returns false
		/// when nothing matches, and leaves Mode unchanged in that case.
		/// </summary>
		public bool PrepareForTaskFromScheme(int schemeQuestionResponseId, List<int> menuItemIds)
		{
			possibleTaskMenuItems = menuItemIds.Where(x => MenuItemModel.Current.TaskItems.Any(y => y.Id == x)).Select(x => MenuItemModel.Current.TaskItems.FirstOrDefault(m => m.Id == x)).ToList();

			if (!possibleTaskMenuItems.Any() || (possibleTaskMenuItems.Count == 1) && possibleTaskMenuItems[0] == null)
			{
				return false;
			}

			Mode = TaskMode.Scheme;
			this.schemeQuestionResponseId = schemeQuestionResponseId;

			// With exactly one candidate, it is selected now and the location text is prefilled as
			// name + "_" + date (dd-MM-yyyy). With several, SelectedTaskMenuItem stays as it was
			// so the user can choose one before Begin.
			if (possibleTaskMenuItems.Count == 1)
			{
				SelectedTaskMenuItem = possibleTaskMenuItems.FirstOrDefault();
				LocationModel.Current.Mode = PlacementMode.Task;
				LocationModel.Current.Text = SelectedTaskMenuItem.Name + "_" + DateTime.Now.ToString("dd-MM-yyyy");

			}
			else
			{
				Current.Mode = TaskMode.Scheme;
			}
			return true;
		}

		/// <summary>
		/// Passing a task edits it; passing nothing creates and stores a new draft. Mode and, in
		/// Scheme mode, SelectedTaskMenuItem must be set before this is called.
		/// </summary>
		public void Begin(AppLibrary.Model.Task taskForEdit = null)
		{
			bool disableSuggestions = SettingsManager.Current.GetValueForKeySynchronously<bool>("disable_suggestions");
			_autoCompletionData = disableSuggestions ? new string[0] : SettingsManager.Current.GetAutoCompletionValuesForType(AutoCompletionTypes.Task);
			ForEdit = taskForEdit != null;

			// A menu item that is not of type Assignment is replaced by SelectedTaskMenuItem, so
			// in Normal mode that property must be set in this case.
			menuItem = Mode == TaskMode.Normal ? MenuItemModel.Current.SelectedMenuItem : SelectedTaskMenuItem;


			if (menuItem.Type != MenuItemType.Assignment)
			{
				menuItem = SelectedTaskMenuItem;
			}
			// Each key is read only when the property collection has entries. The mandatory flags
			// are parsed here too and are used only by the save methods.
			if (menuItem.Properties.Any())
			{
				bool.TryParse(menuItem.Properties["ShowText2"], out showText2);
				bool.TryParse(menuItem.Properties["ShowAssignedTo"], out showAssignedTo);
				bool.TryParse(menuItem.Properties["ShowObservers"], out showObservers);
				bool.TryParse(menuItem.Properties["ShowEstimatedHours"], out showEstimatedHours);
				bool.TryParse(menuItem.Properties["ShowDeadline"], out showDeadline);
				bool.TryParse(menuItem.Properties["ShowStartTime"], out showStartTime);
				bool.TryParse(menuItem.Properties["ShowRealDeadline"], out showRealDeadline);
				bool.TryParse(menuItem.Properties["ShowPriority"], out showPriority);
				bool.TryParse(menuItem.Properties["MandatoryText2"], out mandatoryText2);
				bool.TryParse(menuItem.Properties["MandatoryDeadline"], out mandatoryDeadline);
				bool.TryParse(menuItem.Properties["MandatoryAssignee"], out mandatoryAssignee);

				textOne = menuItem.Properties["Text1Label"];
				textTwo = menuItem.Properties["Text2Label"];
			}

			// Start candidates are the statuses with code Created or Definable, kept in the order
			// the helper returns them.
			List<TaskStatus> taskStatuses = Helper.Current.TaskStatusGetByMenuItemId(menuItem.Id);
			List<TaskStatus> possibleTaskStatusesForStart = new List<TaskStatus>();

			if (taskStatuses != null)
			{
				possibleTaskStatusesForStart = taskStatuses.Where(x => (x.Code == TaskStatusCode.Created || x.Code == TaskStatusCode.Definable)).ToList();
			}

			if (taskForEdit == null)
			{
				Task = new AppLibrary.Model.Task();

				if (Mode == TaskMode.Scheme)
				{
					Task.Name = SelectedTaskMenuItem.Name + "_" + DateTime.Now.ToString("dd-MM-yyyy");
				}

				if (possibleTaskStatusesForStart.Any())
				{
					// When the first candidate's StatusCode is not the Definable code, its
					// StatusId is used. Otherwise the candidate whose TaskStatusDefinable has
					// StartStatus set is used, and such a candidate must exist.
					if (possibleTaskStatusesForStart.FirstOrDefault().StatusCode != ((int)TaskStatusCode.Definable))
					{

						Task.StatusId = possibleTaskStatusesForStart.FirstOrDefault().StatusId;
					}
					else
					{
						Task.StatusId = possibleTaskStatusesForStart.FirstOrDefault(x => x.TaskStatusDefinable.StartStatus).StatusId;
					}
				}

				Task.ProjectId = ProjectModel.Current.SelectedProject?.Id ?? 0;
				Task.Datetime = DateTime.Now;
				Task.MenuItemId = menuItem.Id;
				Task.TaskListId = selectedTaskListId;
				Task.SchemeResponseId = schemeQuestionResponseId;

				Task.PriorityId = PriorityId;

				// Fills default values from the field setup. A text field uses its default text; a
				// checkbox default of true becomes "1" and false becomes "0". Blank results add no
				// entry, and the value list is created here only if it is still null.
				foreach (TaskTextField field in TaskTextFields)
				{
					string text = null;

					switch (field.Type)
					{
						case TaskMultiFieldType.TextField:
							text = field.GetDefaultValueText(TaskMultiFieldUseDefaultValue.App);
							break;
						case TaskMultiFieldType.CheckBox:
							bool? def = field.GetDefaultValueBool(TaskMultiFieldUseDefaultValue.App);
							if (def != null)
							{
								text = def.Value ? "1" : "0";
							}
							break;
					}

					if (!string.IsNullOrWhiteSpace(text))
					{
						if (Task.TaskTextFieldValues == null)
						{
							Task.TaskTextFieldValues = new List<TaskTextFieldValue>();
						}

						Task.TaskTextFieldValues.Add(new TaskTextFieldValue()
						{
							TaskMultiFieldId = field.Id,
							TaskId = Task.Id,
							Value = text,
						});
					}
				}

				// Text handed over from a question response is used once: it is copied into Text1
				// and then cleared.
				Task.Text1 = !string.IsNullOrEmpty(QuestionResponseViewModel.Current.TextForTask) ? QuestionResponseViewModel.Current.TextForTask : "";
				QuestionResponseViewModel.Current.TextForTask = "";
				Task.Text2 = "";
				// For example, DefaultAddToDeadline 14 sets RealDeadline to 14 days after now; 0
				// or less leaves it unset.
				if (menuItem.DefaultAddToDeadline > 0)
				{
					Task.RealDeadline = DateTime.Now.AddDays(menuItem.DefaultAddToDeadline);
				}
				// Stores the resolved menu item so that later Scheme-mode lookups (fields, lists)
				// find the same item.
				SelectedTaskMenuItem = menuItem;

				Task.GpsX = GPSLocation.Instance.GpsX;
				Task.GpsY = GPSLocation.Instance.GpsY;

				// Saves the draft locally and takes its new Id from Data, which is cast directly
				// to int.
				Task.Id = (int)Helper.Current.TaskCreate(Task).Data;

			}
			else
			{
				// When editing, the existing task object is used as is and its list becomes the
				// current selection.
				Task = taskForEdit;
				selectedTaskListId = taskForEdit.TaskListId;
			}

			try
			{
				if (Mode == TaskMode.Scheme)
				{
					// If documentation existed before the draft was bound, its media are copied
					// from the previous document id to the document now attached to the task.
					int currentDoc = DocumentationModel.Current.CurrentDocId;
					var hadOldDoc = DocumentationModel.Current.HasDocumentation;
					DocumentationModel.Current.SetResponseId(Task.Id, DocumentationType.Task, true);
					if (Mode == TaskMode.Scheme & hadOldDoc)
					{
						DocumentationHelper.Current.CopyDocMedia(currentDoc, DocumentationModel.Current.CurrentDocId);
					}
					else
					{
						DocumentationModel.Current.TypeMode = DocumentationType.Task;
					}
				}
				else
				{
					DocumentationModel.Current.SetResponseId(Task.Id, DocumentationType.Task, true);
				}
			}
			catch
			{

			}
			// Loads the schemes for the draft's current status. Data is cast to a list, so a null
			// Data leaves the field null.
			schemesForTaskStatusId = (List<TaskStatusScheme>)Helper.Current.TaskStatusSchemeGetByStatus(Task.StatusId).Data;
		}

		/// <summary>
		/// dateTime is used for the three date cells; seconds is used only for EstimatedHours and
		/// is turned into hours, e.g. 5400 seconds gives 1.5.
		/// </summary>
		public void SetDate(DateCellType type, DateTime dateTime, double seconds = 0)
		{
			switch (type)
			{
				case DateCellType.StartTime: Task.StartDatetime = dateTime; break;
				case DateCellType.Deadline: Task.Deadline = dateTime; break;
				case DateCellType.RealDeadline: Task.RealDeadline = dateTime; break;
				case DateCellType.EstimatedHours:
					decimal time = (decimal)(seconds / 3600);
					Task.NumberOfHours = time;

					break;
			}
		}

		/// <summary>
		/// Set in Begin; each one is checked on save only when its matching show flag is also true.
		/// </summary>
		bool mandatoryText2;
		bool mandatoryDeadline;
		bool mandatoryAssignee;

		public void SelectPriority(int id)
		{
			Task.PriorityId = id;
		}

		/// <summary>
		/// An index outside the current colour list leaves the priority unchanged.
		/// </summary>
		public void SelectPriorityByIndex(int index)
		{
			if (index >= 0 && index < PriorityColors.Count)
			{
				Task.PriorityId = PriorityColors[index].Id;
			}
		}

		/// <summary>
		/// True when the status has schemes and either none is answered yet or a required one is
		/// still open.
		/// </summary>
		public bool HasSchemes => schemesForTaskStatusId != null && schemesForTaskStatusId.Count > 0 && (AnsweredSchemesForStatus.Count == 0 || !AllRequiredSchemesAnswered);

		/// <summary>
		/// Fixed option lists offered for building-part fields; FieldListOptionsForId chooses
		/// between them.
		/// </summary>
		public static readonly string[] BuildingPartList_SFB = new string[] { "1. Bygningsbasis", "(10) Terræn.", "(11) Fri.", "(12) Fundamenter.", "(13) Terrændæk.", "(14) Fri.", "(15) Fri.", "(16) Fri.", "(17) Fri.", "(18) Øvrige.", "(19) Sum.", "2. Primære bygningsdele", "(20) Terræn.", "(21) Ydervægge.", "(22) Indervægge.", "(23) Dæk.", "(24) Trapper og ramper.", "(25) Fri (Bærende konstruktioner).", "(26) Altaner.", "(27) Tage.", "(28) Øvrige.", "(29) Sum.", "3. Komplettering", "(30) Terræn.", "(31) Ydervægge - komplettering.", "(32) Indervægge - komplettering.", "(33) Dæk - komplettering.", "(34) Trapper og ramper - komplettering.", "(35) Lofter - komplettering.", "(36) Altaner - komplettering.", "(37) Tage - komplettering.", "(38) Øvrige - komplettering.", "(39) Sum.", "4. Overflader", "(40) Terræn - belægninger.", "(41) Udvendige vægoverflader.", "(42) Indvendige vægoverflader.", "(43) Dæk og gulve - overflader.", "(44) Trapper og ramper - overflader.", "(45) Lofter - overflader.", "(46) Altaner - overflader.", "(47) Tage - overflader.", "(48) Øvrige overflader.", "(49) Sum.", "5. VVS-anlæg", "(50) Terræn.", "(51) Affald.", "(52) Afløb og sanitet.", "(53) Vand.", "(54) Luftarter.", "(55) Køling.", "(56) Varme.", "(57) Ventilation.", "(58) Øvrige VVS-anlæg.", "(59) Sum.", "6. El- og mekaniske anlæg", "(60) Terræn.", "(61) Fri.", "(62) Højspænding.", "(63) Lavspænding.", "(64) Elektronik og svagstrøm.", "(65) Fri.", "(66) Transportanlæg.", "(67) Øvrige mekaniske anlæg.", "(68) Øvrige elektriske anlæg.", "(69) Sum.", "7. Inventar", "(70) Terræn.", "(71) Teknisk inventar.", "(72) Tavler - skilte og skærme.", "(73) Opbevaringsmøbler.", "(74) Bordmøbler.", "(75) Siddemøbler.", "(76) Liggemøbler.", "(77) Boligtekstiler og afskærmning.", "(78) Øvrige.", "(79) Sum." };
		public static readonly string[] BuildingPartList_20PunktsListen = new string[] { "01 tagværk", "02 kælder/fundering", "03 facader/sokkel", "04 vinduer", "05 udvendige døre", "06 trapper", "07 porte/gennemgange", "08 etageadskillelser", "09 wc/bad", "10 køkkener", "11 varmeanlæg", "12 afløb", "13 kloak", "14 vandinstallation", "15 gasinstallation", "16 ventilation", "17 el/svagstrøm", "18 øvrige ombygningsarbejder", "19 private friarealer", "20 byggeplads" };

		/// <summary>
		/// Returns an empty array for an unknown field id. A building-part field gets
		/// BuildingPartList_SFB when the project's BuildingPartList is 1,
		/// BuildingPartList_20PunktsListen when it is 2, and an empty array otherwise or when the
		/// project cannot be loaded. Any other field gets its default value list.
		/// </summary>
		public string[] FieldListOptionsForId(int fieldId)
		{
			TaskTextField field = TaskTextFields.FirstOrDefault(x => x.Id == fieldId);

			if (field == null)
			{
				return new string[0];
			}

			if (field.IsBuildingPartField)
			{
				var project = GetProjectAsync(ProjectModel.Current.SelectedProject.MasterProjectId);
				if (project != null)
				{
					if (project.BuildingPartList == 1)
					{
						return BuildingPartList_SFB;
					}
					if (project.BuildingPartList == 2)
					{
						return BuildingPartList_20PunktsListen;
					}
					return new string[0];
				}

				return new string[0];
			}

			return field.GetDefaultValueList(TaskMultiFieldUseDefaultValue.App);
		}

		/// <summary>
		/// Blocks the caller until the service call finishes, by running it on the thread pool and
		/// reading Result. Returns null when the service reports failure.
		/// </summary>
		Project GetProjectAsync(int projectId)
		{
			Result result = System.Threading.Tasks.Task.Run(async () =>
			{
				return await ProjectService.Current.ProjectGetById(projectId);
			}).Result;

			if (result.Success)
			{
				return result.GetData<Project>();
			}
			return null;
		}

		/// <summary>
		/// Matches the chosen label against the save texts. For example, with AlwaysAsk online,
		/// index 0 gives Local, 1 gives Server and 2 gives Cancel; an out-of-range index also gives
		/// Cancel.
		/// </summary>
		public ExitMode SelectSaveOption(int index)
		{
			if (index < SaveOptions.Length && index >= 0)
			{
				string saveOption = SaveOptions[index];

				if (saveOption.Equals(GeneralTexts.TextSaveLocally))
				{
					return ExitMode.Local;
				}

				if (saveOption.Equals(GeneralTexts.TextSaveOnServer))
				{
					return ExitMode.Server;
				}

				return ExitMode.Cancel;
			}
			return ExitMode.Cancel;
		}

		/// <summary>
		/// schemeId must be one of the loaded schemes. AnswerCount grows on each save, so a
		/// multi-answer scheme saved twice reaches 2, and HeaderId keeps the latest header.
		/// </summary>
		public void SchemeSaved(int schemeId, int headerId)
		{
			TaskStatusScheme tss = schemesForTaskStatusId.FirstOrDefault(x => x.SchemeId == schemeId);
			tss.Answered = true;
			tss.AnswerCount++;
			tss.HeaderId = headerId;
		}

		/// <summary>
		/// index refers to TaskLists, which is loaded on demand here, including the Id 0 entry. The
		/// draft is updated too when one exists.
		/// </summary>
		public void SelectTaskList(int index)
		{
			selectedTaskListId = TaskLists[index].Id;

			if (Task != null)
			{
				Task.TaskListId = selectedTaskListId;
			}
		}

		/// <summary>
		/// Offline (or when getLocal is set), the counts for the Total, Done and NotDone groups
		/// come from the local database. Online, the server counts are corrected for tasks that
		/// have local status changes not yet synced.
		/// </summary>
		public async Task<Result> TaskCountGet(int menuItemId, int projectId, bool getLocal = false)
		{
			if (SettingsHelper.Current.OfflineModeEnabled || getLocal)
			{
				Dictionary<int, int> results = new Dictionary<int, int>();
				results.Add((int)TaskStatusGroup.Total, AppLibrary.Database.TaskManager.Current.GetTaskCount(projectId, (int)TaskStatusGroup.Total, menuItemId));
				results.Add((int)TaskStatusGroup.Done, AppLibrary.Database.TaskManager.Current.GetTaskCount(projectId, (int)TaskStatusGroup.Done, menuItemId));
				results.Add((int)TaskStatusGroup.NotDone, AppLibrary.Database.TaskManager.Current.GetTaskCount(projectId, (int)TaskStatusGroup.NotDone, menuItemId));

				return new Result() { Success = true, Data = results };
			}

			List<Model.Task> tasks = new List<Model.Task>();

			List<TaskStatus> taskStatues = AppLibrary.Database.TaskManager.Current.TaskStatusGet(menuItemId);

			// Only tasks in Created, Rejected or Done statuses are fetched and checked for local
			// changes.
			List<int> statuses = taskStatues.Where(x => x.Code == TaskStatusCode.Created ||
			                                            x.Code == TaskStatusCode.Rejected ||
			                                            x.Code == TaskStatusCode.Done).Select(x => x.StatusId).ToList();

			Result result = await Service.NewDesign.TaskService.Current.GetTasks(projectId, statuses, false,
				ScheduledTypes.Scheduled | ScheduledTypes.NotScheduled, null,null);

			if (result.Success)
			{
				tasks.AddRange((List<Model.Task>) result.Data);
			}


			List<UpdatedTask> toConvert = new List<UpdatedTask>(); ;

			if (tasks.Count != 0)
			{
				List<UpdatedTask> filteredTasks = await AppLibrary.Database.TaskManager.Current.GetTasksForSync(tasks);
				toConvert = filteredTasks;
			}

			Result countResult = Service.TaskService.Current.GetTaskCount(menuItemId, projectId);
			Dictionary<int, int> countDict = new Dictionary<int, int>();
			if (countResult != null && countResult.Success)
			{
				countDict = (Dictionary<int, int>)countResult.Data;

				foreach (UpdatedTask uTask in toConvert)
				{
					// Moves one count from the old status to the new one. For example, {3:5} with
					// a task going from 3 to 7 becomes {3:4, 7:1}. Tasks whose old status has no
					// key are skipped.
					if (countDict.ContainsKey(uTask.OldStatus))
					{
						countDict[uTask.OldStatus]--;
						countDict[uTask.NewStatus] = (countDict.TryGetValue(uTask.NewStatus, out var newCount) ? newCount : 0) + 1;
					}
				}
			}


			// Reports success even when the count call failed; in that case the dictionary is
			// empty.
			return new Result() { Success = true, Data = countDict };
		}

		/// <summary>
		/// Produces JSON with Orders (the deals) and Total (sum of Amount); for example, amounts 10
		/// and 2.5 give a Total of 12.5. Returns an empty string if serialization throws.
		/// </summary>
		public string SerializeTaskDeals()
		{
			dynamic projectResult = new ExpandoObject();
			projectResult.Orders = taskDeals;
			projectResult.Total = taskDeals.Sum(x => x.Amount);
			try
			{
				return JsonConvert.SerializeObject(projectResult);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Removes the local draft and its documentation, then resets all state; does nothing when
		/// there is no draft.
		/// </summary>
		public void Delete()
		{
			if (Task != null)
			{
				Helper.Current.TaskDelete(Task.Id);
				DocumentationModel.Current.Delete();
				CleanUp();
			}
		}

		/// <summary>
		/// Needs Begin to have loaded the schemes, and each answered scheme must hold a HeaderId.
		/// It deletes every answered response header and marks the scheme unanswered.
		/// </summary>
		public void DeleteSchemeResponses()
		{
			foreach (TaskStatusScheme tss in schemesForTaskStatusId?.Where(x => x.Answered))
			{
				Helper.Current.SchemeResponseHeaderDelete(tss.HeaderId.Value);
				tss.HeaderId = null;
				tss.Answered = false;
			}
		}

		/// <summary>
		/// Full reset after a flow ends. It detaches the upload progress handler and clears the
		/// documentation and location state as well.
		/// </summary>
		public void CleanUp()
		{
			ForEdit = false;
			CreateMultiple = false;
			FromOverview = false;
			Mode = TaskMode.Normal;
			SelectedTaskMenuItem = null;
			Task = null;
			TaskCommentId = 0;
			selectedTaskListId = 0;
			PriorityId = 0;
			QueuedExitMode = ExitMode.Cancel;
			TextFromSchemeQuestionResponse = "";
			schemeQuestionResponseId = 0;
			taskLists?.Clear();
			taskLists = null;
			// Detaching here stops a handler left attached by an earlier save from raising
			// OnUploadState again.
			Helper.Current.OnChunk -= OnChunk;

			DocumentationModel.Current.CleanUp(false);
			DocumentationModel.Current.ClearTaskIds();

			LocationModel.Current.CleanUp(false);
			QueuedExitMode = ExitMode.Cancel;
		}

		/// <summary>
		/// Lighter reset for starting another task in the same context. It keeps
		/// SelectedTaskMenuItem, the selected task list, TaskCommentId, the scheme response id and
		/// the documentation task ids.
		/// </summary>
		public void CleanUpForNew()
		{
			ForEdit = false;
			CreateMultiple = false;
			FromOverview = false;
			Mode = TaskMode.Normal;
			Task = null;
			
			PriorityId = 0;
			QueuedExitMode = ExitMode.Cancel;
			TextFromSchemeQuestionResponse = "";
			taskLists?.Clear();
			taskLists = null;
			Helper.Current.OnChunk -= OnChunk;

			DocumentationModel.Current.CleanUp(false);

			LocationModel.Current.CleanUp(false);
			QueuedExitMode = ExitMode.Cancel;
		}


		/// <summary>
		/// Product names are loaded once and then served from _products. If no products exist, the
		/// array stays empty, so the lookup runs again on the next call.
		/// </summary>
		public string[] GetProductListForOrder()
		{
			if (_products.Length > 0)
			{
				return _products;
			}

			Product[] products = ProductManager.Current.GetAllProducts().ToArray();
			_products = new string[products.Length];
			for (int i = 0; i < products.Length; i++)
			{
				_products[i] = products[i].Name;
			}

			return _products;
		}

		/// <summary>
		/// Implemented by the UI to hand over the values being edited. The save methods call it
		/// without a null check, so it must be set before saving; TaskHasData accepts null.
		/// </summary>
		public interface INeedTaskValuesDelegate
		{
			AppLibrary.NewDesign.TaskModel.TaskValues OnNeedValues();
		}

		public INeedTaskValuesDelegate NeedValueDelegate;

		/// <summary>
		/// Snapshot of the UI values copied onto Task during a save.
		/// </summary>
		public struct TaskValues
		{
			public string Text1;
			public string Text2;
			public List<TaskTextFieldValue> TaskTextFieldValues { get; set; }
		}

		/// <summary>
		/// Raised from OnChunk while the handler is attached to Helper.OnChunk, which happens
		/// during saves.
		/// </summary>
		public event Action<UploadMessage> OnUploadState;

		/// <summary>
		/// Records every non-blank text and field value as an auto-completion suggestion.
		/// task.TaskTextFieldValues must not be null.
		/// </summary>
		private async System.Threading.Tasks.Task SaveTaskTexts(Model.Task task)
		{
			if (!string.IsNullOrWhiteSpace(task.Text1))
			{
				await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, task.Text1);
			}

			if (!string.IsNullOrWhiteSpace(task.Text2))
			{
				await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, task.Text2);
			}

			foreach (TaskTextFieldValue textField in task.TaskTextFieldValues)
			{
				if (!string.IsNullOrWhiteSpace(textField.Value))
				{
					await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, textField.Value);
				}
			}
		}


		/// <summary>
		/// Validates the draft and uploads it. It returns Scheme when schemes still need answers,
		/// Error with ErrorMessage set when a rule fails, and Ok after a successful upload. forNew
		/// skips CleanUp in the single-task path, so the context stays set for the next task.
		/// </summary>
		public async Task<TaskSaveResult> SaveOnServer(bool forNew = false)
		{
			// The location text is stored as a suggestion under both the Location and Task types,
			// combined as flags.
			await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Task, LocationModel.Current.Text);


			List<TaskStatus> taskStatues = Helper.Current.TaskStatusGetByMenuItemId(menuItem.Id);
			if (taskStatues != null)
			{
				List<TaskStatus> possibleTaskStatusesForStart = taskStatues.Where(x => x.Code == TaskStatusCode.Created || x.Code == TaskStatusCode.Definable).ToList();
				// If the draft's current start status requires documentation and none exists, the
				// save stops here.
				TaskStatus startTaskStatus = possibleTaskStatusesForStart.FirstOrDefault(x => x.RequireDocumentation && x.StatusId == Task.StatusId);
				if (startTaskStatus != null)
				{
					if (!DocumentationModel.Current.HasDocumentation)
					{
						ErrorMessage = TextManager.Current.Get("App.TaskDocumentation", "TaskRequiresDocumentation");
						return TaskSaveResult.Error;
					}
				}
			}


			// A documentation record with nothing in it is removed before saving.
			if (!DocumentationModel.Current.HasDocumentation)
			{
				DocumentationModel.Current.Delete();
			}

			// && binds tighter than ||, so this reads: (schemes exist and none answered) or some
			// required scheme is still open. The entered values are kept on the draft, and
			// QueuedExitMode records the server path for later.
			if (schemesForTaskStatusId != null && schemesForTaskStatusId.Count > 0 && AnsweredSchemesForStatus.Count == 0 || !AllRequiredSchemesAnswered)
			{
				TaskValues taskValues = NeedValueDelegate.OnNeedValues();
				Task.Text1 = taskValues.Text1;
				Task.Text2 = taskValues.Text2;
				Task.TaskListId = SelectedTaskListId;
				taskValues.TaskTextFieldValues.ForEach(x => { x.TaskId = CurrentTaskId; });
				Task.TaskTextFieldValues = taskValues.TaskTextFieldValues;

				await SaveTaskTexts(Task);

				Task.Name = LocationModel.Current.Text;

				QueuedExitMode = ExitMode.Server;

				return TaskSaveResult.Scheme;
			}


			TaskValues tVals = NeedValueDelegate.OnNeedValues();
			Task.Text1 = tVals.Text1;
			Task.Text2 = tVals.Text2;
			Task.TaskListId = SelectedTaskListId;
			tVals.TaskTextFieldValues.ForEach(x => { x.TaskId = CurrentTaskId; });
			// Field values whose Value is null are dropped before validation and upload.
			Task.TaskTextFieldValues = tVals.TaskTextFieldValues.Where(x => x.Value != null).ToList();

			await SaveTaskTexts(Task);

			// Assignees and observers are taken from the shared ResponsibleViewModel at save time.
			Task.EntrepriseIds = ResponsibleViewModel.Current.ResponsibleProfessionIds;
			Task.UserGroupIds = ResponsibleViewModel.Current.ResponsibleUserGroupIds;
			Task.UserIds = ResponsibleViewModel.Current.ResponsibleUserIds;
			Task.ObserverUserIds = ResponsibleViewModel.Current.ObserverIds;

			Task.Name = LocationModel.Current.Text;

			// Checks run in order and the first failure returns. Text1 is always required; Text2
			// is required only when it is shown and mandatory.
			if (string.IsNullOrWhiteSpace(Task.Text1))
			{
				ErrorMessage = string.Format(TextAlertNotFilledOut, TextOne);
				return TaskSaveResult.Error;
			}

			if (ShowText2 && mandatoryText2)
			{
				if (string.IsNullOrWhiteSpace(Task.Text2))
				{
					ErrorMessage = string.Format(TextAlertNotFilledOut, TextTwo);
					return TaskSaveResult.Error;
				}
			}


			// A required field fails here when it has no entry at all or when its entry is blank.
			foreach (TaskTextField field in TaskTextFields.Where(x => x.Required))
			{
				TaskTextFieldValue fieldValue = Task.TaskTextFieldValues.FirstOrDefault(x => x.TaskMultiFieldId == field.Id);

				if (fieldValue == null || string.IsNullOrWhiteSpace(fieldValue.Value))
				{
					ErrorMessage = string.Format(TextAlertNotFilledOut, field.Name);
					return TaskSaveResult.Error;
				}

			}

			if (showRealDeadline)
			{
				if (mandatoryDeadline)
				{
					if (Task.RealDeadline == null)
					{
						ErrorMessage = TextAlertNeedDeadline;
						return TaskSaveResult.Error;
					}
				}
			}

			if (showAssignedTo)
			{
				if (mandatoryAssignee)
				{
					if (Task.UserIds.Count == 0 && Task.UserGroupIds.Count == 0 && Task.EntrepriseIds.Count == 0)
					{
						ErrorMessage = TextAlertNeedResponsible;
						return TaskSaveResult.Error;
					}
				}
			}

			
			// Progress events from the upload helper are forwarded from here on. Each branch below
			// detaches the handler after its uploads.
			Helper.Current.OnChunk += OnChunk;

			// One task per coordinate of the draft's marked drawing. The draft itself stays first
			// in the list, and for each further coordinate (index 1 onward) a local copy is
			// created with a marked drawing holding just that coordinate. For example, 3
			// coordinates give the draft plus 2 copies, so 3 uploads.
			if (CreateMultiple)
			{
				List<Model.Task> tasksToUpload = new List<Model.Task>();
				tasksToUpload.Add(Task);

				Result result = Helper.Current.GetMarkedDrawingByResponse(Task.Id, (int)MarkedDrawingType.Task);
				MarkedDrawing current = (MarkedDrawing)result.Data;

				// Starts as a new Documentation rather than null; it becomes null only if the
				// lookup's Data is not a Documentation.
				Documentation oldDocumentation = new Documentation();
				if (DocumentationModel.Current.HasDocumentation)
				{
					oldDocumentation = DocumentationHelper.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId).Data as Documentation;
				}

				for (int i = 1; i < current.Coordinates.Count(); i++)
				{
					Model.Task newTask = new Model.Task(Task);
					newTask.ObserverUserIds = newTask.ObserverUserIds == null ? new List<int>() : newTask.ObserverUserIds;
					newTask.Id = (int)Helper.Current.TaskCreate(newTask).Data;
					MarkedDrawing markedDrawing = new MarkedDrawing()
					{
						DrawingUId = current.DrawingUId,
						RowId = newTask.Id,
						TypeId = (int)MarkedDrawingType.Task,
						Coordinates = new List<MarkedDrawing.Coord>()
						{
							current.Coordinates[i]
						}
					};
					Helper.Current.SaveMarkedDrawing(markedDrawing, -1);

					tasksToUpload.Add(newTask);

					if (oldDocumentation != null)
					{
						// Each copy is bound to its own documentation record, and the original
						// record's media are copied into it.
						DocumentationModel.Current.SetResponseId(newTask.Id, DocumentationType.Task, true);
						Documentation newDocumentation = DocumentationHelper.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId).Data as Documentation;
						DocumentationHelper.Current.CopyDocMedia(oldDocumentation.Id, newDocumentation.Id);
					}
				}

				LocationModel.Current.UpdateCoordinatesByMarkedDrawing(current);

				Result lastFail = null;
				for (int i = 0; i < tasksToUpload.Count; i++)
				{
					// Uploads are numbered 1..N for progress reporting. Each task that uploads
					// successfully is removed from local storage; a failed one stays.
					Result taskResult = await Helper.Current.TaskUpload(true, tasksToUpload[i], i + 1, tasksToUpload.Count);
					lastFail = taskResult;

					if (taskResult.Success)
					{
						Helper.Current.TaskDelete(tasksToUpload[i].Id);
					}
				}

				Helper.Current.OnChunk -= OnChunk;

				// Only the result of the final upload decides the outcome. For example, if the
				// first of three uploads fails and the last succeeds, the method returns Ok.
				if (lastFail.Success)
				{
					Task = null;
					tasksToUpload.Clear();
					CleanUp();
					ProjectModel.Current.ClearPaging();
					// After success, paging and cached counts for the project are cleared and the
					// menu is flagged for refresh.
					await ProjectModel.Current.ClearCountsForSelectedProject(ProjectModel.Current.SelectedProject.Id);
					MenuItemModel.Current.ShouldRefresh = true;
					return TaskSaveResult.Ok;
				}
				else
				{
					ErrorMessage = TextCouldNotUpload;
					return TaskSaveResult.Error;
				}
			}
			else
			{
				TaskSaveResult res = TaskSaveResult.Error;
				DebugUtil.PrintTime("Before upload: ");
				// The single upload runs on the thread pool. res is set inside that task and read
				// only after the await completes.
				await System.Threading.Tasks.Task.Run(async () =>
				{
					Result result = await Helper.Current.TaskUpload(true, Task, 1, 1);
					
					Helper.Current.OnChunk -= OnChunk;
					if (result.Success)
					{
						if (DrawingOverviewModel.Current.CreateFromDrawing)
						{
							LocationModel.Current.AddPointsToDrawingOverview();
						}

						Helper.Current.TaskDelete(Task.Id);
						Task = null;

						if (!forNew)
						{
							CleanUp();
						}
						ProjectModel.Current.ClearPaging();
						MenuItemModel.Current.ShouldRefresh = true;

						ProjectModel.Current.ClearPaging();
						await ProjectModel.Current.ClearCountsForSelectedProject(ProjectModel.Current.SelectedProject.Id);
						MenuItemModel.Current.ShouldRefresh = true;

						res = TaskSaveResult.Ok;
					}
					else
					{
						res = TaskSaveResult.Error;

					}
				});

				return res;
			}

		}

		/// <summary>
		/// Stores the draft in local storage for later upload instead of sending it. Validation
		/// mostly matches SaveOnServer, and forNew again skips the final CleanUp.
		/// </summary>
		public async Task<TaskSaveResult> SaveLocally(bool forNew = false)
		{
			await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Location | AutoCompletionTypes.Task, LocationModel.Current.Text);

			List<TaskStatus> taskStatues = Helper.Current.TaskStatusGetByMenuItemId(menuItem.Id);
			if (taskStatues != null)
			{
				List<TaskStatus> possibleTaskStatusesForStart = taskStatues.Where(x => x.Code == TaskStatusCode.Created || x.Code == TaskStatusCode.Definable).ToList();
				TaskStatus startTaskStatus = possibleTaskStatusesForStart.FirstOrDefault(x => x.RequireDocumentation && x.StatusId == Task.StatusId);
				if (startTaskStatus != null)
				{
					if (!DocumentationModel.Current.HasDocumentation)
					{
						ErrorMessage = TextManager.Current.Get("App.TaskDocumentation", "TaskRequiresDocumentation");
						return TaskSaveResult.Error;
					}
				}
			}
			

			if (!DocumentationModel.Current.HasDocumentation)
			{
				DocumentationModel.Current.Delete();
			}

			Helper.Current.OnChunk += OnChunk;

			// The draft is written as it stands before any values are copied from the UI, so an
			// early return below still leaves a stored record.
			TaskManager.Current.TaskUpdate(Task, true);

			if (DrawingOverviewModel.Current.CreateFromDrawing)
			{
				LocationModel.Current.AddPointsToDrawingOverview();
			}

			// Same precedence as in SaveOnServer; here QueuedExitMode records the local path.
			if (schemesForTaskStatusId != null && schemesForTaskStatusId.Count > 0 && AnsweredSchemesForStatus.Count == 0 || !AllRequiredSchemesAnswered)
			{
				TaskValues taskValues = NeedValueDelegate.OnNeedValues();
				Task.Text1 = taskValues.Text1;
				Task.Text2 = taskValues.Text2;
				Task.TaskListId = SelectedTaskListId;
				taskValues.TaskTextFieldValues.ForEach(x => { x.TaskId = CurrentTaskId; });
				Task.TaskTextFieldValues = taskValues.TaskTextFieldValues;

				await SaveTaskTexts(Task);

				Task.Name = LocationModel.Current.Text;

				QueuedExitMode = ExitMode.Local;

				return TaskSaveResult.Scheme;
			}

			TaskValues tVals = NeedValueDelegate.OnNeedValues();
			Task.Text1 = tVals.Text1;
			Task.Text2 = tVals.Text2;
			tVals.TaskTextFieldValues.ForEach(x => { x.TaskId = CurrentTaskId; });
			Task.TaskTextFieldValues = tVals.TaskTextFieldValues;

			await SaveTaskTexts(Task);

			Task.EntrepriseIds = ResponsibleViewModel.Current.ResponsibleProfessionIds;
			Task.UserGroupIds = ResponsibleViewModel.Current.ResponsibleUserGroupIds;
			Task.UserIds = ResponsibleViewModel.Current.ResponsibleUserIds;
			Task.ObserverUserIds = ResponsibleViewModel.Current.ObserverIds;

			Task.Name = LocationModel.Current.Text;


			try
			{
				// When the real deadline is hidden, the menu item's default offset is applied at
				// save time. For example, 7 gives now plus 7 days.
				if (!ShowRealDeadline)
				{
					if (menuItem.DefaultAddToDeadline > 0)
					{
						Task.RealDeadline = DateTime.Now.AddDays(menuItem.DefaultAddToDeadline);
					}
				}

			}
			catch
			{
			}

			if (string.IsNullOrWhiteSpace(Task.Text1))
			{
				ErrorMessage = string.Format(TextAlertNotFilledOut, TextOne);
				return TaskSaveResult.Error;
			}

			if (ShowText2 && mandatoryText2)
			{
				if (string.IsNullOrWhiteSpace(Task.Text2))
				{
					ErrorMessage = string.Format(TextAlertNotFilledOut, TextTwo);
					return TaskSaveResult.Error;
				}
			}

			// Same source choice as the TaskTextFields property, but in Scheme mode
			// SelectedTaskMenuItem must be non-null.
			List<TaskTextField> taskFields = Mode == TaskMode.Normal ? MenuItemModel.Current.SelectedMenuItem.TaskTextFields : SelectedTaskMenuItem.TaskTextFields;

			foreach (TaskTextField field in taskFields.Where(x => x.Required))
			{
				// Here a required field fails only when an entry exists for it and is blank.
				if (Task.TaskTextFieldValues.Any(x => x.TaskMultiFieldId == field.Id && string.IsNullOrWhiteSpace(x.Value)))
				{
					ErrorMessage = string.Format(TextAlertNotFilledOut, field.Name);
					return TaskSaveResult.Error;
				}
			}

			if (showRealDeadline)
			{
				if (mandatoryDeadline)
				{
					if (Task.RealDeadline == null)
					{
						ErrorMessage = TextAlertNeedDeadline;
						return TaskSaveResult.Error;
					}
				}
			}

			if (showAssignedTo)
			{
				if (mandatoryAssignee)
				{
					if (Task.UserIds.Count == 0 && Task.UserGroupIds.Count == 0 && Task.EntrepriseIds.Count == 0)
					{
						ErrorMessage = TextAlertNeedResponsible;
						return TaskSaveResult.Error;
					}
				}
			}

			// After validation the draft is flagged ReadyForUpload and hidden, then stored again.
			Task.TaskStatus = Model.Task.TaskStatusType.ReadyForUpload;
			Task.Hidden = true;
			TaskManager.Current.TaskUpdate(Task, true);

			// The copies are made as in SaveOnServer, with each one marked ReadyForUpload and
			// stored locally instead of being uploaded.
			if (CreateMultiple)
			{
				List<Model.Task> tasksToUpload = new List<Model.Task>();
				tasksToUpload.Add(Task);

				Result result = Helper.Current.GetMarkedDrawingByResponse(Task.Id, (int)MarkedDrawingType.Task);
				MarkedDrawing current = (MarkedDrawing)result.Data;

				Documentation oldDocumentation = new Documentation();
				if (DocumentationModel.Current.HasDocumentation)
				{
					oldDocumentation = DocumentationHelper.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId).Data as Documentation;
				}

				for (int i = 1; i < current.Coordinates.Count(); i++)
				{
					Model.Task newTask = new Model.Task(Task);
					newTask.ObserverUserIds = newTask.ObserverUserIds == null ? new List<int>() : newTask.ObserverUserIds;
					newTask.Id = (int)Helper.Current.TaskCreate(newTask).Data;
					newTask.TaskStatus = Model.Task.TaskStatusType.ReadyForUpload;
					MarkedDrawing markedDrawing = new MarkedDrawing()
					{
						DrawingUId = current.DrawingUId,
						RowId = newTask.Id,
						TypeId = (int)MarkedDrawingType.Task,
						Coordinates = new List<MarkedDrawing.Coord>()
						{
							current.Coordinates[i]
						}
					};
					Result coordResult = Helper.Current.SaveMarkedDrawing(markedDrawing, -1);

					tasksToUpload.Add(newTask);

					if (oldDocumentation != null)
					{
						DocumentationModel.Current.SetResponseId(newTask.Id, DocumentationType.Task, true);
						Documentation newDocumentation = DocumentationHelper.Current.DocumentationGet(DocumentationModel.Current.CurrentDocId).Data as Documentation;
						DocumentationHelper.Current.CopyDocMedia(oldDocumentation.Id, newDocumentation.Id);
					}
				}

				LocationModel.Current.UpdateCoordinatesByMarkedDrawing(current);

				for (int i = 0; i < tasksToUpload.Count; i++)
				{
					TaskManager.Current.TaskUpdate(tasksToUpload[i], true);
				}


			}

			// Records the texts as auto-completion suggestions; SaveTaskTexts above already added
			// the same values.
			if (!string.IsNullOrWhiteSpace(Task.Text1))
			{
				await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, Task.Text1);
			}

			if (!string.IsNullOrWhiteSpace(Task.Text2))
			{
				await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, Task.Text2);
			}

			foreach (TaskTextFieldValue textField in Task.TaskTextFieldValues)
			{
				if (!string.IsNullOrWhiteSpace(textField.Value))
				{
					await SettingsManager.Current.CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes.Task, textField.Value);
				}
			}

			if (!forNew)
			{
				CleanUp();
			}

			return TaskSaveResult.Ok;
		}

		/// <summary>
		/// Turns a helper upload state into an UploadMessage. Procent is truncated to an int. The
		/// message fills TextXOutOfY with the current number and the total plus the type name,
		/// which is pluralized when the total is above 1; for example, 2 and "5 " followed by the
		/// plural name.
		/// </summary>
		void OnChunk(UploadState state)
		{
			OnUploadState?.Invoke(new UploadMessage()
			{
				Progress = (int)state.Procent,
				Title = "",
				Message = string.Format(DocumentationModel.Current.TextXOutOfY, state.CurrentTypeNumber, state.NumberOfTypes + " " + state.Type.GetName(state.NumberOfTypes > 1))
			});
		}
	}
}
