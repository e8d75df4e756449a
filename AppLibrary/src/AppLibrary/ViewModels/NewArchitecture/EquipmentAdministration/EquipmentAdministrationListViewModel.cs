/*
 * Loads equipment administration data and keeps two display lists up to date, one for the main
 * storages tab and one for the project storages tab, each holding storages with their equipment
 * grouped into sections. Initialize either reads settings, storages, equipment, inspections,
 * statuses and field lists from ProductManager's local store when offline, or gets them through
 * EquipmentAdministrationHelper.GetStorages, saves them locally and reads the equipment back. It
 * then sets each item's display name and status and builds the display lists with
 * LoadStorageForDisplay. Search setters and the callbacks registered with
 * ViewModelMessageController after opening the viewing, move, create-equipment or create-storage
 * screens change the shared lists in place, rebuild the affected lists and set ReloadUI for the
 * view to poll. Initialize must have run before searching, selecting or creating, because those
 * read the lists it fills.
 */
using Android.Content;
using Android.Support.V4.Content;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Helpers;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using branoVik;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static AppLibrary.Model.EquipmentFieldList;
using static AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationListViewModel;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Resource = ixdaNix.Resource;
    using Task = System.Threading.Tasks.Task;
    public class EquipmentAdministrationListViewModel : ViewModel
    {
        /// <summary>
        /// Builds a new empty dictionary on each access, so this view model declares no required
        /// incoming message data.
        /// </summary>
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        /// <summary>
        /// Result keys read by OnMoved. The moved ids value is a list of (equipment id, pending log
        /// entry id, status id) tuples, unpacked there as Item1, Item2 and Item3.
        /// </summary>
        public const string MOVED_EQUIPMENT_IDS_KEY = "moved_equipment_ids";
        public const string IS_MAIN_STORAGE_KEY = "is_main_storage";
        public const string NEW_STORAGE_ID_KEY = "new_storage_id";
        public const string NEW_MASTER_STORAGE_ID_KEY = "new_master_storage_id";
        /// <summary>
        /// Inspections that have no Deleted value. Each equipment item receives the subset whose
        /// EquipmentId matches its Id.
        /// </summary>
        List<EquipmentInspection> _equipmentInspectionsList;
        /// <summary>
        /// Search texts for the two tabs. The constructor sets both to empty, and
        /// LoadStorageForDisplay calls ToLower on them directly, so they must not be null.
        /// </summary>
        string _mainSearchString, _projectSearchString;
        /// <summary>
        /// One-shot flag. Callbacks set it, and the ReloadUI getter clears it when it is read.
        /// </summary>
        bool _reloadUI;
        /// <summary>
        /// Shared preferences key that Reload writes an empty string to before reinitializing.
        /// </summary>
        private const string LAST_UPDATED_EQUIPMENT_LIST_KEY = "last_updated_equipment_list";
        /// <summary>
        /// Used by UpdateEquipmentForViewing and OnMoved to turn a StatusId into a status object.
        /// </summary>
        List<EquipmentStatus> _statuses;
        /// <summary>
        /// Full equipment list. It is passed to the viewing and move screens and changed in place
        /// by the callbacks below, so those screens and this list share the same item instances.
        /// </summary>
        List<EquipmentMinimal> _equipmentList;
        /// <summary>
        /// Flat, name-sorted lists that hold both root storages and their child storages, which are
        /// linked by ParentId. LoadStorageForDisplay loops over every entry, so a child storage
        /// also gets a display entry of its own.
        /// </summary>
        List<EquipmentStorage> _mainStorages, _projectStorages;
        /// <summary>
        /// Field lists that act as equipment types. An item's display Name and its sort order
        /// inside a section come from the matching entry's Name.
        /// </summary>
        List<EquipmentFieldList> _types;
        /// <summary>
        /// Rebuilt by LoadStorageForDisplay. Each holds one EquipmentListData per storage that
        /// passes that tab's search filter.
        /// </summary>
        List<EquipmentAdministrationListViewModel.EquipmentListData> _mainStoragesForDisplay;
        List<EquipmentAdministrationListViewModel.EquipmentListData> _projectStoragesForDisplay;
        /// <summary>
        /// Raised by the search setters after the matching tab's display list has been rebuilt.
        /// </summary>
        public event Action OnReloadMainStorages, OnReloadProjectStorages;

        #region User Texts
        /// <summary>
        /// Localized on every access through TextManager, in the "App.EquipmentAdministration"
        /// section.
        /// </summary>
        public static string TextMainStorages { get { return TextManager.Current.Get("App.EquipmentAdministration", "Locations"); } }
        public static string TextProjectStorages { get { return TextManager.Current.Get("App.EquipmentAdministration", "ProjectStorages"); } }
        public static string TextSearchForEquipment { get { return TextManager.Current.Get("App.EquipmentAdministration", "SearchForEquipment"); } }
        public static string TextCreate { get { return TextManager.Current.Get("App.EquipmentAdministration", "Create"); } }
        public static string TextMove { get { return TextManager.Current.Get("App.EquipmentAdministration", "Move"); } }
        public static string TextNoType { get { return TextManager.Current.Get("App.EquipmentAdministration", "NoType"); } }
        public static string TextEquipmentNotFound { get { return TextManager.Current.Get("App.EquipmentAdministration", "EquipmentNotFound"); } }
        public static string TextInspectionOverdue { get { return TextManager.Current.Get("App.EquipmentAdministration", "InspectionOverdue"); } }
        public static string TextUpcomingInspection { get { return TextManager.Current.Get("App.EquipmentAdministration", "UpcomingInspection"); } }
        public static string TextPendingSubmissionScheme { get { return TextManager.Current.Get("App.EquipmentAdministration", "PendingSubmissionScheme"); } }

        /// <summary>
        /// These labels come from EquipmentAdministrationHelper, so the create menu and other
        /// screens share the same wording.
        /// </summary>
        public static string TextCreateStorage => EquipmentAdministrationHelper.TextCreateStorage;
        public static string TextCreateExternalStorage => EquipmentAdministrationHelper.TextCreateExternalStorage;
        public static string TextCreateEquipment => EquipmentAdministrationHelper.TextCreateEquipment;
        public static string TextCreateMainStorage => EquipmentAdministrationHelper.TextCreateMainStorage;
        public static string TextCreateProjectStorage => EquipmentAdministrationHelper.TextCreateProjectStorage;
        #endregion

        #region Properties
        /// <summary>
        /// Show the Scan QR button
        /// </summary>
        public bool ShowQR { get { if (!Loaded) return false; return EquipmentAdministrationHelper.CurrentSettings.ShowQR; } }
        /// <summary>
        /// Show the Scan NFC button
        /// </summary>
        public bool ShowNFC { get { if (!Loaded) return false; return EquipmentAdministrationHelper.CurrentSettings.ShowNFC; } }

        /// <summary>
        /// Setting the value rebuilds only the main storages list, then notifies listeners. The
        /// project tab is left as it was.
        /// </summary>
        public string SearchStringMainStorages
        {
            get { return _mainSearchString; }
            set
            {
                _mainSearchString = value;
                LoadStorageForDisplay(true, false);
                OnReloadMainStorages?.Invoke();
            }
        }
        /// <summary>
        /// Same as the main search, but it rebuilds and notifies only the project tab.
        /// </summary>
        public string SearchStringProjectStorages
        {
            get { return _projectSearchString; }
            set
            {
                _projectSearchString = value;
                LoadStorageForDisplay(false, true);
                OnReloadProjectStorages?.Invoke();
            }
        }

        /// <summary>
        /// Show the scan for Submission button
        /// </summary>
        public bool SubmissionSchemesEnabled { get { return EquipmentAdministrationHelper.CurrentSettings.ShowSubmissionSchemes; } }

        /// <summary>
        /// CanCreateEquipment and CanCreateStorage decide which entries Initialize puts in the
        /// create menu.
        /// </summary>
        public bool CanCreateEquipment { get { return EquipmentAdministrationHelper.CurrentSettings.CanCreateEquipment; } }
        public bool CanCreateStorage { get { return EquipmentAdministrationHelper.CurrentSettings.CanCreateStorage; } }
        public bool CanEditEquipment { get { return EquipmentAdministrationHelper.CurrentSettings.CanEditEquipment; } }
        public bool CanInspectEquipment { get { return EquipmentAdministrationHelper.CurrentSettings.CanInspectEquipment; } }
        public bool CanAnswerSubmissionSchemes { get { return EquipmentAdministrationHelper.CurrentSettings.CanAnswerSubmissionSchemes; } }

        /// <summary>
        /// Bool to request a reload of the UI
        /// </summary>
        public bool ReloadUI
        {
            // Read-and-clear: the first read after a change returns true and resets the flag, and
            // later reads return false until another callback sets it. A polling view therefore
            // reloads once per change.
            get
            {
                bool value = _reloadUI;
                _reloadUI = false;
                return value;
            }
            private set
            {
                _reloadUI = value;
            }
        }

        /// <summary>
        /// Parallel arrays: CreateOptionStrings[i] is the label for CreateOptions[i]. With both
        /// permissions they are [CreateEquipment, CreateMainStorage]; with storage creation only,
        /// they are [CreateMainStorage].
        /// </summary>
        public CreateOption[] CreateOptions { get; private set; }
        public string[] CreateOptionStrings { get; private set; }

        /// <summary>
        /// Returns 0 before the first display build, when the list is still null.
        /// </summary>
        public int MainStoragesCount { get { return _mainStoragesForDisplay?.Count ?? 0; } }
        public List<EquipmentListData> MainStorages { get { return _mainStoragesForDisplay; } }
        public int ProjectStoragesCount { get { return _projectStoragesForDisplay?.Count ?? 0; } }
        public List<EquipmentListData> ProjectStorages { get { return _projectStoragesForDisplay; } }
        #endregion

        /// <summary>
        /// Loaded stays false until one of the two Initialize branches completes.
        /// </summary>
        public EquipmentAdministrationListViewModel()
        {
            Loaded = false;
            _mainSearchString = "";
            _projectSearchString = "";
        }

        /// <summary>
        /// Returns the alert text, the alert color, and whether a submission marker should also be
        /// shown. The priority is overdue, then close, then pending submission, then nothing. An
        /// overdue item with a submission gives (overdue text, newline, date, Red, true). An item
        /// with only a submission gives (pending text, BarOrange from resources, false), because
        /// the submission is already the main alert. The dated branches read the deadline with
        /// .Value, so the helper must return a date whenever the overdue or close flag is set.
        /// </summary>
        public static (string, Android.Graphics.Color, bool) AlertColorAndTextForEquipment(Context context, EquipmentMinimal equipment)
        {
            if (equipment.InspectionIsOverdue)
            {
                var date = EquipmentAdministrationHelper.GetLastInspectedDeadline(equipment, true);
                var dateString = date.Value.ToString("dd-MM-yyyy");
                return (TextInspectionOverdue + "\n" + dateString, Android.Graphics.Color.Red, equipment.HasSubmission);
            }
            else if (equipment.InspectionIsClose)
                return (TextUpcomingInspection + "\n" + EquipmentAdministrationHelper.GetLastInspectedDeadline(equipment, true).Value.ToString("dd - MM - yyy"), Android.Graphics.Color.Orange, equipment.HasSubmission);
            else if (equipment.HasSubmission)
                return (TextPendingSubmissionScheme, new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.BarOrange)), false);
            else
                return ("", Android.Graphics.Color.Transparent, false);
        }
        /// <summary>
        /// Writes an empty string under the last-updated key in private shared preferences, then
        /// runs Initialize and returns its result. Apply updates the in-memory preferences at once
        /// and writes to disk in the background.
        /// </summary>
        public async Task<bool> Reload()
        {
            //clear the last updated field
            var prefs = Android.App.Application.Context.GetSharedPreferences("Melrotia", FileCreationMode.Private);
            var editor = prefs.Edit();
            editor.PutString(LAST_UPDATED_EQUIPMENT_LIST_KEY, "");
            editor.Apply();
            return await Initialize();
        }
        /// <summary>
        /// Returns Loaded. If the online fetch returns null, nothing is changed and Loaded keeps
        /// its earlier value, which is false on a first call.
        /// </summary>
        public async override Task<bool> Initialize()
        {
            var lastUpdateFromPrefs = "";
            DateTime? lastUpdate = null;
            if (!string.IsNullOrWhiteSpace(lastUpdateFromPrefs))
            {
                if (DateTime.TryParse(lastUpdateFromPrefs, out DateTime lastUpdateDate))
                    lastUpdate = lastUpdateDate;
            }

            // Offline: everything comes from the local store through ProductManager. Storages are
            // sorted by name here so later lookups and lists follow name order.
            if (!NetworkManager.IsConnected)
            {
                EquipmentAdministrationHelper.CurrentSettings = ProductManager.Current.GetEquipmentAdministrationSettings();
                _mainStorages = await ProductManager.Current.GetEquipmentStorages(true);
                _mainStorages = _mainStorages.OrderBy(x => x.Name).ToList();
                _projectStorages = await ProductManager.Current.GetEquipmentStorages(false);
                _projectStorages = _projectStorages.OrderBy(x => x.Name).ToList();
                _equipmentList = await ProductManager.Current.GetAllAdministrationEquipment();
                _equipmentInspectionsList = await ProductManager.Current.GetAllEquipmentInspections();
                // Deleted inspections are removed before they are attached to equipment, so alert
                // flags are computed only from live inspections.
                _equipmentInspectionsList.RemoveAll(x => x.Deleted != null);
                _statuses = await ProductManager.Current.GetAllEquipmentStatusesAsync();
                _types = await ProductManager.Current.GetAllFieldListsAsync();
                // This must run after _statuses and _types are loaded, because
                // UpdateEquipmentForViewing reads both. The Where lambda captures i, but ToList
                // runs it right away, so it always sees the current index.
                for (int i = 0; i < _equipmentList.Count; ++i)
                {
                    var equipment = _equipmentList[i];
                    equipment.EquipmentInspections = _equipmentInspectionsList.Where(x => x.EquipmentId == _equipmentList[i].Id).ToList();
                    UpdateEquipmentForViewing(equipment);
                }
                // Runs after the enrichment loop, so the display lists and their counts see the
                // final names and inspection flags.
                LoadStorageForDisplay(true, true);

                // The create menu holds only the options the current settings allow, in a fixed
                // order: equipment, then storage.
                var createOptionsList = new List<CreateOption>();
                var createOptionsStringsList = new List<string>();
                if (CanCreateEquipment)
                {
                    createOptionsList.Add(CreateOption.CreateEquipment);
                    createOptionsStringsList.Add(TextCreateEquipment);
                }
                if (CanCreateStorage)
                {
                    createOptionsList.Add(CreateOption.CreateMainStorage);
                    createOptionsStringsList.Add(TextCreateStorage);
                }
                CreateOptions = createOptionsList.ToArray();
                CreateOptionStrings = createOptionsStringsList.ToArray();
                Loaded = true;
            }
            else
            {
                // Online: the helper's response replaces the settings and is written to the local
                // store before the lists are read back.
                var equipmentStorageRoot = await EquipmentAdministrationHelper.GetStorages(lastUpdate);
                if (equipmentStorageRoot != null)
                {
                    EquipmentAdministrationHelper.CurrentSettings = equipmentStorageRoot.Settings;

                    // The save results are not used. Equipment is saved first, and field lists are
                    // saved on a worker thread through Task.Run and awaited, so the reads below
                    // see the new data.
                    var resultEquipment = ProductManager.Current.SaveAdministrationEquipment(equipmentStorageRoot.AllEquipment);
                    var resultFieldLists = await Task.Run(() => { return ProductManager.Current.SaveEquipmentFieldLists(equipmentStorageRoot.FieldLists); });
                    ProductManager.Current.SaveAllEquipmentInspections(equipmentStorageRoot.AllEquipmentInspections, true);
                    // Statuses are saved only when the response carries them. Otherwise the
                    // locally stored statuses read below are still used.
                    if (equipmentStorageRoot.Statuses != null)
                        await ProductManager.Current.SaveEquipmentStatusesAsync(equipmentStorageRoot.Statuses);
                    // Null storage lists from the response become empty lists, so
                    // LoadStorageForDisplay and the lookups can always loop over them.
                    _mainStorages = equipmentStorageRoot.MainStorage?.OrderBy(x => x.Name).ToList() ?? new List<EquipmentStorage>();
                    _projectStorages = equipmentStorageRoot.ProjectStorage?.OrderBy(x => x.Name).ToList() ?? new List<EquipmentStorage>();
                    // Only non-empty storage lists are saved, once per kind, with the flag telling
                    // main apart from project.
                    if (equipmentStorageRoot.MainStorage != null && equipmentStorageRoot.MainStorage.Count > 0)
                    {
                        ProductManager.Current.SaveEquipmentStorages(equipmentStorageRoot.MainStorage, true);
                    }
                    if (equipmentStorageRoot.ProjectStorage != null && equipmentStorageRoot.ProjectStorage.Count > 0)
                    {
                        ProductManager.Current.SaveEquipmentStorages(equipmentStorageRoot.ProjectStorage, false);
                    }
                    // Equipment, inspections, statuses and field lists are read back from the
                    // local store rather than taken straight from the response, then enriched the
                    // same way as in the offline branch.
                    _equipmentList = await ProductManager.Current.GetAllAdministrationEquipment();
                    _equipmentInspectionsList = await ProductManager.Current.GetAllEquipmentInspections();
                    _equipmentInspectionsList.RemoveAll(x => x.Deleted != null);
                    _statuses = await ProductManager.Current.GetAllEquipmentStatusesAsync();
                    _types = await ProductManager.Current.GetAllFieldListsAsync();
                    for (int i = 0; i < _equipmentList.Count; ++i)
                    {
                        var equipment = _equipmentList[i];
                        equipment.EquipmentInspections = _equipmentInspectionsList.Where(x => x.EquipmentId == _equipmentList[i].Id).ToList();
                        UpdateEquipmentForViewing(equipment);
                    }
                    LoadStorageForDisplay(true, true);

                    var createOptionsList = new List<CreateOption>();
                    var createOptionsStringsList = new List<string>();
                    if (CanCreateEquipment)
                    {
                        createOptionsList.Add(CreateOption.CreateEquipment);
                        createOptionsStringsList.Add(TextCreateEquipment);
                    }
                    if (CanCreateStorage)
                    {
                        createOptionsList.Add(CreateOption.CreateMainStorage);
                        createOptionsStringsList.Add(TextCreateStorage);
                    }
                    CreateOptions = createOptionsList.ToArray();
                    CreateOptionStrings = createOptionsStringsList.ToArray();
                    Loaded = true;
                }
            }
            return Loaded;
        }
        /// <summary>
        /// Keeps only EquipmentMinimal cells, which drops any earlier section headers. It sorts
        /// them by StorageName, then type name, then Name, and inserts an EquipmentSection before
        /// each new non-null StorageName. For A and B in "Shelf 1", C in "Shelf 2" and D with a
        /// null name, the result is D, [Shelf 1], A, B, [Shelf 2], C, because the default string
        /// ordering puts null first.
        /// </summary>
        private List<IEquipmentCell> GetCellsForStorage(List<IEquipmentCell> equipment)
        {
            List<IEquipmentCell> returnList = new List<IEquipmentCell>();

            string lastStorage = "";
            foreach (var item in equipment.Where(x => x is EquipmentMinimal).Select(x => x as EquipmentMinimal).OrderBy(x => x.StorageName).ThenBy(x => _types.FirstOrDefault(y => y.Id == x.EquipmentFieldListId)?.Name).ThenBy(x => x.Name))
            {
                // lastStorage starts as "", so items with an empty or null StorageName never get a
                // header and appear before the first section.
                if (!lastStorage.Equals(item.StorageName) && item.StorageName != null)
                {
                    returnList.Add(new EquipmentSection { SectionName = item.StorageName, StorageId = item.StorageId });
                    lastStorage = item.StorageName;
                }
                returnList.Add(item);
            }

            return returnList;
        }
        /// <summary>
        /// Rebuilds one or both display lists from the flat storage and equipment lists. It also
        /// changes the shared objects: it resets and refills each storage's Children, clears
        /// OnProject on main-storage equipment, and sets StorageName on equipment held in main
        /// child storages.
        /// </summary>
        private void LoadStorageForDisplay(bool reloadMainStorages, bool reloadProjectStorages)
        {
            if (reloadMainStorages)
            {
                _mainStoragesForDisplay = new List<EquipmentListData>();

                //load all equipment based on parents
                foreach (var storage in _mainStorages.OrderBy(x => x.Name))
                {
                    // Children is rebuilt here on every pass. GetStorage searches these lists, so
                    // lookups of child storages depend on this having run.
                    storage.Children = new List<EquipmentStorage>();
                    EquipmentListData data = new EquipmentListData();
                    data.Id = storage.Id;
                    data.Name = storage.Name;
                    data.Equipment = new List<IEquipmentCell>();
                    data.ResponsibleUserIds = new List<int>();
                    if (storage.ResponsibleUserIds != null)
                        data.ResponsibleUserIds.AddRange(storage.ResponsibleUserIds);
                    // Matching ignores case because both sides are lowered with ToLower before
                    // Contains.
                    var loweredSearchString = _mainSearchString.ToLower();
                    // When the storage name matches, all equipment in its child storages is added
                    // with no per-item filter. So is equipment whose StorageId is this storage's
                    // Id or its ParentId.
                    if (!string.IsNullOrWhiteSpace(loweredSearchString) && !string.IsNullOrWhiteSpace(storage.Name) && storage.Name.ToLower().Contains(loweredSearchString))
                    {
                        foreach (var child in _mainStorages.Where(x => x.ParentId == storage.Id))
                        {
                            foreach (var power in _equipmentList.Where(x => x.StorageId == child.Id || x.StorageId == child.ParentId))
                            {
                                if (!data.Equipment.Contains(power))
                                    data.Equipment.Add(power);
                            }
                        }
                        foreach (var power in _equipmentList.Where(x => x.StorageId == storage.Id || x.StorageId == storage.ParentId))
                        {
                            if (!data.Equipment.Contains(power))
                                data.Equipment.Add(power);
                        }
                    }

                    // Direct equipment is added only if its Name or any field value contains the
                    // search text. A null Name is first replaced with "". The Contains checks keep
                    // out items already added by the name-match block above.
                    foreach (var power in _equipmentList.Where(x => x.StorageId == storage.Id))
                    {
                        power.OnProject = false;
                        if (power.Name == null)
                            power.Name = "";
                        if (!string.IsNullOrWhiteSpace(loweredSearchString))
                        {
                            if (!(power.Name.ToLower().Contains(loweredSearchString)))
                            {
                                if (!power.FieldValues.Any(x => x.Value.ToLower().Contains(loweredSearchString)))
                                    continue;
                            }
                            if (!data.Equipment.Contains(power))
                                data.Equipment.Add(power);
                        }
                        else if (!data.Equipment.Contains(power))
                            data.Equipment.Add(power);
                    }

                    // Each child storage is linked into Children, and its responsible users are
                    // added to the parent entry's list, so the entry shows users from the whole
                    // subtree.
                    foreach (var child in _mainStorages.Where(x => x.ParentId == storage.Id))
                    {
                        storage.Children.Add(child);
                        if (child.ResponsibleUserIds != null)
                            data.ResponsibleUserIds.AddRange(child.ResponsibleUserIds);
                        foreach (var power in _equipmentList.Where(x => x.StorageId == child.Id))
                        {
                            // Equipment in a child storage gets the child's name as StorageName,
                            // which GetCellsForStorage uses as its section header. Direct
                            // equipment keeps whatever StorageName it already had.
                            power.StorageName = child.Name;
                            power.OnProject = false;
                            if (power.Name == null)
                                power.Name = "";
                            if (!string.IsNullOrWhiteSpace(loweredSearchString))
                            {
                                if (!(power.Name.ToLower().Contains(loweredSearchString)))
                                {
                                    if (!power.FieldValues.Any(x => x.Value.ToLower().Contains(loweredSearchString)))
                                        continue;
                                }
                                if (!data.Equipment.Contains(power))
                                    data.Equipment.Add(power);
                            }
                            else if (!data.Equipment.Contains(power))
                                data.Equipment.Add(power);
                        }
                    }

                    // A storage is listed when there is no search, or when something matched. With
                    // the search "drill" and a storage "Van" holding no match, Van is left out;
                    // with no search, empty storages are still listed.
                    if (string.IsNullOrWhiteSpace(_mainSearchString) || data.Equipment.Count > 0)
                    {
                        // Counts are taken after grouping and cover only EquipmentMinimal cells,
                        // so section headers are never counted.
                        data.Equipment = GetCellsForStorage(data.Equipment);
                        var realEquipment = data.Equipment.Where(x => x is EquipmentMinimal).Select(x => x as EquipmentMinimal);
                        data.InspectionCloseCount = realEquipment.Sum(x => x.InspectionIsClose ? 1 : 0);
                        data.InspectionOverdueCount = realEquipment.Sum(x => x.InspectionIsOverdue ? 1 : 0);
                        data.SubmissionCount = realEquipment.Sum(x => x.HasSubmission ? 1 : 0);
                        _mainStoragesForDisplay.Add(data);
                    }
                }
            }

            // Project storages filter differently. Direct equipment is always included, and the
            // search decides only whether the storage is listed and whether child equipment is
            // pulled in.
            if (reloadProjectStorages)
            {
                _projectStoragesForDisplay = new List<EquipmentListData>();
                
                // Declared outside the loop but reset for every storage at the assignment below,
                // so one storage's match never carries over to the next.
                bool hasFoundSearchStringInProjectStorage = false;

                foreach (var storage in _projectStorages.OrderBy(x => x.Name))
                {
                    storage.Children = new List<EquipmentStorage>();
                    EquipmentListData data = new EquipmentListData();
                    data.Id = storage.Id;
                    data.Name = storage.Name;
                    data.Equipment = new List<IEquipmentCell>();
                    // Project storages start with all their direct equipment. A name match below
                    // adds the matching child storage's equipment.
                    data.Equipment.AddRange(_equipmentList.Where(x => x.StorageId == storage.Id));
                    data.ResponsibleUserIds = new List<int>();
                    if (storage.ResponsibleUserIds != null)
                        data.ResponsibleUserIds.AddRange(storage.ResponsibleUserIds);

                    string loweredSearchString = _projectSearchString.ToLower();
                    // True when the search is empty or the storage's own name contains it.
                    hasFoundSearchStringInProjectStorage = string.IsNullOrEmpty(loweredSearchString) || (!string.IsNullOrWhiteSpace(storage.Name) && storage.Name.ToLower().Contains(loweredSearchString));

                    foreach (var child in _projectStorages.Where(x => x.ParentId == storage.Id))
                    {
                        storage.Children.Add(child);
                        if (child.ResponsibleUserIds != null)
                            data.ResponsibleUserIds.AddRange(child.ResponsibleUserIds);
                        // Child equipment enters a project entry only when a search is active and
                        // either the child's or the parent's name matches. With no search, project
                        // P lists only its direct equipment, and each child appears under its own
                        // entry.
                        if (!string.IsNullOrWhiteSpace(loweredSearchString) && !string.IsNullOrWhiteSpace(child.Name))
                        {
                            if (child.Name.ToLower().Contains(loweredSearchString) || storage.Name.ToLower().Contains(loweredSearchString))
                            {
                                hasFoundSearchStringInProjectStorage = true;
                                foreach (var power in _equipmentList.Where(x => x.StorageId == child.Id))
                                {
                                    if (!data.Equipment.Contains(power))
                                        data.Equipment.Add(power);
                                }
                            }
                        }
                    }

                    // A project storage is listed when there is no search, or when its own name or
                    // one of its children's names matched.
                    if (string.IsNullOrWhiteSpace(_projectSearchString) || hasFoundSearchStringInProjectStorage)
                    {
                        data.Equipment = GetCellsForStorage(data.Equipment);
                        var realEquipment = data.Equipment.Where(x => x is EquipmentMinimal).Select(x => x as EquipmentMinimal);
                        data.InspectionCloseCount = realEquipment.Sum(x => x.InspectionIsClose ? 1 : 0);
                        data.InspectionOverdueCount = realEquipment.Sum(x => x.InspectionIsOverdue ? 1 : 0);
                        data.SubmissionCount = realEquipment.Sum(x => x.HasSubmission ? 1 : 0);
                        _projectStoragesForDisplay.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// Returns (storage, master, origin, origin parent), each looked up in main storages first
        /// and then in project storages. The master is looked up only when MasterStorageId differs
        /// from StorageId. The origin pair is looked up only when OriginStorageId is not 0.
        /// Anything not found stays null.
        /// </summary>
        private (EquipmentStorage, EquipmentStorage, EquipmentStorage, EquipmentStorage) GetStoragesForViewing(EquipmentMinimal equipment)
        {
            var storage = GetMainStorage(equipment.StorageId);
            if (storage == null)
                storage = GetProjectStorage(equipment.StorageId);
            EquipmentStorage masterStorage = null;
            if (equipment.MasterStorageId != equipment.StorageId)
                masterStorage = GetMainStorage(equipment.MasterStorageId);
            if (masterStorage == null && equipment.MasterStorageId != equipment.StorageId)
                masterStorage = GetProjectStorage(equipment.MasterStorageId);

            EquipmentStorage originStorage = null;
            EquipmentStorage masterOriginStorage = null;
            if (equipment.OriginStorageId != 0)
            {
                originStorage = GetMainStorage(equipment.OriginStorageId);
                if (originStorage == null)
                    originStorage = GetProjectStorage(equipment.OriginStorageId);

                if (originStorage != null)
                {
                    // The origin's parent is looked up only when its ParentId differs from the
                    // origin's own id.
                    if (originStorage.ParentId != equipment.OriginStorageId)
                        masterOriginStorage = GetMainStorage(originStorage.ParentId);
                    if (masterOriginStorage == null && originStorage.ParentId != equipment.OriginStorageId)
                        masterOriginStorage = GetProjectStorage(originStorage.ParentId);
                }
            }

            return (storage, masterStorage, originStorage, masterOriginStorage);
        }

        /// <summary>
        /// Returns DoNothing when no equipment in the list has this id.
        /// </summary>
        public async Task<ActionType> SelectEquipmentById(int id)
        {
            var selected = _equipmentList.FirstOrDefault(x => x.Id == id);
            if (selected != null)
            {
                (var storage, var masterStorage, var originStorage, var masterOriginStorage) = GetStoragesForViewing(selected);
                return await SelectEquipment(selected, storage, masterStorage, originStorage, masterOriginStorage);
            }
            return ActionType.DoNothing;
        }

        /// <summary>
        /// section indexes the current main display list and row indexes its cells. Header rows are
        /// EquipmentSection, not EquipmentMinimal, so tapping one returns DoNothing. Indices
        /// outside the current lists throw.
        /// </summary>
        public async Task<ActionType> SelectInStorageEquipment(int section, int row)
        {
            var item = MainStorages[section].Equipment[row];
            if (item is EquipmentMinimal)
            {
                var selected = item as EquipmentMinimal;
                (var storage, var masterStorage, var originStorage, var masterOriginStorage) = GetStoragesForViewing(selected);
                return await SelectEquipment(selected, storage, masterStorage, originStorage, masterOriginStorage);
            }
            return ActionType.DoNothing;
        }

        /// <summary>
        /// Same as the in-storage selection, but it reads from the project display list.
        /// </summary>
        public async Task<ActionType> SelectOnProjectEquipment(int section, int row)
        {
            var item = ProjectStorages[section].Equipment[row];
            if (item is EquipmentMinimal)
            {
                var selected = item as EquipmentMinimal;
                (var storage, var masterStorage, var originStorage, var masterOriginStorage) = GetStoragesForViewing(selected);
                return await SelectEquipment(selected, storage, masterStorage, originStorage, masterOriginStorage);
            }
            return ActionType.DoNothing;
        }

        /// <summary>
        /// Finds the storage by id in the flat list, so child storages are found too. It sends only
        /// that storage's own responsible users. It returns true only when a message with at least
        /// one user id was sent.
        /// </summary>
        public bool ShowStorageResponsiblesById(int id, StorageType type)
        {
            EquipmentStorage storage = null;
            int[] userIds = null;
            if (type == StorageType.Main)
            {
                storage = _mainStorages.FirstOrDefault(x => x.Id == id);
            }
            else
            {
                storage = _projectStorages.FirstOrDefault(x => x.Id == id);
            }
            if (storage != null)
            {
                userIds = storage.ResponsibleUserIds?.ToArray();
                if (userIds != null && userIds.Length > 0)
                {
                    ViewModelMessageController
                        .ConstructMessage(typeof(EquipmentAdministrationStorageManagerViewModel))
                        .Add(EquipmentAdministrationStorageManagerViewModel.USER_IDS_KEY, userIds)
                        .Send();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Unlike the lookup by id, this uses the display entry's list, which also holds users
        /// merged from child storages. That list is always created by LoadStorageForDisplay, so it
        /// is non-null for any built entry.
        /// </summary>
        public bool ShowStorageResponsibles(int index, StorageType type)
        {
            EquipmentListData listData = null;
            int[] userIds = null;
            if (type == StorageType.Main)
            {
                listData = _mainStoragesForDisplay[index];
            }
            else
            {
                listData = _projectStoragesForDisplay[index];
            }
            userIds = listData.ResponsibleUserIds?.ToArray();
            if (userIds != null && userIds.Length > 0)
            {
                ViewModelMessageController
                    .ConstructMessage(typeof(EquipmentAdministrationStorageManagerViewModel))
                    .Add(EquipmentAdministrationStorageManagerViewModel.USER_IDS_KEY, userIds)
                    .Send();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches the code exactly and case-sensitively against every field value, and the first
        /// item in list order wins. Returns NotFound when nothing matches.
        /// </summary>
        public async Task<ActionType> FindEquipment(string code)
        {
            var selected = _equipmentList.FirstOrDefault(x => x.FieldValues.Any(y => y.Value.Equals(code)));
            if (selected != null)
            {
                (var storage, var masterStorage, var originStorage, var masterOriginStorage) = GetStoragesForViewing(selected);
                return await SelectEquipment(selected, storage, masterStorage, originStorage, masterOriginStorage);
            }
            return selected == null ? ActionType.NotFound : ActionType.GoToEquipment;
        }

        /// <summary>
        /// Fetches metadata, opens the viewing screen, then registers the result callbacks. The
        /// storage name is shown as "Master -&gt;\nStorage" when a master is known. storage.Name is
        /// read directly, so the item's StorageId must resolve. Only root main storages (ParentId
        /// 0) and project storages with ProjectId &lt;= 0 are passed as choices.
        /// </summary>
        private async Task<ActionType> SelectEquipment(EquipmentMinimal equipment, EquipmentStorage storage, EquipmentStorage masterStorage, EquipmentStorage originStorage, EquipmentStorage masterOriginStorage)
        {
            var metadata = await EquipmentAdministrationHelper.GetMetaData(equipment.Id);
            var originButtonName = "";
            if (originStorage != null)
                originButtonName = masterOriginStorage != null ? masterOriginStorage.Name + " ->\n" + originStorage.Name : originStorage.Name;
            ViewModelMessageController
                .ConstructMessage(typeof(EquipmentAdministrationViewingViewModel))
                .Add("equipment", equipment)
                .Add("equipment_list", _equipmentList)
                .Add("storage", storage)
                .Add("storage_name", masterStorage != null ? masterStorage.Name + " ->\n" + storage.Name : storage.Name)
                .Add("origin_storage_name", originButtonName)
                .Add("main_storage", _mainStorages.Where(x => x.ParentId == 0).ToList())
                .Add("project_storage", _projectStorages.Where(x => x.ProjectId <= 0).ToList())
                .Add("metadata", metadata)
                .Add("log_entry_pending_id", equipment.MissingSchemeResponseOnLogEntryId)
                .Send();
            // Callbacks are registered after Send. A finished move and a status change both go to
            // OnMoved, which reads the moved-ids keys from the result.
            ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel), SelectEquipmentStorageViewModel.ActionType.Finish, OnMoved);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.StatusChanged, OnMoved);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.Inspected, OnInspected);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.StorageAdded, OnStorageAdded);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.EquipmentDeleted, OnEquipmentDeleted);

            return ActionType.GoToEquipment;
        }

        /// <summary>
        /// Adds the storage to the list for its Type if its Id is not already there, then rebuilds
        /// only that tab. The storage is appended unsorted, but LoadStorageForDisplay orders by
        /// Name, so the tab still shows it in name order.
        /// </summary>
        private bool OnStorageAdded(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {
                // A successful result must carry "new_storage", because its Type is read right
                // away.
                var storage = result.GetDataForKey("new_storage", default(EquipmentStorage));
                if (storage.Type == StorageType.Main)
                {
                    if (_mainStorages.Count(x => x.Id == storage.Id) == 0)
                    {
                        _mainStorages.Add(storage);
                    }
                    LoadStorageForDisplay(true, false);
                }
                else
                {
                    if (_projectStorages.Count(x => x.Id == storage.Id) == 0)
                    {
                        _projectStorages.Add(storage);
                    }
                    LoadStorageForDisplay(false, true);
                }
                ReloadUI = true;
            }

            // Returns true only when the result came from SelectEquipmentStorageViewModel, and
            // false for every other origin.
            switch (result.OriginType.Name)
            {
                case nameof(SelectEquipmentStorageViewModel):
                    return true;
                case nameof(EquipmentAdministrationViewingViewModel):
                case nameof(EquipmentAdministrationCreationViewModel):
                default:
                    return false;
            }
        }

        /// <summary>
        /// Removes the first item whose Id matches and rebuilds both tabs. A missing key gives 0,
        /// which matches nothing, so no change is made. Returns true whether or not the result
        /// succeeded.
        /// </summary>
        private bool OnEquipmentDeleted(ViewModelMessageController.ViewModelResult result)
        {
            var deletedId = result.GetDataForKey("deleted_equipment_id", 0);
            for (int i = 0; i < _equipmentList.Count; i++)
            {
                var equipment = _equipmentList[i];
                if (equipment.Id == deletedId)
                {
                    _equipmentList.RemoveAt(i);

                    LoadStorageForDisplay(true, true);
                    ReloadUI = true;
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the storage picker in bulk mode at the root, passing the full equipment list as
        /// both the items to move and the reference list. It then listens for moves reported by the
        /// scan screen, status changes and storages added in the picker.
        /// </summary>
        public void MovePressed()
        {
            ViewModelMessageController
                .ConstructMessage(typeof(SelectEquipmentStorageViewModel))
                .Add("is_bulk", true)
                .Add("equipment", _equipmentList)
                .Add("equipment_list", _equipmentList)
                .Add("main_storage", _mainStorages.Where(x => x.ParentId == 0).ToList())
                .Add("project_storage", _projectStorages.Where(x => x.ProjectId <= 0).ToList())
                .Add("is_root", true)
                .Send();
            ViewModelMessageController.AddCallback(typeof(EquipmentScanViewModel), EquipmentScanViewModel.ActionType.Moved, OnMoved);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.StatusChanged, OnMoved);
            ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel), SelectEquipmentStorageViewModel.ActionType.StorageAdded, OnStorageAdded);
        }

        /// <summary>
        /// Overwrites Name with the type name: TextNoType when EquipmentFieldListId is 0, or null
        /// when no field list matches. Status is replaced only when StatusId is not 0, otherwise it
        /// keeps its previous value. The inspection and submission flags are recomputed first by
        /// the helper.
        /// </summary>
        private void UpdateEquipmentForViewing(EquipmentMinimal equipment)
        {
            EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(equipment);
            if (equipment.EquipmentFieldListId == 0)
                equipment.Name = TextNoType;
            else
                equipment.Name = _types.FirstOrDefault(x => x.Id == equipment.EquipmentFieldListId)?.Name;
            if (equipment.StatusId != 0)
                equipment.Status = _statuses.FirstOrDefault(x => x.Id == equipment.StatusId);
        }

        /// <summary>
        /// The created item is enriched before it is added, so its name and status are ready when
        /// both tabs are rebuilt.
        /// </summary>
        private bool OnEquipmentCreated(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {
                var equipment = result.GetDataForKey<EquipmentMinimal>("created_equipment");
                UpdateEquipmentForViewing(equipment);
                _equipmentList.Add(equipment);
                LoadStorageForDisplay(true, true);
                ReloadUI = true;
            }
            return true;
        }

        /// <summary>
        /// Unlike the viewing screen, the creation screen receives the full flat storage lists,
        /// child storages included.
        /// </summary>
        public void CreatePressed()
        {
            ViewModelMessageController
                .ConstructMessage(typeof(EquipmentAdministrationCreationViewModel))
                .Add("main_storages", _mainStorages)
                .Add("project_storages", _projectStorages)
                .Send();
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.Saved, OnEquipmentCreated);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreationViewModel), EquipmentAdministrationCreationViewModel.ActionType.StorageAdded, OnStorageAdded);
        }

        /// <summary>
        /// Finds main storages at the top level or one level down in Children.
        /// </summary>
        private EquipmentStorage GetMainStorage(int id)
        {
            return GetStorage(id, _mainStorages);
        }

        private EquipmentStorage GetProjectMasterStorage(int id)
        {
            foreach (var storage in _projectStorages)
            {
                if (storage.Id == id)
                    return storage;
            }
            return null;
        }
        private EquipmentStorage GetProjectStorage(int id)
        {
            return GetStorage(id, _projectStorages);
        }

        /// <summary>
        /// Scans list in order and returns the first storage whose Id matches. Otherwise it checks
        /// that storage's Children one level deep. With ignoreRoot set, only Children are matched.
        /// Returns null when nothing matches.
        /// </summary>
        private EquipmentStorage GetStorage(int id, List<EquipmentStorage> list, bool ignoreRoot = false)
        {
            foreach (var storage in list)
            {
                if (!ignoreRoot && storage.Id == id)
                    return storage;
                else if (storage.Children != null)
                {
                    foreach (var child in storage.Children)
                    {
                        if (child.Id == id)
                            return child;
                    }
                }
            }
            return null;
        }

        #region CreateOption

        /// <summary>
        /// Starts the chosen create flow and tells the view what happened. Any option other than
        /// equipment or main storage returns DoNothing without navigating.
        /// </summary>
        public ActionType SelectCreateOption(CreateOption option)
        {
            switch (option)
            {
                case CreateOption.CreateEquipment:
                    CreatePressed();
                    return ActionType.CreateEquipment;
                case CreateOption.CreateMainStorage:
                    CreateStorage(StorageType.Main);
                    return ActionType.CreateMainStorage;
                default:
                    return ActionType.DoNothing;
            }
        }

        /// <summary>
        /// The bounds check uses CreateOptionStrings, which is valid because Initialize builds both
        /// arrays with the same length.
        /// </summary>
        public ActionType SelectCreateOptionByIndex(int index)
        {
            if (index >= 0 && index < CreateOptionStrings.Length)
            {
                var option = CreateOptions[index];
                return SelectCreateOption(option);
            }
            return ActionType.DoNothing;
        }

        /// <summary>
        /// Opens the storage creation screen for the given type and handles a successful save in
        /// OnStorageCreated.
        /// </summary>
        private void CreateStorage(StorageType storageType)
        {
            ViewModelMessageController.ConstructMessage(typeof(EquipmentAdministrationCreateStorageViewModel))
                                      .Add("type", storageType)
                                      .Send();
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreateStorageViewModel), EquipmentAdministrationCreateStorageViewModel.ActionType.Saved, OnStorageCreated);
        }

        /// <summary>
        /// Builds a storage from the result's id, name and status ids, with type defaulting to Main
        /// when the key is missing. It adds it, re-sorts that list by Name and rebuilds only the
        /// affected tab. For type Project this calls LoadStorageForDisplay(false, true).
        /// </summary>
        private bool OnStorageCreated(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {
                var id = result.GetDataForKey("id", 0);
                var type = result.GetDataForKey("type", StorageType.Main);
                var name = result.GetDataForKey("name", default(string));
                var statusIds = result.GetDataForKey("status_ids", default(List<int>));
                var storage = new EquipmentStorage { Id = id, Name = name, StatusIds = statusIds };
                storage.Type = type;
                if (type == StorageType.Main)
                {
                    _mainStorages.Add(storage);
                    _mainStorages = _mainStorages.OrderBy(x => x.Name).ToList();
                }
                else
                {
                    _projectStorages.Add(storage);
                    _projectStorages = _projectStorages.OrderBy(x => x.Name).ToList();
                }

                LoadStorageForDisplay(type == StorageType.Main, type == StorageType.Project);

                ReloadUI = true;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Returns the status name and color string as stored, or an empty pair when the item has
        /// no status.
        /// </summary>
        public (string, string) StatusDataForEquipment(EquipmentMinimal equipment)
        {
            if (equipment.Status == null)
                return ("", "");
            return (equipment.Status.Name, equipment.Status.Color);
        }

        /// <summary>
        /// Rebuilds both tabs from the existing in-memory objects without reading data again, so
        /// the counts reflect whatever flags those shared objects now hold. Returns false.
        /// </summary>
        private bool OnInspected(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {
                LoadStorageForDisplay(true, true);
                ReloadUI = true;
            }
            return false;
        }

        /// <summary>
        /// Each tuple updates the item's status, its pending log entry id and its inspection and
        /// submission flags. Storage fields change only when the new storage id is not 0. With ids
        /// [(12, 0, 3)], main true, new 40 and master 7, item 12 gets StorageId 40, StatusId 3,
        /// OnProject false, the name of storage 40 and MasterStorageId 7. If the new storage id
        /// equals the master id, StorageName becomes "", so the item has no section header under
        /// its master.
        /// </summary>
        private bool OnMoved(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {

                var ids = result.GetDataForKey<List<(int, int, int)>>(MOVED_EQUIPMENT_IDS_KEY);

                bool isMainStorage = result.GetDataForKey<bool>(IS_MAIN_STORAGE_KEY);

                int newStorageId = result.GetDataForKey<int>(NEW_STORAGE_ID_KEY);
                int newMasterStorageId = result.GetDataForKey(NEW_MASTER_STORAGE_ID_KEY, defaultValue: 0);
                if (ids != null)
                {
                    for (int i = 0; i < ids.Count; i++)
                    {
                        // Each tuple's Item1 must match an item in the list, because the lookup
                        // result is used without a null check.
                        var index = _equipmentList.FirstOrDefault(x => x.Id == ids[i].Item1);
                        index.StorageId = newStorageId;
                        index.StatusId = ids[i].Item3;
                        index.Status = _statuses.FirstOrDefault(x => x.Id == ids[i].Item3);

                        if (newStorageId != 0)
                        {
                            index.OnProject = !isMainStorage;
                            if (newStorageId == newMasterStorageId)
                                index.StorageName = "";
                            else
                            {
                                EquipmentStorage storage = null;
                                if (isMainStorage)
                                {
                                    storage = GetMainStorage(newStorageId);
                                }
                                else
                                {
                                    // Project storages are searched with GetStorage directly,
                                    // which checks both top-level ids and Children.
                                    storage = GetStorage(newStorageId, _projectStorages);
                                }
                                index.StorageName = storage?.Name;
                            }

                            index.MasterStorageId = newMasterStorageId;
                        }

                        index.MissingSchemeResponseOnLogEntryId = ids[i].Item2;
                        EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(index);
                    }
                }
                LoadStorageForDisplay(true, true);
                ReloadUI = true;
            }
            // OnMoved registers itself again for scan moves and status changes every time it runs,
            // whether or not the result succeeded.
            ViewModelMessageController.AddCallback(typeof(EquipmentScanViewModel), EquipmentScanViewModel.ActionType.Moved, OnMoved);
            ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationViewingViewModel), EquipmentAdministrationViewingViewModel.ActionType.StatusChanged, OnMoved);
            return true;
        }
        /// <summary>
        /// One display entry per storage. After GetCellsForStorage, Equipment holds
        /// EquipmentSection headers and EquipmentMinimal items, and the three counts cover only the
        /// items.
        /// </summary>
        public class EquipmentListData : IEquipmentCell
        {
            public bool IsSection;
            public int Id;
            public string Name;
            public List<IEquipmentCell> Equipment;
            public int InspectionOverdueCount;
            public int InspectionCloseCount;
            public int SubmissionCount;
            public List<int> ResponsibleUserIds;
        }

        /// <summary>
        /// OK has the same value as GoToEquipment, so the two compare equal.
        /// </summary>
        public enum ActionType
        {
            GoToEquipment,
            NotFound,
            CreateEquipment,
            CreateMainStorage,
            CreateProjectStorage,
            DoNothing,
            OK = GoToEquipment
        }

        /// <summary>
        /// Initialize offers only CreateEquipment and CreateMainStorage, and SelectCreateOption
        /// returns DoNothing for any other value.
        /// </summary>
        public enum CreateOption
        {
            CreateEquipment,
            CreateMainStorage,
            CreateProjectStorage
        }
    }
}
