/*
 * Drives the screen for a single piece of equipment: its data rows, documents and receipts, log
 * history, inspection button and the actions a user may take on it. Initialize must run first. It
 * reads the equipment, storage and lists handed in through Get, loads statuses, documents and
 * history, builds the label rows, and builds the action and history-filter arrays. Each user
 * action returns an ActionType that tells the view what to show next. Many actions send messages
 * to other view models through ViewModelMessageController and register callbacks that replace or
 * refresh _equipment and set ShouldReloadMetadata or ReloadUI. The view reads those flags to
 * decide when to call ReloadMetadata or ReloadAllData. Scheme answering works through shared state
 * on the QuestionResponseViewModel, SchemeModel, TaskModel and MenuItemModel singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using branoVik;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
	using Task = System.Threading.Tasks.Task;
	public class EquipmentAdministrationViewingViewModel : ViewModel, IThumbnailProvider
	{
		/// <summary>
		/// Values returned to the view by the action methods. StatusChanged, PhotoAdded,
		/// EquipmentDeleted and Inspected also serve as callback keys triggered or listened to
		/// under this class's type.
		/// </summary>
		public enum ActionType
		{
			None,
			Move,
			ShowAddOptions,
			SelectFromExisting,
			SelectPhotoOption,
			AddYouTubeVideo,
			SelectFromCameraRoll,
			TakePhoto,
			ReloadMetadata,
			ReloadUI,
			ShowLogEntryHeader,
			StatusChanged,
			AskIfSchemesShouldBeAnswered,
			AskIfSchemesShouldBeAnsweredOnStatusChange,
			FinishWithScheme,
			StorageAdded,
			ChangeStatus,
			EditEquipment,
			DeleteEquipment,
			EquipmentDeleted,
			PhotoAdded,
			Inspected,
			Error
		}

		/// <summary>
		/// One row of the list built by LoadViewingData; Color and IsStatus are set only on the
		/// status row.
		/// </summary>
		public struct EquipmentLabelData
		{
			public string Label;
			public string Value;
			public string Color;
			public bool IsStatus;
		}

		public struct EquipmentReceipt
		{
			public int Id;
			public string Name;
			public int EquipmentId;
			public byte[] Image;
		}

		/// <summary>
		/// Built by GetInspectionInfo; the default value (ShouldInspect false, null text and color)
		/// means there is no inspection to offer.
		/// </summary>
		public struct InspectionInfo
		{
			public bool ShouldInspect;
			public string ButtonText;
			public string HexColor;
		}
		
		/// <summary>
		/// Maps a history segment to a filter in SetHistoryFilter; Inspection and Delivery are
		/// added only when the settings allow inspecting equipment.
		/// </summary>
		public enum LogEntryFilterMode
		{
			All,
			Inspection,
			Delivery
		}
		
		/// <summary>
		/// Each text is looked up in TextManager on every read, so a change of language shows on
		/// the next access.
		/// </summary>
		public static string TextCreated => TextManager.Current.Get("App.EquipmentAdministration", "Created");

		public static string TextCurrentLocation => TextManager.Current.Get("App.EquipmentAdministration", "CurrentLocation");

		public static string TextOriginalLocation => TextManager.Current.Get("App.EquipmentAdministration", "OriginalLocation");
		
		public static string TextStatus => TextManager.Current.Get("App.EquipmentAdministration", "Status");
		
		public static string TextNoStatus => TextManager.Current.Get("App.EquipmentAdministration", "NoStatus");

		public static string TextCategory => TextManager.Current.Get("App.EquipmentAdministration", "Category");

		public static string TextPrice => TextManager.Current.Get("App.EquipmentAdministration", "Price");

		public static string TextDeprecationPeriod => TextManager.Current.Get("App.EquipmentAdministration", "DeprecationPeriod");

		public static string TextPressToAnswerPendingScheme => TextManager.Current.Get("App.EquipmentAdministration", "PressHereToAnswerPendingScheme");

		public static string TextUse => TextManager.Current.Get("App.EquipmentAdministration", "Use");

		public static string TextMove => TextManager.Current.Get("App.EquipmentAdministration", "Move");

		public static string TextReturn => TextManager.Current.Get("App.EquipmentAdministration", "Return");

		public static string TextEnterYouTubeLink => TextManager.Current.Get("App.EquipmentAdministration", "EnterYouTubeLink");

		/// <summary>
		/// Section headers are returned upper-cased.
		/// </summary>
		public static string TextMasterData => TextManager.Current.Get("App.EquipmentAdministration", "MasterData").ToUpper();

		public static string TextHistory => TextManager.Current.Get("App.EquipmentAdministration", "History").ToUpper();

		/// <summary>
		/// Picks the header from the two settings. Manuals off gives Receipts, receipts off gives
		/// Manuals, and both on gives the joint text. With both off the first check wins, so
		/// Receipts is shown.
		/// </summary>
		public static string TextManualsAndReceipts
		{
			get
			{
				if (!EnableManuals)
					return TextManager.Current.Get("App.EquipmentAdministration", "Receipts").ToUpper();
				if (!EnableReceipts)
					return TextManager.Current.Get("App.EquipmentAdministration", "Manuals").ToUpper();
				return TextManager.Current.Get("App.EquipmentAdministration", "ManualsAndReceipts").ToUpper();
			}
		}

		public static string TextManuals => TextManager.Current.Get("App.EquipmentAdministration", "Manuals");

		public static string TextReceipts => TextManager.Current.Get("App.EquipmentAdministration", "Receipts");

		public static string TextAlertDeleteDocument => TextManager.Current.Get("App.EquipmentAdministration", "AlertDeleteDocument");

		public static string TextAnswer => TextManager.Current.Get("App.EquipmentAdministration", "Answer");

		public static string TextAlertReturnSchemes => TextManager.Current.Get("App.EquipmentAdministration", "AlertReturnSchemes");

		public static string TextAlertDeleteVideo => TextManager.Current.Get("App.EquipmentAdministration", "AlertDeleteVideo");

		public static string TextNoHistory => TextManager.Current.Get("App.EquipmentAdministration", "NoHistory");

		public static string TextStatusChangedTo => TextManager.Current.Get("App.EquipmentAdministration", "StatusChangedTo");
		
		public static string TextStatusRemoved => TextManager.Current.Get("App.EquipmentAdministration", "StatusRemoved");

		public static string TextSureToDelete => TextManager.Current.Get("App.EquipmentAdministration", "AlertSureToDeleteEquipment");

		public static string TextAlertNoInspectionScheme => TextManager.Current.Get("App.EquipmentAdministration", "AlertNoInspectionScheme");

		public static string TextInspectionShouldBeCompletedOn => TextManager.Current.Get("App.EquipmentAdministration", "InspectionShouldBeCompletedOn");
		
		public static string TextPressHereToInspect => TextManager.Current.Get("App.EquipmentAdministration", "PressHereToInspect");
		
		public static string TextAlertSchemeNotFound => TextManager.Current.Get("App.EquipmentAdministration", "AlertSchemeNotFound");
		
		public static string TextAll => TextManager.Current.Get("App.EquipmentAdministration", "All");

		public static string TextInspection => TextManager.Current.Get("App.EquipmentAdministration", "Inspections");

		public static string TextDelivery => TextManager.Current.Get("App.EquipmentAdministration", "ReturnCheckups");

		public static string TextName => TextManager.Current.Get("App.EquipmentAdministration", "Name");

		public static string TextUrl => TextManager.Current.Get("App.EquipmentAdministration", "Link");

		public static string TextChangeStatus => TextManager.Current.Get("App.EquipmentAdministration", "ChangeStatus");

		/// <summary>
		/// Both flags are read from the current settings on each access rather than cached.
		/// </summary>
		public static bool EnableManuals => EquipmentAdministrationHelper.CurrentSettings.ShowManuals;

		public static bool EnableReceipts => EquipmentAdministrationHelper.CurrentSettings.ShowReceipts;

		/// <summary>
		/// Computed on every read, and every read also removes deleted inspections from the
		/// equipment's list (see GetInspectionInfo).
		/// </summary>
		public InspectionInfo InspectionData => GetInspectionInfo();

		/// <summary>
		/// Keys for data handed into this view model through Get and for data placed in outgoing
		/// messages and callback results.
		/// </summary>
		public const string EQUIPMENT_KEY = "equipment";
		public const string EQUIPMENT_LIST_KEY = "equipment_list";
		public const string META_DATA_KEY = "metadata";
		public const string STORAGE_NAME_KEY = "storage_name";
		public const string ORIGIN_STORAGE_NAME_KEY = "origin_storage_name";
		public const string STORAGE_KEY = "storage";
		public const string MAIN_STORAGE_KEY = "main_storage";
		public const string PROJECT_STORAGE_KEY = "project_storage";
		public const string NEW_DOCUMENT_ID_KEY = "new_document_id";
		public const string LOG_ENTRY_PENDING_ID_KEY = "log_entry_pending_id";
		public const string DELETED_EQUIPMENT_ID_KEY = "deleted_equipment_id";
		public const string PHOTO_KEY = "photo";

		/// <summary>
		/// Parallel arrays built in Initialize: the item at index i has its text and icon name in
		/// ActionData[i] and its action in Actions[i].
		/// </summary>
		public (string, string)[] ActionData { get; set; }
		public ActionType[] Actions { get; set; }

		/// <summary>
		/// Index-aligned with LogEntryFilterSections; SetHistoryFilter reads it with the selected
		/// segment index.
		/// </summary>
		private LogEntryFilterMode[] _filterModes;

		/// <summary>
		/// Paths of photos written to disk by the PhotoAdded callback and waiting for
		/// UploadEnqueueImages. The stack is created on the first photo, so it is null until then.
		/// </summary>
		private System.Collections.Generic.Stack<string> _enqueuedImagePaths;

		public string Title
		{
			get
			{
				return _equipment.Name;
			}
		}

		/// <summary>
		/// Shows Return when the current user is the one using the equipment, otherwise Use.
		/// </summary>
		public string UseButtonText
		{
			get
			{
				if (_equipment.UsingUserId != LoginHelper.Current.UserId)
					return TextUse;
				return TextReturn;
			}
		}

		/// <summary>
		/// False when the current status prevents loan; set in Initialize and in SelectStatus.
		/// </summary>
		public bool ShowMoveButton { get; private set; }

		/// <summary>
		/// Set by callbacks, by a successful document pick and by AddDocument when documents or
		/// history have changed, and cleared by ReloadMetadata. The view reads it to know a reload
		/// is due.
		/// </summary>
		public bool ShouldReloadMetadata { get; private set; }

		public bool HasImagesToUpload => _enqueuedImagePaths != null && _enqueuedImagePaths.Count > 0;

		/// <summary>
		/// Set when _equipment was replaced by an edit or a new creation; cleared by ReloadAllData.
		/// </summary>
		public bool ReloadUI { get; private set; }

		/// <summary>
		/// Which list, documents or receipts, the add flow targets. OnAdd sets it, and AddOptions
		/// and the add methods read it; until OnAdd runs it holds the enum's default value.
		/// </summary>
		AppLibrary.Model.EquipmentDocumentType _currentTypeForDocuments;

		AppLibrary.Model.EquipmentMinimal _equipment;
		AppLibrary.Model.EquipmentStatus _status;
		AppLibrary.Model.EquipmentStorage _storage;
		List<AppLibrary.Model.EquipmentStorage> _mainStorages, _projectStorages;
		List<AppLibrary.Model.EquipmentMinimal> _equipmentList;

		/// <summary>
		/// _allStatuses holds every known status for the name and color lookups. _statuses is the
		/// subset allowed by the current storage. _selectableStatuses is _statuses without the
		/// equipment's current status and stays index-aligned with StatusOptions.
		/// </summary>
		List<AppLibrary.Model.EquipmentStatus> _allStatuses;
		List<AppLibrary.Model.EquipmentStatus> _statuses;
		AppLibrary.Model.EquipmentStatus[] _selectableStatuses;

		public bool HasDocuments => Documents != null && Documents.Length > 0;
		public AppLibrary.Model.EquipmentDocument[] Documents { get; private set; }

		public bool HasReceipt => Receipts != null && Receipts.Length > 0;
		public AppLibrary.Model.EquipmentDocument[] Receipts { get; private set; }

		/// <summary>
		/// True when any document, or any receipt, has a filename with an extension; exposed
		/// through ShouldShowDocumentFilenames and ShouldShowReceiptFilenames.
		/// </summary>
		bool _shouldShowDocumentFilenames;
		bool _shouldShowReceiptFilenames;

		string _location;
		string _originLocation;
		public EquipmentLabelData[] ViewingData { get; private set; }

		/// <summary>
		/// LogEntries is the full history. FilteredLogEntries is what the history list shows and
		/// what SelectLogEntry indexes into.
		/// </summary>
		public AppLibrary.Model.EquipmentLogEntry[] LogEntries { get; private set; }
		public AppLibrary.Model.EquipmentLogEntry[] FilteredLogEntries { get; private set; }

		public string[] StatusOptions { get; private set; }
		/// <summary>
		/// The Document type gets the document add options; any other type, receipts included, gets
		/// the receipt options.
		/// </summary>
		public string[] AddOptions
		{
			get
			{
				switch (_currentTypeForDocuments)
				{
					case AppLibrary.Model.EquipmentDocumentType.Document:
						return EquipmentAdministrationHelper.DocumentAddOptions;
					default:
						return EquipmentAdministrationHelper.ReceiptAddOptions;
				}
			}
		}

		/// <summary>
		/// Rows of (log entry id, equipment, scheme) filled by ChangeStatus when a status change
		/// needs a scheme answer; AnswerSchemes and DontAnswerSchemes read the first row.
		/// </summary>
		List<(int, AppLibrary.Model.EquipmentMinimal, Model.Scheme)> _schemeData;

		/// <summary>
		/// True only when submission schemes are shown and a log entry still waits for its scheme
		/// answer; an id of 0 means nothing is pending.
		/// </summary>
		public bool HasPendingLogEntry
		{
			get
			{
				if (!EquipmentAdministrationHelper.CurrentSettings.ShowSubmissionSchemes)
					return false;
				return _logEntryPendingId != 0;
			}
		}
		int _logEntryPendingId;

		public string[] LogEntryFilterSections { get; private set; }

		/// <summary>
		/// Returns an empty map, so no incoming keys are declared as expected here.
		/// </summary>
		protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();

		public byte[] CurrentHeaderReport { get; private set; }

		/// <summary>
		/// The source comes from GenerateCancellationToken, and its token goes to thumbnail loads
		/// so CancelTasks can stop them. Before GenerateCancellationToken runs, the token is the
		/// default, uncancellable token.
		/// </summary>
		CancellationTokenSource _cancellationTokenSource;
		CancellationToken _cancellationToken;

		/// <summary>
		/// Reads the handed-in equipment, storage and lists, then loads statuses, metadata and
		/// label rows, and builds the action and filter arrays. Returns Loaded, which reflects
		/// whether equipment was handed in.
		/// </summary>
		public override async Task<bool> Initialize()
		{
			EquipmentAdministrationHelper.CreateTempFolder();
			
			// A nonzero id marks a log entry whose scheme was left unanswered by an earlier status
			// change; it drives HasPendingLogEntry.
			_logEntryPendingId = Get<int>(LOG_ENTRY_PENDING_ID_KEY, 0);
			
			_equipment = Get<AppLibrary.Model.EquipmentMinimal>(EQUIPMENT_KEY);
			_storage = Get<AppLibrary.Model.EquipmentStorage>(STORAGE_KEY);

			_allStatuses = await ProductManager.Current.GetAllEquipmentStatusesAsync();

			// A storage without status ids allows no statuses, so StatusOptions ends up empty and
			// the Change status action is not offered further down.
			if (_storage.StatusIds == null || _storage.StatusIds.Count == 0)
				_statuses = new List<AppLibrary.Model.EquipmentStatus>();
			else
				_statuses = _allStatuses
			                .Where(x => _storage.StatusIds.Contains(x.Id))
			                .ToList();

			// The current status is left out so the user can pick only a different one. Example:
			// allowed statuses A, B and C with current B give options [A, C]. _selectableStatuses
			// and StatusOptions stay index-aligned for SelectStatus.
			_selectableStatuses = _statuses
			                      .Where(x => x.Id != _equipment.StatusId)
			                      .ToArray();
			
			StatusOptions = _selectableStatuses
			                .Select(x => x.Name)
			                .ToArray();
			
			// A status id of 0 means no status, and Move is then shown. A status id that no longer
			// resolves is replaced by a placeholder, so _status is not null for the status row and
			// for later calls that read _status.Id.
			if (_equipment.StatusId != 0)
			{
				_status = await ProductManager.Current.GetEquipmentStatus(_equipment.StatusId);

				if (_status == null)
				{
					_status = new AppLibrary.Model.EquipmentStatus
					{
						Id = _equipment.StatusId,
						Name = "Status DELETED"
					};
				}

				// A status that prevents loan hides the Move button.
				ShowMoveButton = !_status.PreventLoan;
			}
			else
			{
				ShowMoveButton = true;
			}

			_mainStorages = Get<List<AppLibrary.Model.EquipmentStorage>>(MAIN_STORAGE_KEY);
			_projectStorages = Get<List<AppLibrary.Model.EquipmentStorage>>(PROJECT_STORAGE_KEY);
			// The equipment list is optional and may be null; it is passed on to the storage
			// picker and to the scheme lookup in ChangeStatus.
			_equipmentList = Get<List<AppLibrary.Model.EquipmentMinimal>>(EQUIPMENT_LIST_KEY, null);

			// Online, documents, receipts and history come from the metadata tuple handed in.
			// Offline, only log entries are loaded, so Documents and Receipts stay null and
			// HasDocuments and HasReceipt are false.
			if (NetworkManager.IsConnected)
			{
				await LoadMetadata();

				// Filenames are shown when any non-video entry's name contains a dot. 'manual.pdf'
				// splits into 2 parts and counts; 'manual' gives 1 part and does not.
				_shouldShowDocumentFilenames = Documents.Any(x => string.IsNullOrWhiteSpace(x.VideoLink) && x.Filename.Split(".").Length > 1);
				_shouldShowReceiptFilenames = Receipts.Any(x => string.IsNullOrWhiteSpace(x.VideoLink) && x.Filename.Split(".").Length > 1);
			}
			else
			{
				await LoadLogEntries();
			}
			
			// Location names are read before LoadViewingData, which builds the location rows from
			// them.
			_location = Get<string>(STORAGE_NAME_KEY);
			_originLocation = Get<string>(ORIGIN_STORAGE_NAME_KEY);
			
			await LoadViewingData();

			Loaded = _equipment != null;

			var actionData = new List<(string, string)>();
			var actions = new List<ActionType>();

			// Change status is offered only when at least one other allowed status exists; edit
			// and delete depend on the settings. The order of the calls here sets the order of
			// ActionData and Actions.
			if (StatusOptions.Length > 0)
			{
				actionData.Add((TextChangeStatus, "icon_big_arrow"));
				actions.Add(ActionType.ChangeStatus);
			}

			if (EquipmentAdministrationHelper.CurrentSettings.CanEditEquipment)
			{
				actionData.Add((GeneralTexts.TextEdit, "icon_edit"));
				actions.Add(ActionType.EditEquipment);
			}
			if (EquipmentAdministrationHelper.CurrentSettings.CanDeleteEquipment)
			{
				actionData.Add((GeneralTexts.TextDelete, "icon_delete"));
				actions.Add(ActionType.DeleteEquipment);
			}

			// All is always added first, so segment 0 shows the full history.
			var filterModes = new List<LogEntryFilterMode>();
			var filterSections = new List<string>();
			
			filterModes.Add(LogEntryFilterMode.All);
			filterSections.Add(TextAll);

			if (EquipmentAdministrationHelper.CurrentSettings.CanInspectEquipment)
			{
				filterModes.Add(LogEntryFilterMode.Inspection);
				filterModes.Add(LogEntryFilterMode.Delivery);
				filterSections.Add(TextInspection);
				filterSections.Add(TextDelivery);
			}

			_filterModes = filterModes.ToArray();
			LogEntryFilterSections = filterSections.ToArray();
			ActionData = actionData.ToArray();
			Actions = actions.ToArray();

			return Loaded;
		}

		/// <summary>
		/// selectedSegment must be a valid index into the _filterModes array built in Initialize.
		/// Delivery keeps only delivered entries that also have a scheme response header.
		/// </summary>
		public void SetHistoryFilter(int selectedSegment)
		{
			switch (_filterModes[selectedSegment])
			{
				case LogEntryFilterMode.All:
					FilteredLogEntries = LogEntries;
					break;
				case LogEntryFilterMode.Inspection:
					FilteredLogEntries = LogEntries
					                     .Where(x => x.Type == EquipmentLogEntryType.Inspection)
					                     .ToArray();
					break;
				case LogEntryFilterMode.Delivery:
					FilteredLogEntries = LogEntries
					                     .Where(x => x.Type == EquipmentLogEntryType.Delivered && x.SchemeResponseHeaderId != 0)
					                     .ToArray();
					break;
			}
		}

		/// <summary>
		/// Reads the (documents, receipts, log entries) tuple handed in under META_DATA_KEY, and
		/// turns any null list into an empty array. Entries with a scheme validation id get that
		/// priority's hex color, or null when no priority is found.
		/// </summary>
		async Task LoadMetadata()
		{
			(List<AppLibrary.Model.EquipmentDocument> docs, List<AppLibrary.Model.EquipmentDocument> receipts, List<AppLibrary.Model.EquipmentLogEntry> entries) = Get<(List<AppLibrary.Model.EquipmentDocument>, List<AppLibrary.Model.EquipmentDocument>, List<AppLibrary.Model.EquipmentLogEntry>)>(META_DATA_KEY);

			Documents = docs != null ? docs.ToArray() : new List<AppLibrary.Model.EquipmentDocument>().ToArray();
			Receipts = receipts != null ? receipts.ToArray() : new List<AppLibrary.Model.EquipmentDocument>().ToArray();
			LogEntries = entries != null
				? entries.ToArray()
				: new List<AppLibrary.Model.EquipmentLogEntry>().ToArray();

			// If the metadata carried no entries, LogEntries is empty.
			FilteredLogEntries = LogEntries;

			for (int i = 0; i < LogEntries.Length; i++)
			{
				// FilteredLogEntries points at the same array, so an entry written back here also
				// shows in the filtered list.
				var entry = LogEntries[i];

				if (entry.SchemeValidationId != 0)
				{
					var priorityColor = await TaskManager.Current.GetPriorityColorById(entry.SchemeValidationId);
					entry.HexColor = priorityColor?.Color;

					LogEntries[i] = entry;
				}
			}
		}

		/// <summary>
		/// Used offline by Initialize and ReloadMetadata. It loads the history for the equipment id
		/// through ProductManager and colors it the same way as LoadMetadata; Documents and
		/// Receipts are left as they are.
		/// </summary>
		async Task LoadLogEntries()
		{
			var entries = await ProductManager.Current.GetEquipmentLogEntries(_equipment.Id);
			LogEntries = entries != null
				? entries.ToArray()
				: new List<AppLibrary.Model.EquipmentLogEntry>().ToArray();

			FilteredLogEntries = LogEntries;

			for (int i = 0; i < LogEntries.Length; i++)
			{
				var entry = LogEntries[i];

				if (entry.SchemeValidationId != 0)
				{
					var priorityColor = await TaskManager.Current.GetPriorityColorById(entry.SchemeValidationId);
					entry.HexColor = priorityColor?.Color;

					LogEntries[i] = entry;
				}
			}
		}

		/// <summary>
		/// Removes inspections that carry a Deleted date from the equipment's own list. If any
		/// inspections remain, it builds a button that is red when overdue, orange when close and
		/// dark green otherwise. The button text puts the deadline, written as day-month-year with
		/// dashes, between the two texts on separate lines.
		/// </summary>
		InspectionInfo GetInspectionInfo()
		{
			_equipment.EquipmentInspections.RemoveAll(x => x.Deleted != null);
			
			if (_equipment.EquipmentInspections.Count > 0)
			{
				var color = HexConstants.DARK_GREEN;

				if (_equipment.InspectionIsOverdue)
				{
					color = HexConstants.RED;
				}
				else if (_equipment.InspectionIsClose)
				{
					color = HexConstants.ORANGE;
				}

				return new InspectionInfo
				{
					ShouldInspect = true,
					ButtonText = TextInspectionShouldBeCompletedOn + "\n" + EquipmentAdministrationHelper.GetLastInspectedDeadline(_equipment, true).Value.ToString("dd-MM-yyyy") + "\n" + TextPressHereToInspect,
					HexColor = color
				};
			}

			return new InspectionInfo();
		}

		/// <summary>
		/// Reloads documents and history, rebuilds the label rows, then clears ReloadUI.
		/// </summary>
		public async Task ReloadAllData()
		{
			await ReloadMetadata();
			await LoadViewingData();
			ReloadUI = false;
		}

		/// <summary>
		/// Builds the rows in a fixed order: created, current location, original location (only
		/// when set), status, then one row per field value. Field definitions from the equipment's
		/// field list are used only to format date answers.
		/// </summary>
		async Task LoadViewingData()
		{
			List<EquipmentField> fields = await ProductManager.Current.GetFieldsForListAsync(_equipment.EquipmentFieldListId);
			var formattedData = new List<EquipmentLabelData>();

			formattedData.Add(new EquipmentLabelData
			{
				Label = TextCreated,
				Value = _equipment.Created.ToString("dd-MM-yyyy - HH:mm")
			});

			formattedData.Add(new EquipmentLabelData
			{
				Label = TextCurrentLocation,
				Value = _location
			});

			if (!string.IsNullOrWhiteSpace(_originLocation))
			{
				formattedData.Add(new EquipmentLabelData
				{
					Label = TextOriginalLocation,
					Value = _originLocation
				});
			}

			// Without a status, the row shows the no-status text with a white color.
			if (_status != null)
			{
				formattedData.Add(new EquipmentLabelData
				{
					Label = TextStatus,
					Value = _status.Name,
					Color = _status.Color,
					IsStatus = true
				}
				);
			}
			else
			{
				formattedData.Add(new EquipmentLabelData
				{
					Label = TextStatus,
					Value = TextNoStatus,
					Color = "#FFFFFF",
					IsStatus = true
				});
			}
			
			for (int i = 0; i < _equipment.FieldValues.Count; i++)
			{
				(int fieldId, string fieldName, string value, bool __, bool _) = _equipment.FieldValues[i];

				// A field value whose field is not in the list is shown as stored.
				EquipmentField field = fields.FirstOrDefault(x => x.Id == fieldId);

				var formattedValue = value;

				// Date answers are parsed and shown as dd-MM-yyyy; a value that does not parse is
				// shown as stored.
				if (field != null && field.AnswerType == EquipmentFieldAnswerType.Date && DateTime.TryParse(formattedValue, out var dateTime))
				{
					formattedValue = dateTime.ToString("dd-MM-yyyy");
				}

				formattedData.Add(new EquipmentLabelData
				{
					Label = fieldName,
					Value = formattedValue
				});
			}

			ViewingData = formattedData.ToArray();
		}
		
		/// <summary>
		/// Searches every status, not just those allowed by the current storage; an unknown id
		/// gives the text "error".
		/// </summary>
		public string StatusNameForId(int statusId)
		{
			var status = _allStatuses
			             .FirstOrDefault(x => x.Id == statusId);

			if (status != null)
				return status.Name;

			return "error";
		}

		/// <summary>
		/// An unknown id gives black.
		/// </summary>
		public string StatusColorForId(int statusId)
		{
			var status = _allStatuses
			             .FirstOrDefault(x => x.Id == statusId);

			if (status != null)
				return status.Color;

			return "#000000";
		}

		public void GenerateCancellationToken()
		{
			_cancellationTokenSource = new CancellationTokenSource();
			_cancellationToken = _cancellationTokenSource.Token;
		}

		/// <summary>
		/// Cancels thumbnail loads that use the current token. GenerateCancellationToken must have
		/// run first, and a cancelled source stays cancelled, so later loads need a new token.
		/// </summary>
		public void CancelTasks()
		{
			_cancellationTokenSource.Cancel();
		}

		public Model.EquipmentDocument[] GetDocuments()
		{
			return Documents;
		}

		public Model.EquipmentDocument[] GetReceipts()
		{
			return Receipts;
		}

		public bool ShouldShowDocumentFilenames()
		{
			return _shouldShowDocumentFilenames;
		}

		public bool ShouldShowReceiptFilenames()
		{
			return _shouldShowReceiptFilenames;
		}

		/// <summary>
		/// Notifies StatusChanged listeners on this class with the moved rows (equipment id, log
		/// entry id, status id) and the storage the equipment is in.
		/// </summary>
		void TriggerSchemeResult(List<(int equipmentId, int logEntryId, int statusId)> movedIds, int currentStorageId, int currentParentId, bool isMainStorage)
		{
			ViewModelMessageController.TriggerCallback(
				typeof(EquipmentAdministrationViewingViewModel),
				ActionType.StatusChanged,
				new ViewModelMessageController.ViewModelResult
				{
					Success = true
				}
				.AddData("moved_equipment_ids", movedIds)
				.AddData("new_storage_id", currentStorageId)
				.AddData("new_master_storage_id", currentParentId)
				.AddData("is_main_storage", isMainStorage));
		}

		/// <summary>
		/// Needs _schemeData, which is set when ChangeStatus returns
		/// AskIfSchemesShouldBeAnsweredOnStatusChange. It proceeds only when there is exactly one
		/// row, and returns Error otherwise. It sets the scheme, prepares the question view for
		/// that log entry and the current status, starts it, and waits for OnSchemeAnswered.
		/// </summary>
		public async Task<ActionType> AnswerSchemes()
		{
			if (_schemeData.Count == 1)
			{
				(var logId, var equipment, var scheme) = _schemeData[0];
				SchemeModel.Current.SetScheme(scheme);
				QuestionResponseViewModel.Current.PrepareForLogEntry(equipment.Name, _schemeData[0].Item1, _status.Id);
				await QuestionResponseViewModel.Current.Begin();
				
				ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), QuestionResponseViewModel.ActionType.AnsweredScheme, OnSchemeAnswered);
				
				return ActionType.FinishWithScheme;
			}

			return ActionType.Error;
		}

		/// <summary>
		/// Leaves the scheme unanswered. The first row's log entry id becomes pending on both this
		/// view model and the equipment, the helper updates the equipment, and StatusChanged
		/// listeners are notified. The master storage falls back to the storage itself, so
		/// MasterStorageId 0 with StorageId 12 gives 12.
		/// </summary>
		public ActionType DontAnswerSchemes()
		{
			var currentParentId = _equipment.MasterStorageId;

			if (currentParentId == 0)
				currentParentId = _equipment.StorageId;

			_logEntryPendingId = _schemeData[0].Item1;
			_equipment.MissingSchemeResponseOnLogEntryId = _logEntryPendingId;
			EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);
			
			var movedIds = new List<(int, int, int)>();
			movedIds.Add((_equipment.Id, _schemeData[0].Item1, _status.Id));
			TriggerSchemeResult(movedIds, _equipment.StorageId, currentParentId, !_equipment.OnProject);

			return ActionType.ReloadUI;
		}

		/// <summary>
		/// Resumes an unanswered scheme for the current status. It looks up the scheme id mapped to
		/// that status, then loads the scheme, the storage and the storage's project, and sets the
		/// selected project, menu item and task menu item. The work runs in Task.Run, and success
		/// is set inside it before the await returns. The result is false when the status has no
		/// mapped scheme or the scheme is not found.
		/// </summary>
		public async Task<bool> PreparePendingResponse()
		{
			var success = false;
			var logEntry = LogEntries.FirstOrDefault(x => x.Id == _logEntryPendingId);
			
			await Task.Run(async () =>
			{
				if (_equipment.StatusSchemeIds != null && _equipment.StatusSchemeIds.ContainsKey(_equipment.StatusId))
				{
					var schemeId = _equipment.StatusSchemeIds[_equipment.StatusId];
					var schemeToAnswer = await SchemeService.Current.GetSchemeById(schemeId);
					var storage = await ProductManager.Current.GetEquipmentStorage(_equipment.StorageId);
					ProjectModel.Current.SelectedProject = await ProjectHelper.ProjectGet(storage.ProjectId);
					
					if (schemeToAnswer != null)
					{
						// The scheme's menu item is read from the project menu and set as the
						// selected item on both the menu item model and the task model.
						var menuItem = (MenuItem)ProjectMenuManager.Get(schemeToAnswer.MenuItemId).Data;
						MenuItemModel.Current.SelectedMenuItem = menuItem;
						TaskModel.Current.SelectedTaskMenuItem = menuItem;
						QuestionResponseViewModel.Current.ClearSelectedMenuItem = false;
						QuestionResponseViewModel.Current.StorageProjectId = storage.ProjectId;
						// The scheme is saved through SchemeManager with no scheme projects before
						// it is set on SchemeModel.
						SchemeManager.Current.SchemesSave(new List<Model.Scheme> { schemeToAnswer }, new List<SchemeProject>(), false);
						
						SchemeModel.Current.SetScheme(schemeToAnswer);
						QuestionResponseViewModel.Current.PrepareForLogEntry(_equipment.Name, _equipment.MissingSchemeResponseOnLogEntryId, _equipment.StatusId);
						await QuestionResponseViewModel.Current.Begin();
				
						// The answer result comes back through OnSchemeAnswered, which clears or
						// keeps the pending log entry id and lets go of the scheme's function.
						ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), QuestionResponseViewModel.ActionType.AnsweredScheme, OnSchemeAnswered);

						success = true;
					}
				}
			});

			return success;
		}

		/// <summary>
		/// Picks the scheme due first through GetSchemeIdToAnswer, and returns the
		/// no-inspection-scheme alert when the id is 0. Online the scheme comes from SchemeService,
		/// offline from SchemeManager. When found, the question view is put in inspection mode and
		/// given the matching equipment inspection to update, then started, and OnInspectionDone
		/// gets the result. Both remaining outcomes return an empty message.
		/// </summary>
		public async Task<(bool, string)> PrepareInspection()
		{
			var success = false;
			var schemeId = GetSchemeIdToAnswer(_equipment);

			if (schemeId == 0)
			{
				return (false, TextAlertNoInspectionScheme);
			}

			await Task.Run(async () =>
			{
				Model.Scheme schemeToAnswer = null;

				if (NetworkManager.IsConnected)
				{
					schemeToAnswer = await SchemeService.Current.GetSchemeById(schemeId);
				}
				else
				{
					schemeToAnswer = SchemeManager.Current.GetSchemeById(schemeId);
				}
				
				if (schemeToAnswer != null)
				{
					QuestionResponseViewModel.Current.InInspectionMode = true;
					var storage = await ProductManager.Current.GetEquipmentStorage(_equipment.StorageId);
					QuestionResponseViewModel.Current.StorageProjectId = storage.ProjectId;
					SchemeManager.Current.SchemesSave(new List<Model.Scheme> { schemeToAnswer }, new List<SchemeProject>(), false);

					SchemeModel.Current.SetScheme(schemeToAnswer);
					QuestionResponseViewModel.Current.PrepareForLogEntryWithInspection(_equipment.Name, _equipment.Id);
					QuestionResponseViewModel.Current.EquipmentInspectionToUpdate = _equipment.EquipmentInspections?.FirstOrDefault(x => x.InspectionSchemeId == schemeToAnswer.Id);
					await QuestionResponseViewModel.Current.Begin();
				
					ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), QuestionResponseViewModel.ActionType.AnsweredScheme, OnInspectionDone);

					success = true;
				}
			});

			return (success, "");
		}

		/// <summary>
		/// Returns 0 when the equipment has no inspection scheme, or when the lookup throws.
		/// </summary>
		int GetSchemeIdToAnswer(AppLibrary.Model.EquipmentMinimal equipment)
		{
			var schemeId = 0;
			
			try
			{
				var dates = new List<(DateTime?, int)>();

				if (equipment.EquipmentInspections != null)
				{
					foreach (var inspection in equipment.EquipmentInspections)
					{
						// An inspection with no LastInspected date has no due date and is
						// treated as due first.
						dates.Add((inspection.LastInspected?.AddMonths(inspection.InspectionFrequency), inspection.InspectionSchemeId));
					}
				}

				// A single scheme on the equipment itself is used only when there are no
				// per-inspection entries. A null EquipmentInspections counts as having none.
				if (equipment.InspectionSchemeId > 0 && (equipment.EquipmentInspections == null || !equipment.EquipmentInspections.Any()))
				{
					dates.Add((equipment.LastInspected, equipment.InspectionSchemeId));
				}

				if (dates.Count > 0)
				{
					// The earliest due date wins. Example: one inspection last done 1 Jan every 6
					// months and one last done 1 Mar every 3 months give 1 Jul and 1 Jun, so the
					// second scheme id is returned. A null date in the list sorts first.
					schemeId = dates.OrderBy(i => i.Item1 ?? DateTime.MinValue).FirstOrDefault().Item2;
				}
			}
			catch (Exception e)
			{
			}

			return schemeId;
		}

		/// <summary>
		/// Online, fetches fresh metadata for the equipment id and replaces documents, receipts and
		/// history. Unlike LoadMetadata, this path does not color log entries and its filename
		/// check also looks at video entries. Offline, only the history is reloaded. In both cases
		/// FilteredLogEntries is reset to the full list, so a selected filter must be reapplied
		/// with SetHistoryFilter.
		/// </summary>
		public async Task ReloadMetadata()
		{
			if (NetworkManager.IsConnected)
			{
				(List<Model.EquipmentDocument>, List<Model.EquipmentDocument>, List<Model.EquipmentLogEntry>) metaData = await EquipmentAdministrationHelper.GetMetaData(_equipment.Id);

				(List<Model.EquipmentDocument> docs, List<Model.EquipmentDocument> receipts, List<Model.EquipmentLogEntry> entries) = metaData;

				Documents = docs.ToArray();
				Receipts = receipts.ToArray();
				LogEntries = entries.ToArray();
				FilteredLogEntries = LogEntries;

				_shouldShowDocumentFilenames = Documents.Any(x => x.Filename.Split(".").Length > 1);
				_shouldShowReceiptFilenames = Receipts.Any(x => x.Filename.Split(".").Length > 1);
				ShouldReloadMetadata = false;
			}
			else
			{
				await LoadLogEntries();
				ShouldReloadMetadata = false;
			}
		}

		/// <summary>
		/// Opens the storage picker for this one piece of equipment. It passes only root main
		/// storages (ParentId 0) and project storages with ProjectId 0 or less, and listens for
		/// newly created storages through OnStorageAdded.
		/// </summary>
		public ActionType Move()
		{
			ViewModelMessageController.ConstructMessage(typeof(SelectEquipmentStorageViewModel))
				.Add("is_bulk", false)
				.Add("current_equipment", _equipment)
				.Add(MAIN_STORAGE_KEY, _mainStorages.Where(x => x.ParentId == 0).ToList())
				.Add(EQUIPMENT_KEY, _equipmentList)
				.Add("is_root", true)
				.Add(PROJECT_STORAGE_KEY, _projectStorages.Where(x => x.ProjectId <= 0).ToList())
				.Send();

			ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel), SelectEquipmentStorageViewModel.ActionType.StorageAdded, OnStorageAdded);

			return ActionType.Move;
		}

		/// <summary>
		/// Opens the document picker for the equipment and the current document type. A successful
		/// pick only sets ShouldReloadMetadata; the reload itself is left to the view.
		/// </summary>
		public void SelectExistingDocument()
		{
			ViewModelMessageController.ConstructMessage(typeof(EquipmentDocumentSelectionViewModel))
				.Add("equipment_id", _equipment.Id)
				.Add("document_type", _currentTypeForDocuments)
				.Send();

			ViewModelMessageController.AddCallback(typeof(EquipmentDocumentSelectionViewModel), EquipmentDocumentSelectionViewModel.ActionType.SelectDocument,
			                                       (result) =>
			                                       {
				                                       if (result.Success)
					                                       ShouldReloadMetadata = true;

				                                       return true;
			                                       });
		}

		/// <summary>
		/// Sets the status on the equipment and through the helper. The helper returns the
		/// equipment id, the new log entry id and the scheme id to answer, with 0 meaning none. The
		/// method then rebuilds the status options, records the pending log entry on the equipment,
		/// reloads data and notifies StatusChanged listeners.
		/// </summary>
		async Task<ActionType> ChangeStatus(int statusId)
		{
			_equipment.StatusId = statusId;

			// The master storage is the storage's parent, or the storage itself at the top level;
			// ParentId 0 with Id 7 gives 7.
			var masterStorageId = _storage.ParentId;

			if (_storage.ParentId == 0)
				masterStorageId = _storage.Id;

			(int equipmentId, int logEntryId, int schemeId) data =
				await EquipmentAdministrationHelper.ChangeStatus(_equipment.Id, statusId);

			(var equipmentId, var logEntryId, var schemeId) = data;

			// _status becomes null if the id is not among the storage's statuses, and the status
			// row then shows no status.
			_status = _statuses.FirstOrDefault(x => x.Id == statusId);
			
			_selectableStatuses = _statuses
			                      .Where(x => x.Id != _equipment.StatusId)
			                      .ToArray();
			
			StatusOptions = _selectableStatuses
			                .Select(x => x.Name)
			                .ToArray();

			// With a scheme to answer, the new log entry is marked as missing its response; with
			// no scheme, the mark is cleared.
			if (schemeId == 0)
			{
				_equipment.MissingSchemeResponseOnLogEntryId = 0;
			}
			else
			{
				_equipment.MissingSchemeResponseOnLogEntryId = logEntryId;
			}

			EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);

			await ReloadMetadata();
			await LoadViewingData();

			ViewModelMessageController.TriggerCallback(
				typeof(EquipmentAdministrationViewingViewModel),
				ActionType.StatusChanged,
				new ViewModelMessageController.ViewModelResult
				{
					Success = true
				}
				.AddData("moved_equipment_ids", new List<(int, int, int)>
				                                {
					                                (_equipment.Id, _equipment.MissingSchemeResponseOnLogEntryId, statusId)
				                                })
				.AddData("new_storage_id", _storage.Id)
				.AddData("new_master_storage_id", masterStorageId)
				.AddData("is_main_storage", !_equipment.OnProject));

			// With a scheme and permission to answer submission schemes, the scheme data is
			// prepared and the view is asked to offer answering; AnswerSchemes or
			// DontAnswerSchemes is expected next.
			if (schemeId != 0 && EquipmentAdministrationHelper.CurrentSettings.CanAnswerSubmissionSchemes)
			{
				var ts = new List<(int, int, int)>();
				ts.Add((equipmentId, logEntryId, schemeId));
				
				var schemeData = await EquipmentAdministrationHelper.GetSchemeDataForEquipment(ts, _equipmentList, _storage.Id);
				_schemeData = schemeData;
				
				return ActionType.AskIfSchemesShouldBeAnsweredOnStatusChange;
			}

			return ActionType.ReloadUI;
		}

		/// <summary>
		/// index is into StatusOptions, and an out-of-range index returns None without changing
		/// anything. Example: options [A, C] with index 1 picks C from _selectableStatuses.
		/// </summary>
		public async Task<ActionType> SelectStatus(int index)
		{
			if (index >= 0 && index < StatusOptions.Length)
			{
				_status = _selectableStatuses[index];
				ShowMoveButton = !_status.PreventLoan;
				return await ChangeStatus(_status.Id);
			}

			return ActionType.None;
		}

		/// <summary>
		/// index is into FilteredLogEntries. For an entry with a scheme response header, the PDF is
		/// downloaded into CurrentHeaderReport, and a failed download returns Error. An entry
		/// without a header returns None.
		/// </summary>
		public async Task<ActionType> SelectLogEntry(int index)
		{
			var entry = FilteredLogEntries[index];

			if (entry.SchemeResponseHeaderId != 0)
			{
				try
				{
					using (var client = new System.Net.WebClient())
					{
						// The base URI is formatted with the user's API key, and the header id is
						// sent as the schemeId query value.
						CurrentHeaderReport = await client.DownloadDataTaskAsync($"{string.Format(Constants.BaseUri, LoginHelper.Current.ApiKey)}Scheme/GetSchemePdf/?schemeId={entry.SchemeResponseHeaderId}");
					}
				}
				catch
				{
					return ActionType.Error;
				}

				if (CurrentHeaderReport != null)
				{
					return ActionType.ShowLogEntryHeader;
				}
			}

			return ActionType.None;
		}

		/// <summary>
		/// Remembers which list the next add targets; AddOptions and the add methods depend on it.
		/// </summary>
		public ActionType OnAdd(AppLibrary.Model.EquipmentDocumentType type)
		{
			_currentTypeForDocuments = type;
			
			return ActionType.ShowAddOptions;
		}

		/// <summary>
		/// The chosen text is compared with the helper's option texts rather than matched by
		/// position, so one method serves both option lists. Choosing an existing document opens
		/// the picker at once.
		/// </summary>
		public ActionType SelectAddOption(int index)
		{
			var option = AddOptions[index];
			
			if (option.Equals(EquipmentAdministrationHelper.TextSelectFromExisting))
			{
				SelectExistingDocument();
				return ActionType.SelectFromExisting;
			}
			
			if (option.Equals(EquipmentAdministrationHelper.TextAddPhoto))
				return ActionType.SelectPhotoOption;
			if (option.Equals(EquipmentAdministrationHelper.TextAddYouTubeVideoLink))
				return ActionType.AddYouTubeVideo;

			return ActionType.None;
		}

		/// <summary>
		/// Index 0 takes a photo and index 1 picks from the camera roll. For index 0, a callback
		/// under this class's PhotoAdded key writes the photo bytes to a new GUID-named file in the
		/// documents folder, pushes its path onto the upload stack and returns false.
		/// </summary>
		public ActionType SelectPhotoOption(int index)
		{
			if (index == 0)
			{
				ViewModelMessageController.AddAsyncCallback(typeof(EquipmentAdministrationViewingViewModel), ActionType.PhotoAdded, async result =>
				{
					var image = result.GetDataForKey<byte[]>(PHOTO_KEY);
					
					var folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
					var path = Path.Combine(folder, $"{Guid.NewGuid()}.jpg");
					
					await Task.Run(() =>
					{
						File.WriteAllBytes(path, image);
					});

					if (_enqueuedImagePaths == null)
					{
						_enqueuedImagePaths = new Stack<string>();
					}
					_enqueuedImagePaths.Push(path);

					return false;
				});
				
				return ActionType.TakePhoto;
			}

			if (index == 1)
				return ActionType.SelectFromCameraRoll;

			return ActionType.None;
		}

		/// <summary>
		/// Pops each queued path, reads the file, uploads it with AddPhoto, then deletes the file.
		/// Because the queue is a stack, the most recent photo is uploaded first.
		/// </summary>
		public async Task UploadEnqueueImages()
		{
			await Task.Run(async () =>
			{
				if (_enqueuedImagePaths != null && _enqueuedImagePaths.Count > 0)
				{
					while (_enqueuedImagePaths.Count > 0)
					{
						var path = _enqueuedImagePaths.Pop();

						var bytes = File.ReadAllBytes(path);

						await AddPhoto(bytes);

						File.Delete(path);
					}
				}
			});
		}
		
		/// <summary>
		/// Uploads to the current document type and tells the view to reload metadata;
		/// ShouldReloadMetadata is not set here.
		/// </summary>
		public async Task<ActionType> AddPhoto(byte[] image)
		{
			await EquipmentAdministrationHelper.AddPhoto(_equipment.Id, image, _currentTypeForDocuments);

			return ActionType.ReloadMetadata;
		}

		/// <summary>
		/// Links an existing document, by id, to the equipment under the current document type.
		/// </summary>
		public async Task<ActionType> AddDocument(int id)
		{
			await EquipmentAdministrationHelper.AddDocument(_equipment.Id, id, _currentTypeForDocuments);

			ShouldReloadMetadata = true;

			return ActionType.ReloadMetadata;
		}

		/// <summary>
		/// Returns ReloadMetadata only when the helper reports the document removed, otherwise
		/// None.
		/// </summary>
		public async Task<ActionType> RemoveDocument(int documentId, AppLibrary.Model.EquipmentDocumentType type)
		{
			var deleted = await EquipmentAdministrationHelper.RemoveDocument(_equipment.Id, documentId, type);

			if (deleted)
				return ActionType.ReloadMetadata;
			
			return ActionType.None;
		}

		/// <summary>
		/// index is into Documents for the Document type and into Receipts for any other type.
		/// </summary>
		public async Task<ActionType> RemoveDocumentByIndex(int index, AppLibrary.Model.EquipmentDocumentType type)
		{
			Model.EquipmentDocument document = type == AppLibrary.Model.EquipmentDocumentType.Document ? Documents[index] : Receipts[index];

			var actionType = await RemoveDocument(document.Id, type);
			
			return actionType;
		}

		/// <summary>
		/// Sends the document's video link to the video player view model.
		/// </summary>
		public void SelectVideo(int index, AppLibrary.Model.EquipmentDocumentType type)
		{
			Model.EquipmentDocument document = type == AppLibrary.Model.EquipmentDocumentType.Document ? Documents[index] : Receipts[index];
			
			ViewModelMessageController.ConstructMessage(typeof(EquipmentVideoPlayerViewModel))
				.Add("url", document.VideoLink)
				.Send();
		}

		public async Task<ActionType> AddYouTubeLink(string name, string link)
		{
			await EquipmentAdministrationHelper.AddVideoLink(_equipment.Id, name, link, _currentTypeForDocuments);

			return ActionType.ReloadMetadata;
		}
		
		/**
		 * RemoveVideo will call RemoveDocument internally and therefore
		 * no service exists for removing videos that is different from
		 * removing documents
		 */
		public async Task<ActionType> RemoveVideo(int index)
		{
			// index is into Documents only.
			Model.EquipmentDocument document = Documents[index];
			var deleted = await EquipmentAdministrationHelper.RemoveDocument(_equipment.Id, document.Id, AppLibrary.Model.EquipmentDocumentType.Document);

			if (deleted)
				return ActionType.ReloadMetadata;

			return ActionType.None;
		}

		/// <summary>
		/// Waits for the helper to load the document, then reads the bytes from its FilePath, which
		/// must exist by then.
		/// </summary>
		public async Task<byte[]> GetDocument(Model.EquipmentDocument document)
		{
			await EquipmentAdministrationHelper.EnqueueDocumentLoad(document);
			return File.ReadAllBytes(document.FilePath);
		}

		/// <summary>
		/// A document with a non-blank video link counts as a video.
		/// </summary>
		public bool IsVideo(int index, AppLibrary.Model.EquipmentDocumentType type)
		{
			Model.EquipmentDocument document = type == AppLibrary.Model.EquipmentDocumentType.Document ? Documents[index] : Receipts[index];
			return !string.IsNullOrWhiteSpace(document.VideoLink);
		}

		/// <summary>
		/// The load uses the token from GenerateCancellationToken, so CancelTasks can stop it.
		/// </summary>
		public async Task<byte[]> GetThumbnail(int index, AppLibrary.Model.EquipmentDocumentType type)
		{
			Model.EquipmentDocument document = type == AppLibrary.Model.EquipmentDocumentType.Document ? Documents[index] : Receipts[index];
			
			var image = await EquipmentAdministrationHelper.LoadThumbnailForDocument(document, _cancellationToken);
			
			return image;
		}

		/// <summary>
		/// Marks the equipment deleted and asks the service to delete it. It then stamps every
		/// inspection deleted with the current time and saves the inspections and the equipment
		/// through ProductManager, whatever the service result. Only a successful result notifies
		/// EquipmentDeleted listeners with the equipment id.
		/// </summary>
		public async Task DeleteEquipment()
		{
			_equipment.Deleted = true;

			var result = await EquipmentService.Current.DeleteEquipment(_equipment.Id);
			
			if (_equipment.EquipmentInspections != null)
			{
				for (int i = 0; i < _equipment.EquipmentInspections.Count; i++)
				{
					_equipment.EquipmentInspections[i].Deleted = DateTime.Now;
				}
			
				ProductManager.Current.SaveAllEquipmentInspections(_equipment.EquipmentInspections);
			}
			
			ProductManager.Current.SaveAdministrationEquipment(new List<AppLibrary.Model.EquipmentMinimal>() { _equipment });

			if (result.Success)
			{
				ViewModelMessageController.TriggerCallback(typeof(EquipmentAdministrationViewingViewModel), ActionType.EquipmentDeleted, new ViewModelMessageController.ViewModelResult
				{
					Success = true
				}.AddData(DELETED_EQUIPMENT_ID_KEY, _equipment.Id));
			}
		}

		/// <summary>
		/// Opens the creation view model with the equipment under existing_equipment and both
		/// storage lists; the saved result comes back to OnEditSaved.
		/// </summary>
		public void Edit()
		{
			var message = ViewModelMessageController.ConstructMessage(typeof(EquipmentAdministrationCreationViewModel))
			              .AddCopy("existing_equipment", _equipment)
			              .Add("main_storages", _mainStorages)
			              .Add("project_storages", _projectStorages);
			message.Send();

			ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.EditSaved, OnEditSaved);
		}

		/// <summary>
		/// On success, replaces _equipment with the saved equipment, recomputes its last inspected
		/// data, updates and saves it, and flags both the UI and the metadata for reload. Returns
		/// true in every case.
		/// </summary>
		bool OnEditSaved(ViewModelMessageController.ViewModelResult result)
		{
			if (result.Success)
			{
				var createdEquipment = result.GetDataForKey<AppLibrary.Model.EquipmentMinimal>("created_equipment");
				_equipment = createdEquipment;

				_equipment.EquipmentFieldListId = createdEquipment.EquipmentFieldListId;
				_equipment.OriginStorageId = createdEquipment.OriginStorageId;
				_equipment.FieldValues = createdEquipment.FieldValues;
				_equipment.StatusSchemeIds = createdEquipment.StatusSchemeIds;
				_equipment.Price = createdEquipment.Price;
				_equipment.DeprecationPeriod = createdEquipment.DeprecationPeriod;
				_equipment.EquipmentInspections = createdEquipment.EquipmentInspections;
				
				_equipment = EquipmentAdministrationHelper.UpdateLastInspected(_equipment);
				
				EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);
				
				ProductManager.Current.SaveAdministrationEquipment(new List<AppLibrary.Model.EquipmentMinimal> {_equipment});
				ReloadUI = true;
				ShouldReloadMetadata = true;
			}
			
			return true;
		}

		/// <summary>
		/// Flags a metadata reload even when the inspection failed. On success, it refreshes the
		/// last inspected data and notifies Inspected listeners on this class.
		/// </summary>
		bool OnInspectionDone(ViewModelMessageController.ViewModelResult result)
		{
			ShouldReloadMetadata = true;

			if (result.Success)
			{
				_equipment = EquipmentAdministrationHelper.UpdateLastInspected(_equipment);
				EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);
				ViewModelMessageController.TriggerCallback(GetType(), ActionType.Inspected, new ViewModelMessageController.ViewModelResult
				{
					Success = true
				});
			}

			return true;
		}

		/// <summary>
		/// Success clears the pending log entry; failure keeps the log entry id from the result as
		/// pending. In both cases the equipment is refreshed, and the storage picker's Finish
		/// callback gets the row, reported as being in a main storage.
		/// </summary>
		bool OnSchemeAnswered(ViewModelMessageController.ViewModelResult result)
		{
			ShouldReloadMetadata = true;
			// Answered or left, the scheme's function no longer decides a later documentation's location.
			TaskModel.Current.SelectedTaskMenuItem = null;
			// status_id is taken from the result and passed on unchanged in the row.
			var statusId = result.GetDataForKey<int>("status_id");
			
			if (result.Success)
			{
				_logEntryPendingId = 0;
				_equipment.MissingSchemeResponseOnLogEntryId = 0;
			}
			else
			{
				_logEntryPendingId = result.GetDataForKey<int>("log_entry_id");
				_equipment.MissingSchemeResponseOnLogEntryId = _logEntryPendingId;
			}
			
			_equipment = EquipmentAdministrationHelper.UpdateLastInspected(_equipment);
			EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);

			ViewModelMessageController.TriggerCallback(
				typeof(SelectEquipmentStorageViewModel),
				SelectEquipmentStorageViewModel.ActionType.Finish,
				new ViewModelMessageController.ViewModelResult
				{
					Success = true
				}
				.AddData("moved_equipment_ids", new List<(int, int, int)>
				                                {
					                                (_equipment.Id, _equipment.MissingSchemeResponseOnLogEntryId, statusId)
				                                })
				.AddData("new_storage_id", _equipment.StorageId)
				.AddData("is_main_storage", true)
				.AddData("new_master_storage_id", _equipment.MasterStorageId));
			
			return true;
		}
		
		/// <summary>
		/// Adds a newly created storage to the main or the project list by its type and re-sorts
		/// that list by name. It then forwards the result, marked as coming from this class, to the
		/// creation view model's StorageAdded callback.
		/// </summary>
		bool OnStorageAdded(ViewModelMessageController.ViewModelResult result)
		{
			if (result.Success)
			{
				var createdStorage = result.GetDataForKey<AppLibrary.Model.EquipmentStorage>("new_storage");
				
				if (createdStorage.Type == AppLibrary.Model.StorageType.Main)
				{
					_mainStorages.Add(createdStorage);
					_mainStorages = _mainStorages.OrderBy(x => x.Name).ToList();
				}
				else
				{
					_projectStorages.Add(createdStorage);
					_projectStorages = _projectStorages.OrderBy(x => x.Name).ToList();
				}

				result.OriginType = GetType();

				ViewModelMessageController.TriggerCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.StorageAdded, result);
			}

			return true;
		}

		/// <summary>
		/// Opens the creation view model with only the storage lists and no existing equipment; a
		/// save comes back to OnEquipmentCreated.
		/// </summary>
		public void CreateEquipmentFromInspection()
		{
			var message = ViewModelMessageController.ConstructMessage(typeof(EquipmentAdministrationCreationViewModel))
			              .Add("main_storages", _mainStorages)
			              .Add("project_storages", _projectStorages);
			message.Send();

			ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.Saved, OnEquipmentCreated);
		}

		/// <summary>
		/// On success, replaces _equipment with the created equipment, then updates and saves it
		/// without recomputing last inspected data, and flags the UI and metadata for reload.
		/// Returns true in every case.
		/// </summary>
		bool OnEquipmentCreated(ViewModelMessageController.ViewModelResult result)
		{
			if (result.Success)
			{
				var createdEquipment = result.GetDataForKey<AppLibrary.Model.EquipmentMinimal>("created_equipment");
				_equipment = createdEquipment;

				_equipment.EquipmentFieldListId = createdEquipment.EquipmentFieldListId;
				_equipment.OriginStorageId = createdEquipment.OriginStorageId;
				_equipment.FieldValues = createdEquipment.FieldValues;
				_equipment.StatusSchemeIds = createdEquipment.StatusSchemeIds;
				_equipment.Price = createdEquipment.Price;
				_equipment.DeprecationPeriod = createdEquipment.DeprecationPeriod;
				_equipment.EquipmentInspections = createdEquipment.EquipmentInspections;
				
				EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(_equipment);
				
				ProductManager.Current.SaveAdministrationEquipment(new List<AppLibrary.Model.EquipmentMinimal> {_equipment});
				ReloadUI = true;
				ShouldReloadMetadata = true;
			}

			return true;
		}
	}
}
