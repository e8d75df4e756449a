/*
 * Lets the user pick where a piece of equipment is stored, walking a storage tree one level per
 * view-model instance. Initialize reads the data sent to this level. A root instance loads all
 * statuses and keeps its own lists as the root trees, while deeper levels receive statuses and
 * roots through the keys SelectStorage forwards. Choosing a storage by index, id or barcode sets
 * the current storage, its parent id and its type, then runs SelectStorage. SelectStorage opens
 * the next level, hands over to bulk scanning, moves the equipment, asks for a status, or reports
 * the choice. After a move, AnswerSchemes or DontAnswerSchemes finish the flow through
 * TriggerSchemeResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Database;
using AppLibrary.NewDesign;
using AppLibrary.Helpers.NewArchitecture;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
	public class SelectEquipmentStorageViewModel : ViewModel
	{
		/// <summary>
		/// A new empty dictionary on every access.
		/// </summary>
		protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
		/// <summary>
		/// Values returned to the view to say what it should show next; Finish, StorageSelected and
		/// StorageAdded also name callbacks triggered from here.
		/// </summary>
		public enum ActionType
		{
			LoadNextStructure,
			GoToBulkScan,
			AskIfSchemesShouldBeAnswered,
			FinishWithScheme,
			FinishWithMultipleSchemes,
			FinishedMoving,
			Finish,
			FinishAndReload,
			StorageNotFound,
			StorageSelected,
			SelectStatus,
			StorageAdded,
			Error
		}
		/// <summary>
		/// Normal moves equipment into the chosen storage; SimpleSelection only reports the chosen
		/// storage through the StorageSelected callback.
		/// </summary>
		public enum Mode
		{
			Normal,
			SimpleSelection
		}
		/// <summary>
		/// Message keys read by Initialize; SelectStorage reuses them when it opens a child level.
		/// </summary>
		public const string TITLE_KEY = "title";
		public const string MODE_KEY = "mode";
		public const string IS_BULK_KEY = "is_bulk";
		public const string CURRENT_EQUIPMENT_KEY = "current_equipment";
		public const string EQUIPMENT_KEY = "equipment";
		public const string MAIN_STORAGE_KEY = "main_storage";
		public const string PROJECT_STORAGE_KEY = "project_storage";
		public const string IS_MAIN_STORAGE_KEY = "is_main_storage";
		public const string IS_ROOT_KEY = "is_root";
		public const string ROOT_MAIN_STORAGE_KEY = "root_main_storage";
		public const string ROOT_PROJECT_STORAGE_KEY = "root_project_storage";
		public const string STATUS_LIST_KEY = "status_list";
		public const string NEW_STORAGE_KEY = "new_storage";
		public const string SELECTED_STORAGE_RESULT_KEY = "selected_storage_result";
		public const string BREADCRUMB_KEY = "breadcrumb_key";
		public const string PROHIBIT_PROJECT_STORAGE_CREATION_KEY = "prohibit_project_storage_creation";

		public static string TextLendToStorage
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "LendToStorage"); }
		}

		public static string TextCreateStorage
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "CreateStorage"); }
		}

		public static string TextStorages
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "Storages"); }
		}

		public static string TextProjects
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "Projects"); }
		}

		public static string TextAlertReturnSchemes
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "AlertReturnSchemes"); }
		}

		public static string TextAnswer
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "Answer"); }
		}
		public static string TextAlertScanNoResult
		{
			get { return TextManager.Current.Get("App.EquipmentAdministration", "AlertScanNoResult"); }
		}

		/// <summary>
		/// Order matters: CreationTypeForIndex maps index 0 to Main and every other index to
		/// Project.
		/// </summary>
		public static string[] CreationTypeOptions
		{
			get
			{
				return new string[]
				{
					EquipmentAdministrationHelper.TextCreateMainStorage,
					EquipmentAdministrationHelper.TextCreateProjectStorage
				};
			}
		}

		public static bool ShowNFC
		{
			get { return EquipmentAdministrationHelper.CurrentSettings.ShowNFC; }
		}

		/// <summary>
		/// Falls back to false when the incoming message lacks the key.
		/// </summary>
		public bool ProhibitProjectStorageCreation { get; private set; } = false;

		/// <summary>
		/// Name of whichever storage was last selected, by index, id, barcode or creation; null
		/// before any selection.
		/// </summary>
		public string ScannedStorageName
		{
			get { return _currentStorage?.Name; }
		}

		public static bool ShowQR
		{
			get { return EquipmentAdministrationHelper.CurrentSettings.ShowQR; }
		}

		public string TitleText { get; private set; }

		public string[] StatusOptions { get; private set; }

		public EquipmentStatus[] Statuses { get; private set; }

		public List<EquipmentStorage> MainStorageList { get; private set; }
		public List<EquipmentStorage> ProjectStorageList { get; private set; }

		private Mode _currentMode;
		private bool _isBulk;
		private EquipmentMinimal _currentEquipment;
		private List<EquipmentMinimal> _equipmentList;
		private string _currentBreadcrumb;
		private StorageType _currentStorageType;
		/// <summary>
		/// Storage chosen most recently. SelectStorage, Move and the scheme results all read it.
		/// </summary>
		private EquipmentStorage _currentStorage;
		/// <summary>
		/// For a storage with ParentId 0 and no project (ProjectId &lt;= 0) this is the storage's
		/// own Id; otherwise it is ParentId for main storages and ProjectId for project storages.
		/// Example: main storage Id 9, ParentId 3 gives 3; Id 7, ParentId 0, ProjectId 0 gives 7.
		/// </summary>
		private int _currentParentId;
		/// <summary>
		/// Set by Move and reused in every scheme result sent afterwards.
		/// </summary>
		private int _selectedStatusId;

		/// <summary>
		/// Filled by Move when schemes should be offered; AnswerSchemes and DontAnswerSchemes read
		/// its first entry.
		/// </summary>
		private List<(int equipmentId, EquipmentMinimal data, Scheme scheme)> _schemeData;

		private List<EquipmentStatus> _statuses;
		/// <summary>
		/// Full root trees, kept unchanged across levels, used for barcode search and breadcrumb
		/// parent lookup.
		/// </summary>
		private List<EquipmentStorage> _rootMainStorageList;
		private List<EquipmentStorage> _rootProjectStorageList;

		public bool StorageCreated { get; set; } = false;

		/// <summary>
		/// Storage id of the equipment being moved, 0 when there is none, not the id of the
		/// selected storage.
		/// </summary>
		public int CurrentStorageId
		{
			get
			{
				if (_currentEquipment != null)
					return _currentEquipment.StorageId;
				return 0;
			}
		}


		public SelectEquipmentStorageViewModel() : base()
		{

		}

		/// <summary>
		/// Needs _currentStorage, _currentParentId and _currentStorageType set first, as the
		/// overloads and FindStorageByBarcode do.
		/// </summary>
		public async Task<ActionType> SelectStorage()
		{
			// Drops any child that has the storage's own id, so a self-reference doesn't count as
			// a child level.
			_currentStorage.Children = _currentStorage.Children?.Where(x => x.Id != _currentStorage.Id).ToList();
			// A storage with children opens a new level of this view model that lists those
			// children under the current type; the other list is sent empty.
			if (_currentStorage.Children != null && _currentStorage.Children.Count > 0)
			{
				ViewModelMessageController.ConstructMessage(typeof(SelectEquipmentStorageViewModel))
					.Add(IS_BULK_KEY, _isBulk)
					.Add(TITLE_KEY, _currentStorage.Name)
					.Add(MAIN_STORAGE_KEY, _currentStorageType == StorageType.Main ? _currentStorage.Children : new List<EquipmentStorage>())
					.Add(PROJECT_STORAGE_KEY, _currentStorageType == StorageType.Project ? _currentStorage.Children : new List<EquipmentStorage>())
					.Add(ROOT_MAIN_STORAGE_KEY, _rootMainStorageList)
					.Add(ROOT_PROJECT_STORAGE_KEY, _rootProjectStorageList)
					.Add(STATUS_LIST_KEY, _statuses)
					.Add(CURRENT_EQUIPMENT_KEY, _currentEquipment)
					.Add(MODE_KEY, _currentMode)
					.Add(EQUIPMENT_KEY, _equipmentList)
					.Send();

				return ActionType.LoadNextStructure;
			}
			else
			{
				// Top-level main storages show only their name; other storages show "parent ->
				// storage", with the parent looked up by _currentParentId in the root trees.
				_currentBreadcrumb = "";
				if (_currentStorageType == StorageType.Main)
				{
					if (_currentStorage.ParentId == 0)
					{
						_currentBreadcrumb = _currentStorage.Name;
					}
					else
					{
						var returnStorage = FindRecursiveById(_currentParentId, new EquipmentStorage { Children = _rootMainStorageList });
						_currentBreadcrumb = $"{returnStorage.Name} -> {_currentStorage.Name}";
					}
				}
				else
				{
					// A top-level project storage has its own id as parent id, so it finds itself
					// and reads "Name -> Name"; an unfound parent also falls back to the storage
					// itself.
					var returnStorage = FindRecursiveById(_currentParentId, new EquipmentStorage { Children = _rootProjectStorageList });
					_currentBreadcrumb = $"{(returnStorage ?? _currentStorage).Name} -> {_currentStorage.Name}";
				}
				if (_currentMode == Mode.Normal)
				{
					// Only statuses the storage allows are offered; a null StatusIds leaves none.
					if (_currentStorage.StatusIds != null)
					{
						Statuses = _statuses.Where(x => _currentStorage.StatusIds.Contains(x.Id)).ToArray();
					}
					else
					{
						Statuses = new EquipmentStatus[0];
					}
					StatusOptions = Statuses?.Select(x => x.Name).ToArray();
					// The user is asked only when there is no default and two or more statuses are
					// allowed. The default is looked up among all statuses, not just the allowed
					// ones. Example: allowed {4} and default 0 gives status 4. Allowed {} gives a
					// null status, so Move gets 0.
					if (_currentStorage.DefaultEquipmentStatusId != 0 || Statuses.Length < 2)
					{
						EquipmentStatus selectedStatus = null;
						if (_currentStorage.DefaultEquipmentStatusId != 0)
						{
							selectedStatus = _statuses.FirstOrDefault(x => x.Id == _currentStorage.DefaultEquipmentStatusId);
						}
						else if (Statuses.Length == 1)
						{
							selectedStatus = Statuses[0];
						}
						// Bulk mode moves nothing here; the scan view gets the storage and the
						// status object, which may be null.
						if (_isBulk)
						{
							ViewModelMessageController.ConstructMessage(typeof(EquipmentScanViewModel))
							.Add("storage_id", _currentStorage.Id)
							.Add("master_storage_id", _currentParentId)
							.Add("storage_breadcrumb", _currentBreadcrumb)
							.Add(EQUIPMENT_KEY, _equipmentList)
							.Add("default_status_id", selectedStatus)
							.Add(IS_MAIN_STORAGE_KEY, _currentStorageType == StorageType.Main)
							.Send();

							return ActionType.GoToBulkScan;
						}
						else
						{
							return await Move(selectedStatus?.Id ?? 0);
						}
					}
					else
					{
						return ActionType.SelectStatus;
					}
				}
				else
				{
					// SimpleSelection ends here: the choice is reported to the registered callback
					// instead of moving anything.
					ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.StorageSelected, new ViewModelMessageController.ViewModelResult
					{
						Success = true,
					}.AddData(BREADCRUMB_KEY, _currentBreadcrumb)
					.AddData(SELECTED_STORAGE_RESULT_KEY, _currentStorage)
					.AddData(IS_MAIN_STORAGE_KEY, _currentStorageType == StorageType.Main));

					return ActionType.StorageSelected;
				}
			}
		}

		/// <summary>
		/// Moves only _currentEquipment, flagging whether the new status differs from its current
		/// one.
		/// </summary>
		private async Task<ActionType> Move(int statusId)
		{
			_selectedStatusId = statusId;
			var moveData = new List<(int equipmentId, bool statusChanged)>
			{
				(_currentEquipment.Id, _currentEquipment.StatusId != statusId)
			};
			// Equipment flagged OnProject is moved with master storage 0 instead of
			// _currentParentId.
			var movedIds = await EquipmentAdministrationHelper.MoveEquipment(moveData, _currentEquipment.OnProject ? 0 : _currentParentId, _currentStorage.Id, statusId);
			// A null result counts as failure: the Finish callback gets Success false.
			if (movedIds == null)
			{
				ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.Finish, new ViewModelMessageController.ViewModelResult
				{
					Success = false,
				});

				return ActionType.Error;
			}
			else if (movedIds.Count == 0 || !EquipmentAdministrationHelper.CurrentSettings.ShowSubmissionSchemes)
			{
				ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.Finish, new ViewModelMessageController.ViewModelResult
				{
					Success = true,
				}.AddData("moved_equipment_ids", new List<(int oldId, int newId, int statusId)>
				{
					(_currentEquipment.Id, 0, statusId)
				}, true)
				.AddData("new_storage_id", _currentStorage.Id)
				.AddData("new_master_storage_id", _currentParentId)
				.AddData(IS_MAIN_STORAGE_KEY, _currentStorageType == StorageType.Main));

				return ActionType.FinishedMoving;
			}
			else
			{
				// Otherwise the view is asked whether to answer the submission schemes for the
				// moved equipment.
				_schemeData = await EquipmentAdministrationHelper.GetSchemeDataForEquipment(movedIds, _equipmentList, _currentStorage.Id);
				return ActionType.AskIfSchemesShouldBeAnswered;
			}
		}


		/// <summary>
		/// Call after SelectStorage returned SelectStatus, so Statuses matches the offered
		/// StatusOptions; an index outside it returns Error.
		/// </summary>
		public async Task<ActionType> SelectStatus(int index)
		{
			if (index >= 0 && index < Statuses.Length)
			{
				var selectedStatus = Statuses[index];
				var selectedStatusId = selectedStatus?.Id ?? 0;
				if (_isBulk)
				{
					ViewModelMessageController.ConstructMessage(typeof(EquipmentScanViewModel))
						.Add("storage_id", _currentStorage.Id)
						.Add("master_storage_id", _currentParentId)
						.Add("storage_breadcrumb", _currentBreadcrumb)
						.Add(EQUIPMENT_KEY, _equipmentList)
						.Add(IS_MAIN_STORAGE_KEY, _currentStorageType == StorageType.Main)
						.Add("default_status_id", selectedStatus)
						.Send();

					return ActionType.GoToBulkScan;
				}
				else
				{
					return await Move(selectedStatusId);
				}
			}
			else
			{
				return ActionType.Error;
			}
		}

		/// <summary>
		/// The index refers to MainStorageList or ProjectStorageList according to storageType; an
		/// index out of range throws from the List indexer.
		/// </summary>
		public async Task<ActionType> SelectStorage(int index, StorageType storageType)
		{
			_currentStorage = storageType == StorageType.Main ? MainStorageList[index] : ProjectStorageList[index];
			_currentParentId = _currentStorage.ParentId == 0 && _currentStorage.ProjectId <= 0 ? _currentStorage.Id : (storageType == StorageType.Main ? _currentStorage.ParentId : _currentStorage.ProjectId);
			_currentStorageType = storageType;
			return await SelectStorage();
		}

		/// <summary>
		/// Looks only at this level's top-level lists, main first, so a main storage wins when both
		/// hold the id.
		/// </summary>
		public async Task<ActionType> SelectStorageById(int id)
		{
			_currentStorageType = StorageType.Main;
			_currentStorage = MainStorageList.FirstOrDefault(x => x.Id == id);
			if (_currentStorage == null)
			{
				_currentStorage = ProjectStorageList.FirstOrDefault(x => x.Id == id);
				_currentStorageType = StorageType.Project;
			}
			_currentParentId = _currentStorage.ParentId == 0 && _currentStorage.ProjectId <= 0 ? _currentStorage.Id : (_currentStorageType == StorageType.Main ? _currentStorage.ParentId : _currentStorage.ProjectId);
			return await SelectStorage();
		}

		/// <summary>
		/// Each tuple holds the old equipment id, the new id and the status id, in the same shape
		/// Move reports.
		/// </summary>
		private void TriggerSchemeResult(List<(int, int, int)> movedIds, int currentStorageId, int currentParentId, bool isMainStorage)
		{
			ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.Finish, new ViewModelMessageController.ViewModelResult
			{
				Success = true
			}.AddData("moved_equipment_ids", movedIds, true)
				.AddData("new_storage_id", currentStorageId)
				.AddData("new_master_storage_id", currentParentId)
				.AddData(IS_MAIN_STORAGE_KEY, isMainStorage));
		}

		/// <summary>
		/// Call only after Move returned AskIfSchemesShouldBeAnswered; the new id comes from the
		/// first scheme entry.
		/// </summary>
		public ActionType DontAnswerSchemes()
		{
			TriggerSchemeResult(new List<(int, int, int)>
			{
				(_currentEquipment.Id, _schemeData[0].equipmentId, _selectedStatusId)
			}, _currentStorage.Id, _currentParentId, _currentStorageType == StorageType.Main);
			return ActionType.Finish;
		}

		/// <summary>
		/// Only a single scheme entry is handled; any other count returns Error.
		/// </summary>
		public async Task<ActionType> AnswerSchemes()
		{
			var schemeDataCount = _schemeData.Count;
			if (schemeDataCount == 1)
			{
				var (equipmentId, data, scheme) = _schemeData[0];
				SchemeModel.Current.SetScheme(scheme);
				QuestionResponseViewModel.Current.PrepareForLogEntry(data.Name, _schemeData[0].equipmentId, _selectedStatusId);
				await QuestionResponseViewModel.Current.Begin(0);
				// The answer comes back through OnSchemeAnswered, which sends the Finish result
				// with the log entry id.
				ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), QuestionResponseViewModel.ActionType.AnsweredScheme, OnSchemeAnswered);

				return ActionType.FinishWithScheme;
			}
			else
			{
				return ActionType.Error;
			}
		}

		/// <summary>
		/// IS_ROOT_KEY marks the first level: it loads statuses and makes its own lists the root
		/// trees. Child levels get these through forwarded keys.
		/// </summary>
		public override async Task<bool> Initialize()
		{
			_currentEquipment = Get<EquipmentMinimal>(CURRENT_EQUIPMENT_KEY);
			_currentMode = Get(MODE_KEY, Mode.Normal);
			_isBulk = Get(IS_BULK_KEY, false);
			TitleText = Get<string>(TITLE_KEY);
			MainStorageList = Get<List<EquipmentStorage>>(MAIN_STORAGE_KEY);
			ProjectStorageList = Get<List<EquipmentStorage>>(PROJECT_STORAGE_KEY);
			if (Get(IS_ROOT_KEY, false))
			{
				_statuses = await ProductManager.Current.GetAllEquipmentStatusesAsync();
				_rootMainStorageList = MainStorageList;
				_rootProjectStorageList = ProjectStorageList;
			}
			else
			{
				_statuses = Get<List<EquipmentStatus>>(STATUS_LIST_KEY);
				_rootMainStorageList = Get<List<EquipmentStorage>>(ROOT_MAIN_STORAGE_KEY);
				_rootProjectStorageList = Get<List<EquipmentStorage>>(ROOT_PROJECT_STORAGE_KEY);
			}
			_equipmentList = Get<List<EquipmentMinimal>>(EQUIPMENT_KEY);
			ProhibitProjectStorageCreation = Get(PROHIBIT_PROJECT_STORAGE_CREATION_KEY, false);

			Loaded = true;

			return Loaded;
		}

		/// <summary>
		/// Depth-first search that returns the first match. Callers wrap a root list in a throwaway
		/// storage so every tree is searched; that wrapper's own default Id is compared too.
		/// </summary>
		private EquipmentStorage FindRecursiveById(int id, EquipmentStorage storage)
		{
			if (storage.Id == id)
			{
				return storage;
			}
			else if (storage.Children != null)
			{
				foreach (var child in storage.Children)
				{
					var result = FindRecursiveById(id, child);
					if (result != null)
						return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Blank barcodes never match. The comparison is an ordinal, case-sensitive string
		/// equality, and the first depth-first match wins.
		/// </summary>
		private EquipmentStorage FindRecursiveByBarcode(string barcode, EquipmentStorage storage)
		{
			if (!string.IsNullOrWhiteSpace(storage.Barcode) && storage.Barcode.Equals(barcode))
			{
				return storage;
			}
			else if (storage.Children != null)
			{
				foreach (var child in storage.Children)
				{
					var result = FindRecursiveByBarcode(barcode, child);
					if (result != null)
						return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the whole root trees, not just this level, main trees first, so a barcode
		/// present in both resolves to the main storage.
		/// </summary>
		public async Task<ActionType> FindStorageByBarcode(string barcode)
		{
			EquipmentStorage foundStorage = null;
			StorageType type = StorageType.Main;
			foundStorage = FindRecursiveByBarcode(barcode, new EquipmentStorage { Children = _rootMainStorageList });
			if (foundStorage == null)
			{
				foundStorage = FindRecursiveByBarcode(barcode, new EquipmentStorage { Children = _rootProjectStorageList });
				type = StorageType.Project;
			}

			if (foundStorage != null)
			{
				_currentStorage = foundStorage;
				_currentParentId = _currentStorage.ParentId == 0 && _currentStorage.ProjectId <= 0 ? _currentStorage.Id : (type == StorageType.Main ? _currentStorage.ParentId : _currentStorage.ProjectId);
				_currentStorageType = type;
				return await SelectStorage();
			}

			return ActionType.StorageNotFound;
		}

		public StorageType CreationTypeForIndex(int index)
		{
			if (index == 0)
			{
				return StorageType.Main;
			}
			return StorageType.Project;
		}

		/// <summary>
		/// Opens storage creation for the given type and registers OnStorageCreated for its Saved
		/// callback.
		/// </summary>
		public void CreateStorage(StorageType type)
		{
			ViewModelMessageController.ConstructMessage(typeof(EquipmentAdministrationCreateStorageViewModel))
				.Add("type", type)
				.Send();
			ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreateStorageViewModel), EquipmentAdministrationCreateStorageViewModel.ActionType.Saved, OnStorageCreated);
		}

		/// <summary>
		/// A result without "log_entry_id" reports 0 as the new id.
		/// </summary>
		public bool OnSchemeAnswered(ViewModelMessageController.ViewModelResult result)
		{
			TriggerSchemeResult(new List<(int, int, int)>
			{
				(_currentEquipment.Id, result.GetDataForKey("log_entry_id", 0), _selectedStatusId)
			}, _currentStorage.Id, _currentParentId, _currentStorageType == StorageType.Main);
			return true;
		}

		/// <summary>
		/// The new storage is added to the list of its type, which is then re-sorted by name into a
		/// new list. It becomes the current storage, and StorageAdded is announced. True is
		/// returned whether or not creation succeeded.
		/// </summary>
		private bool OnStorageCreated(ViewModelMessageController.ViewModelResult result)
		{
			if (result.Success)
			{
				var id = result.GetDataForKey("id", 0);
				var storageType = result.GetDataForKey("type", StorageType.Main);
				var name = result.GetDataForKey<string>("name");
				var statuses = result.GetDataForKey<List<int>>("status_ids");
				var newStorage = new EquipmentStorage
				{
					Id = id,
					Name = name,
					StatusIds = statuses,
					Type = storageType,
				};
				if (storageType == StorageType.Main)
				{
					MainStorageList.Add(newStorage);
					MainStorageList = MainStorageList.OrderBy(x => x.Name).ToList();
				}
				else
				{
					ProjectStorageList.Add(newStorage);
					ProjectStorageList = ProjectStorageList.OrderBy(x => x.Name).ToList();
				}
				_currentStorage = newStorage;
				ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.StorageAdded, new ViewModelMessageController.ViewModelResult
				{
					Success = true,
					OriginType = GetType()
				}.AddData(NEW_STORAGE_KEY, newStorage));
				StorageCreated = true;
			}
			return true;
		}
	}
}
