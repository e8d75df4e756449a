/*
 * Drives a form that creates a new equipment record or edits an existing one, covering storage,
 * type, status, field values, price, inspections, status schemes and attached manuals or receipts.
 * Initialize must run first: it loads storages, schemes, statuses, users and field lists, then
 * calls SetupForEdit when an existing equipment was passed in or CurrentEquipment is set. The view
 * then calls the Select, Update and Add methods, which change private state and return an
 * ActionType that tells the view what to show next. Some of them open another view model through
 * ViewModelMessageController and register a callback that writes the picked result back into this
 * state. Save checks the form, builds an EquipmentMinimal, updates or creates it on the server and
 * in the local store, handles inspections and documents, and then fires the Saved or EditSaved
 * callback.
 */
using System;

using System.Collections.Generic;
using AppLibrary.Database;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service.NewDesign;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Threading;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Holds all form state in private fields and exposes it to the view as label/value tuples. Row
    /// numbers the view passes in index the option arrays built here, so those arrays must keep the
    /// order of the lists they were built from.
    /// </summary>
    public class EquipmentAdministrationCreationViewModel : ViewModel, IThumbnailProvider
    {
        /// <summary>
        /// Results returned to the view. PhotoAdded, StorageAdded, Saved and EditSaved are also
        /// used as callback keys on this type with ViewModelMessageController.
        /// </summary>
        public enum ActionType
        {
            None,
            Error,
            Close,
            UpdateLayout,
            ShowList,
            ShowDatepicker,
            ShowOtherOption,
            ShowAddOptions,
            SelectFromExisting,
            SelectPhotoOption,
            AddYouTubeVideo,
            SelectFromCameraRoll,
            TakePhoto,
            PhotoAdded,
            ReloadMetadata,
            MissingValue,
            StorageAdded,
            Saved,
            EditSaved
        };

        /// <summary>
        /// Tells the view which part of the form Save found incomplete; Field is also used for
        /// problems in inspection rows.
        /// </summary>
        public enum MissingValueType
        {
            Name,
            Storage,
            ProductType,
            Field
        }

        /// <summary>
        /// Filled by Save just before it returns ActionType.MissingValue. FieldRow is only set for
        /// required-field problems, and it indexes the subset of required fields rather than
        /// CurrentFields. If the second required field is empty, FieldRow is 1, whatever its
        /// position in CurrentFields.
        /// </summary>
        public struct MissingValueData
        {
            public MissingValueType Type;
            public string ErrorMessage;
            public int FieldRow;
        }
        /// <summary>
        /// Key of the image bytes in the PhotoAdded result that is read by the callback registered
        /// in SelectPhotoOption.
        /// </summary>
        public const string PHOTO_KEY = "photo";
        /// <summary>
        /// Together with PROJECT_STORAGES_KEY, Initialize reads this from the passed data only when
        /// not FromInspection and the storages have not already been loaded by UpdateData or
        /// UpdateStorage.
        /// </summary>
        public const string MAIN_STORAGES_KEY = "main_storages";
        public const string PROJECT_STORAGES_KEY = "project_storages";
        /// <summary>
        /// Key under which Save passes the saved EquipmentMinimal in the result sent to the Saved
        /// or EditSaved callback.
        /// </summary>
        public const string CREATED_EQUIPMENT_KEY = "created_equipment";
        /// <summary>
        /// Read by Initialize and again by Save. A non-null value puts the form in edit mode and
        /// takes priority over CurrentEquipment.
        /// </summary>
        public const string EXISTING_EQUIPMENT_KEY = "existing_equipment";

        protected override Dictionary<string, Type> ExpectedData => null;

        /// <summary>
        /// Stays 0 while creating. SetupForEdit sets it to the edited equipment's id, and it is
        /// used as the id of the object Save sends and as equipment_id when picking an existing
        /// document.
        /// </summary>
        int _existingId = 0;
        /// <summary>
        /// Full names of other users, offered as the list options of UserList fields.
        /// </summary>
        string[] _userList;
        /// <summary>
        /// Main and project storages. They are merged to resolve breadcrumbs by id, and
        /// OnStorageAdded appends new storages and re-sorts the lists by name.
        /// </summary>
        List<EquipmentStorage> _mainStorages;
        List<EquipmentStorage> _projectStorages;

        /// <summary>
        /// Equipment field lists, used as types. TypeOptions is built from this list in the same
        /// order, so a row passed to SelectType indexes it directly.
        /// </summary>
        List<EquipmentFieldList> _types;

        /// <summary>
        /// All statuses. Statuses and StorageStatuses are both derived from this list in
        /// Initialize, and UpdateStorageStatuses filters it per storage.
        /// </summary>
        List<EquipmentStatus> _statuses;

        /// <summary>
        /// Set only when SchemeFoldersGet succeeds, so it can stay null. It is passed with _schemes
        /// to the scheme picker.
        /// </summary>
        private List<SchemeFolder> _schemeFolders = null;

        /// <summary>
        /// Breadcrumb text shown for the current storage. Pickers fill it from the result, while
        /// OnStorageAdded uses only the new storage's name.
        /// </summary>
        string _selectedStorageBreadcrumb;
        string _selectedOriginStorageBreadcrumb;
        EquipmentStorage _selectedStorage;
        EquipmentStorage _selectedOriginStorage;

        /// <summary>
        /// Set from the storage picker result or from the type of a newly added storage. Save
        /// stores its negation as OnProject. It defaults to false, and SetupForEdit does not set
        /// it.
        /// </summary>
        bool _isMainStorage;
        /// <summary>
        /// When empty or whitespace, Save uses the selected type's name as the equipment name.
        /// </summary>
        string _name;

        EquipmentFieldList _selectedType;
        EquipmentStatus _selectedStatus;

        /// <summary>
        /// Manuals and receipts attached to the form. New entries are inserted at index 0, and any
        /// entry with IsUploaded false is sent by Save after the equipment exists.
        /// </summary>
        List<EquipmentDocument> _manuals;
        List<EquipmentDocument> _receipts;

        /// <summary>
        /// In edit mode RemoveDocument queues removed manuals or receipts here. Save deletes them
        /// on the server after a successful update.
        /// </summary>
        List<EquipmentDocument> _manualsForDeletion;
        List<EquipmentDocument> _receiptsForDeletion;

        /// <summary>
        /// Created anew by every Initialize call. Its token is handed to thumbnail loading.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        CancellationToken _cancellationToken;

        /// <summary>
        /// Set by OnAdd. It chooses the list that AddPhoto, AddYouTubeLink and a picked existing
        /// document go into, and which options AddOptions returns.
        /// </summary>
        EquipmentDocumentType _currentTypeForDocuments;

        /// <summary>
        /// Index into CurrentFields of the field whose option list is open. SelectField sets it for
        /// List and UserList fields, and SelectListOption writes the chosen value back to that row.
        /// </summary>
        int _currentFieldRow;

        /// <summary>
        /// Tells OnStorageAdded whether a newly created storage fills the origin slot or the
        /// current storage slot.
        /// </summary>
        bool _selectingOriginStorage;

        /// <summary>
        /// Loaded once by LoadSchemes; because it is non-null afterwards, later calls skip
        /// reloading. Scheme ids from types, statuses and inspections are resolved against it.
        /// </summary>
        EquipmentSchemeData[] _schemes;

        /// <summary>
        /// Set by UpdateStorage and UpdateData. While true, Initialize keeps the storages it
        /// already has instead of reading them from the passed data.
        /// </summary>
        bool _hasBeenUpdated = false;

        /// <summary>
        /// A value of 0 means unset, and PriceData and DeprecationPeriodData show it as an empty
        /// value.
        /// </summary>
        double _price;
        int _deprecationMonths;

        /// <summary>
        /// Every read of these properties calls TextManager.Current.Get, so the text follows the
        /// current localization rather than being cached.
        /// </summary>
        public static string TextSelect => TextManager.Current.Get("App.EquipmentAdministration", "Select");
        public static string TextCurrentLocation => TextManager.Current.Get("App.EquipmentAdministration", "CurrentLocation");
        public static string TextOriginalLocation => TextManager.Current.Get("App.EquipmentAdministration", "OriginalLocation");
        public static string TextCategory => TextManager.Current.Get("App.EquipmentAdministration", "Category");
        public static string TextType => TextManager.Current.Get("App.EquipmentAdministration", "Type");
        public static string TextStatus => TextManager.Current.Get("App.EquipmentAdministration", "Status");
        public static string TextNoStatus => TextManager.Current.Get("App.EquipmentAdministration", "NoStatus");
        public static string TextName => TextManager.Current.Get("App.EquipmentAdministration", "Name");
        public static string TextPrice => TextManager.Current.Get("App.EquipmentAdministration", "Price");
        public static string TextDeprecationPeriod => TextManager.Current.Get("App.EquipmentAdministration", "DeprecationPeriod");
        public static string TextOther => TextManager.Current.Get("App.EquipmentAdministration", "Other");

        public static string TextAlertMissingType => TextManager.Current.Get("App.EquipmentAdministration", "AlertMissingType");
        public static string TextAlertMissingName => TextManager.Current.Get("App.EquipmentAdministration", "AlertMissingName");
        public static string TextAlertMissingLocationSelect => TextManager.Current.Get("App.EquipmentAdministration", "AlertMissingLocation");
        public static string TextAlertMissingField => TextManager.Current.Get("App.EquipmentAdministration", "AlertMissingField");
        public static string TextAlertDeleteDocument => TextManager.Current.Get("App.EquipmentAdministration", "AlertDeleteDocument");
        public static string TextAlertDeleteVideo => TextManager.Current.Get("App.EquipmentAdministration", "AlertDeleteVideo");
        public static string TextAlertEdited => TextManager.Current.Get("App.EquipmentAdministration", "AlertEdited");

        public static string TextManuals => TextManager.Current.Get("App.EquipmentAdministration", "Manuals");
        public static string TextReceipts => TextManager.Current.Get("App.EquipmentAdministration", "Receipts");

        public static string TextAlertSureToExit => TextManager.Current.Get("App.EquipmentAdministration", "AlertSureToExitCreation");
        /// <summary>
        /// Appending an empty string turns a null lookup result into an empty string.
        /// </summary>
        public static string TextLastInspected => TextManager.Current.Get("App.EquipmentAdministration", "LastInspected") + "";
        public static string TextInspectionFrequency => TextManager.Current.Get("App.EquipmentAdministration", "InspectionFrequency") + "";
        public static string TextInspectionScheme => TextManager.Current.Get("App.EquipmentAdministration", "InspectionScheme") + "";
        /// <summary>
        /// Section headings are upper-cased. ToUpper is called on the lookup result before the
        /// empty string is appended.
        /// </summary>
        public static string TextLocation => TextManager.Current.Get("App.EquipmentAdministration", "Location").ToUpper() + "";
        public static string TextMasterData => TextManager.Current.Get("App.EquipmentAdministration", "MasterData").ToUpper() + "";
        public static string TextSchemesForStatuses => TextManager.Current.Get("App.EquipmentAdministration", "SchemesForStatuses").ToUpper() + "";
        public static string TextInspection => TextManager.Current.Get("App.EquipmentAdministration", "Inspection").ToUpper() + "";

        /// <summary>
        /// Picks the heading for the document section from the two settings. When manuals are off
        /// it shows the receipts heading, when only receipts are off it shows the manuals heading,
        /// and otherwise it shows the combined heading in upper case. If both are off, the first
        /// branch wins and the receipts heading is returned.
        /// </summary>
        public static string TextManualsAndReceipts
        {
            get
            {
                if (!EnableManuals)
                {
                    return TextReceipts + "";
                }
                else if (!EnableReceipts)
                {
                    return TextManuals + "";
                }
                else
                {
                    return TextManager.Current.Get("App.EquipmentAdministration", "ManualsAndReceipts").ToUpper() + "";
                }
            }
        }


        public string TextEconomy => SubmissionSchemesEnabled
                    ? TextManager.Current.Get("App.EquipmentAdministration", "Economy").ToUpper() + ""
                    : TextManager.Current.Get("App.EquipmentAdministration", "Economy").ToUpper() + "";
        public static string TextEnter => TextManager.Current.Get("App.EquipmentAdministration", "Enter");

        /// <summary>
        /// Builds the prompt for a field's free-text Other entry from the Enter text and the
        /// lower-cased field name. A field named Serial Number gives the Enter text followed by "
        /// serial number". An index outside CurrentFields returns the literal "ERROR".
        /// </summary>
        public string OtherOptionTextForFieldWithIndex(int index)
        {
            if (index < 0 || index >= CurrentFields.Length)
            {
                return "ERROR";
            }

            EquipmentFieldData currentField = CurrentFields[index];
            return TextEnter + " " + currentField.Field.Name.ToLower();
        }

        /// <summary>
        /// Each of these tuples gives the label and value for one form row. An unset storage or
        /// type shows the Select text in place of a value.
        /// </summary>
        public (string Label, string Value) StorageData => _selectedStorage == null ? (TextCurrentLocation, TextSelect) : (TextCurrentLocation, _selectedStorageBreadcrumb);
        public (string Label, string Value) OriginStorageData => _selectedOriginStorage == null ? (TextOriginalLocation, TextSelect) : (TextOriginalLocation, _selectedOriginStorageBreadcrumb);
        public (string Label, string Value) NameData => (TextName, _name);
        /// <summary>
        /// With no status selected, Color is null and the value is the NoStatus text.
        /// </summary>
        public (string Label, string Value, string Color) StatusData => _selectedStatus == null ? (TextStatus, TextNoStatus, null) : (TextStatus, _selectedStatus.Name, _selectedStatus.Color);
        public (string Label, string Value) TypeData => _selectedType == null ? (TextType, TextSelect) : (TextType, _selectedType.Name);
        /// <summary>
        /// The price is formatted by interpolation with the current culture, so 12.5 shows as
        /// "12.5" or "12,5" depending on locale. A price of 0 shows an empty value.
        /// </summary>
        public (string Label, string Value) PriceData => _price != 0 ? (TextPrice, $"{_price}") : (TextPrice, "");
        public (string Label, string Value) DeprecationPeriodData => _deprecationMonths != 0 ? (TextDeprecationPeriod, $"{_deprecationMonths}") : (TextDeprecationPeriod, "");
        /// <summary>
        /// Feature flags read from the shared settings. All of them are false while CurrentSettings
        /// is null.
        /// </summary>
        public static bool SubmissionSchemesEnabled => EquipmentAdministrationHelper.CurrentSettings?.ShowSubmissionSchemes ?? false;
        public static bool EnableInspection => EquipmentAdministrationHelper.CurrentSettings?.EnableInspection ?? false;
        public static bool EconomyEnabled => EquipmentAdministrationHelper.CurrentSettings?.EnableEconomy ?? false;
        public static bool EnableManuals => EquipmentAdministrationHelper.CurrentSettings?.ShowManuals ?? false;
        public static bool EnableReceipts => EquipmentAdministrationHelper.CurrentSettings?.ShowReceipts ?? false;

        /// <summary>
        /// When true, Initialize loads storages from the server and puts both storage slots on
        /// InspectionStorageId. After creating the equipment, Save also adds the new inspection ids
        /// to the task event InspectionTaskId.
        /// </summary>
        public bool FromInspection;
        public int InspectionStorageId;
        public int InspectionTaskId;

        /// <summary>
        /// Used as the equipment to edit when nothing was passed under EXISTING_EQUIPMENT_KEY, both
        /// in Initialize and in Save.
        /// </summary>
        public EquipmentMinimal CurrentEquipment;

        /// <summary>
        /// Inspection rows shown on the form. A positive Id is an inspection already on the server,
        /// and -1 marks one to be created by Save.
        /// </summary>
        public List<EquipmentInspectionSimple> EquipmentInspectionsData { get; set; }
        /// <summary>
        /// Save marks each server inspection whose id appears here with a Deleted timestamp. Rows
        /// with Id 0 or -1 are skipped because they are not on the server.
        /// </summary>
        public List<EquipmentInspectionSimple> EquipmentInspectionsToDelete { get; set; }
        public List<EquipmentInspectionSimple> EquipmentInspectionsToCreate { get; set; }

        /// <summary>
        /// Display model for one inspection row. The tuple fields hold precomputed label/value
        /// pairs and must be refreshed whenever the matching value changes, as the Update methods
        /// do. Id2 lets the update methods find a row without a row index.
        /// </summary>
        public class EquipmentInspectionSimple
        {
            public int Id;
            public string Id2 { get; set; }
            public DateTime? LastInspected;
            public (string, string) LastInspectedData;
            public int InspectionFrequency;
            public (string, string) InspectionFrequencyData;
            public EquipmentSchemeData InspectionScheme;
            /// <summary>
            /// Computed on each read, unlike the other two display tuples, so it always follows
            /// InspectionScheme.
            /// </summary>
            public (string, string) InspectionSchemeData
                => InspectionScheme == null
                ? (TextInspectionScheme, TextSelect)
                : (TextInspectionScheme, InspectionScheme.Name + "");
        }

        /// <summary>
        /// Inspection values stored on the equipment itself. The update methods mirror into them
        /// whatever is set on inspection row 0.
        /// </summary>
        DateTime? _lastInspected;
        int _inspectionFrequency;
        EquipmentSchemeData _inspectionScheme;

        /// <summary>
        /// Shown as day-month-year, a dash, then 24-hour hours and minutes.
        /// </summary>
        public (string Label, string Value) LastInspectedData => _lastInspected == null ? (TextLastInspected, TextSelect) : (TextLastInspected, _lastInspected.Value.ToString("dd-MM-yyyy - HH:mm"));
        /// <summary>
        /// A frequency of 0 is shown as "0" rather than an empty value.
        /// </summary>
        public (string Label, string Value) InspectionFrequencyData => _inspectionFrequency != 0 ? (TextInspectionFrequency, $"{_inspectionFrequency}") : (TextInspectionFrequency, "0");
        public (string Label, string Value) InspectionSchemeData => _inspectionScheme == null ? (TextInspectionScheme, TextSelect) : (TextInspectionScheme, _inspectionScheme.Name + "");

        /// <summary>
        /// Describes the first problem Save found. It is valid only after Save returned
        /// ActionType.MissingValue.
        /// </summary>
        public MissingValueData MissingValueInfo { get; private set; }
        /// <summary>
        /// Set to true by the callbacks that change documents or schemes, telling the view it has
        /// to rebuild.
        /// </summary>
        public bool ShouldReloadUI { get; private set; }

        #region Statuses / Schemes

        /// <summary>
        /// Each status with the id and name of the submission scheme set for it
        /// </summary>
        public (EquipmentStatus Status, int SchemeId, string SchemeName)[] Statuses { get; private set; }
        /// <summary>
        /// Index 0 always holds a placeholder with Id -1 and the NoStatus name. The other entries
        /// are all statuses until a storage is chosen, and after that only the statuses the chosen
        /// storage allows.
        /// </summary>
        public EquipmentStatus[] StorageStatuses { get; private set; }

        #endregion

        #region Options

        /// <summary>
        /// Photo source options. SelectPhotoOption treats index 0 as taking a photo and index 1 as
        /// the camera roll.
        /// </summary>
        public string[] PhotoOptions => EquipmentAdministrationHelper.PhotoOptions;
        /// <summary>
        /// The options depend on the document type last set by OnAdd, and SelectAddOption indexes
        /// into the same array.
        /// </summary>
        public string[] AddOptions => _currentTypeForDocuments == EquipmentDocumentType.Document ? EquipmentAdministrationHelper.DocumentAddOptions : EquipmentAdministrationHelper.ReceiptAddOptions;
        /// <summary>
        /// Type names in the order of _types, or null when the field lists failed to load.
        /// </summary>
        public string[] TypeOptions { get; private set; }

        /// <summary>
        /// Includes the placeholder at row 0, which matches SelectStatus clearing the status for
        /// row 0.
        /// </summary>
        public string[] StatusOptions => StorageStatuses.Select(x => x.Name).ToArray();
        public string[] CategoryOptions { get; private set; }
        /// <summary>
        /// Filled by SelectField and indexed by SelectListOption. When the field allows Other, the
        /// last entry is the Other text.
        /// </summary>
        public string[] CurrentListOptions { get; private set; }

        /// <summary>
        /// Zero until a type is chosen or loaded, because CurrentFields stays null until then.
        /// </summary>
        public int FieldCount => CurrentFields?.Length ?? 0;

        #endregion

        #region Fields
        /// <summary>
        /// One entry per field of the selected type, in the order of its EquipmentFields.
        /// SelectType replaces the whole array, discarding values already entered.
        /// </summary>
        public EquipmentFieldData[] CurrentFields { get; private set; }

        /// <summary>
        /// Being a struct, an element read from CurrentFields is a copy. Changes must be stored
        /// back into the array, as UpdateField and SelectListOption do.
        /// </summary>
        public struct EquipmentFieldData
        {
            public EquipmentField Field;
            public string CurrentValue;
        }
        #endregion

        #region Control methods

        /// <summary>
        /// The status cannot be changed in edit mode. A length above 1 means at least one real
        /// status besides the placeholder.
        /// </summary>
        public bool CanSelectStatus => (!InEditMode && StorageStatuses.Length > 1);
        public bool CanSelectType => _types.Count > 0;
        public bool HasSelectedType => _selectedType != null;

        /// <summary>
        /// Each Update method assigns whether its own change differed from the old value. This
        /// replaces the earlier flag instead of combining with it, so a later unchanged edit sets
        /// it back to false.
        /// </summary>
        public bool HasEdited { get; set; }
        /// <summary>
        /// Set only by SetupForEdit. It switches Save to the update path and GetTitle to the edit
        /// title.
        /// </summary>
        public bool InEditMode { get; private set; }

        /// <summary>
        /// Fills the form from an existing equipment. It relies on the storages, types, statuses,
        /// schemes and Statuses array that Initialize sets up before calling it.
        /// </summary>
        async Task SetupForEdit(EquipmentMinimal existing)
        {
            InEditMode = true;

            // The inspections are fetched from the server only when the passed object carries
            // none.
            if (existing.EquipmentInspections == null || existing.EquipmentInspections.Count == 0)
            { existing.EquipmentInspections = await ProductManager.Current.GetEquipmentInspections(existing.Id); }

            _existingId = existing.Id;

            // Main and project storages are merged so that a storage id is found in either list.
            List<EquipmentStorage> storages = new List<EquipmentStorage>();
            storages.AddRange(_mainStorages);
            storages.AddRange(_projectStorages);

            (_selectedStorage, _selectedStorageBreadcrumb) = EquipmentAdministrationHelper.GetStorageAndBreadcrumb(existing.StorageId, storages);
            (_selectedOriginStorage, _selectedOriginStorageBreadcrumb) = EquipmentAdministrationHelper.GetStorageAndBreadcrumb(existing.OriginStorageId, storages);

            // If the stored type id matches no loaded type, _selectedType stays null and the form
            // shows no fields.
            _selectedType = _types.FirstOrDefault(x => x.Id == existing.EquipmentFieldListId);

            if (_selectedType != null)
            {
                // Values are matched to fields by field id. FieldValues holds tuples, so a field
                // with no stored value gets the default tuple and its CurrentValue is null.
                CurrentFields = _selectedType.EquipmentFields.Select(x => new EquipmentFieldData
                {
                    Field = x,
                    CurrentValue = existing.FieldValues.FirstOrDefault(y => y.Id == x.Id).Value
                }).ToArray();
            }
            else
            {
                CurrentFields = new List<EquipmentFieldData>().ToArray();
            }

            // A status id that matches no loaded status leaves the status unset, shown as the
            // NoStatus text.
            _selectedStatus = _statuses.FirstOrDefault(x => x.Id == existing.StatusId);

            // Copies the stored scheme of each status into the matching Statuses entry. A scheme
            // id of 0 resets the entry to the Select text. An id that is not among _schemes keeps
            // the id but leaves the name null.
            foreach (KeyValuePair<int, int> pair in existing.StatusSchemeIds)
            {
                (int statusId, int schemeId) = pair;

                for (int i = 0; i < Statuses.Length; i++)
                {
                    (EquipmentStatus status, int _, string _) = Statuses[i];

                    if (status.Id == statusId)
                    {
                        if (schemeId == 0)
                        {
                            Statuses[i] = (status, 0, TextSelect);
                        }
                        else
                        {
                            EquipmentSchemeData scheme = _schemes.FirstOrDefault(x => x.Id == schemeId);
                            Statuses[i] = (status, schemeId, scheme?.Name);
                        }
                    }
                }
            }

            (List<EquipmentDocument>, List<EquipmentDocument>, List<EquipmentLogEntry>) meta = await EquipmentAdministrationHelper.GetMetaData(existing.Id);

            // Item1 holds the manuals and Item2 the receipts for this equipment.
            List<EquipmentDocument> manuals = meta.Item1;
            List<EquipmentDocument> receipts = meta.Item2;

            _manuals = manuals;
            _receipts = receipts;

            _manualsForDeletion = new List<EquipmentDocument>();
            _receiptsForDeletion = new List<EquipmentDocument>();

            // Items that come from the server are marked uploaded, so Save does not send them
            // again. When the server returns null, the fields are set to empty lists.
            if (manuals != null)
            {
                for (int i = 0; i < _manuals.Count; i++)
                {
                    EquipmentDocument document = _manuals[i];
                    document.IsUploaded = true;
                }
            }
            else
            {
                _manuals = new List<EquipmentDocument>();
            }

            if (receipts != null)
            {
                for (int i = 0; i < receipts.Count; i++)
                {
                    EquipmentDocument document = receipts[i];
                    document.IsUploaded = true;
                }
            }
            else
            {
                _receipts = new List<EquipmentDocument>();
            }

            // Price, depreciation and equipment-level inspection values are copied directly from
            // the existing record.
            _price = existing.Price;
            _deprecationMonths = existing.DeprecationPeriod;

            _lastInspected = existing.LastInspected;
            _inspectionFrequency = existing.InspectionFrequency;
            // Scheme id 0 means no scheme. _schemes can be null when the scheme load returned
            // nothing, hence the null-conditional.
            _inspectionScheme = existing.InspectionSchemeId == 0 ? null : _schemes?.FirstOrDefault(x => x.Id == existing.InspectionSchemeId);

            // Inspections with a Deleted value are left out. Each kept one becomes a row carrying
            // its server id, which Save uses to match edits back to the same inspection.
            EquipmentInspectionsToDelete = new List<EquipmentInspectionSimple>();
            EquipmentInspectionsData = new List<EquipmentInspectionSimple>();
            foreach (EquipmentInspection inspection in existing.EquipmentInspections.Where(x => x.Deleted == null).ToList())
            {
                EquipmentInspectionsData.Add(new EquipmentInspectionSimple
                {
                    Id = inspection.Id,
                    LastInspectedData = inspection.LastInspected == null ? (TextLastInspected, TextSelect) : (TextLastInspected, inspection.LastInspected.Value.ToString("dd-MM-yyyy - HH:mm")),
                    LastInspected = inspection.LastInspected,
                    InspectionFrequencyData = inspection.InspectionFrequency == 0 ? (TextInspectionFrequency, "0") : (TextInspectionFrequency, $"{inspection.InspectionFrequency}"),
                    InspectionFrequency = inspection.InspectionFrequency,
                    InspectionScheme = inspection.InspectionSchemeId == 0 ? null : _schemes.FirstOrDefault(x => x.Id == inspection.InspectionSchemeId)
                });
            }
        }

        /// <summary>
        /// Puts both the current and the origin storage on InspectionStorageId. Any exception, such
        /// as AddRange throwing on a null storage list, is caught and reported as false.
        /// </summary>
        public bool UpdateStorage()
        {
            try
            {
                List<EquipmentStorage> storages = new List<EquipmentStorage>();
                storages.AddRange(_mainStorages);
                storages.AddRange(_projectStorages);

                (_selectedStorage, _selectedStorageBreadcrumb) = EquipmentAdministrationHelper.GetStorageAndBreadcrumb(InspectionStorageId, storages);
                (_selectedOriginStorage, _selectedOriginStorageBreadcrumb) = EquipmentAdministrationHelper.GetStorageAndBreadcrumb(InspectionStorageId, storages);

                _hasBeenUpdated = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads storages and settings from the server, then places the form on the inspection
        /// storage. The result of UpdateStorage is not checked, so true only means the storages
        /// were fetched.
        /// </summary>
        public async Task<bool> UpdateData()
        {
            try
            {
                EquipmentStorageRoot storages = await EquipmentAdministrationHelper.GetStorages();
                _mainStorages = storages.MainStorage;
                _projectStorages = storages.ProjectStorage;

                // Stored in the shared helper so that the static feature flags above read the
                // newly loaded settings.
                EquipmentAdministrationHelper.CurrentSettings = storages.Settings;

                UpdateStorage();

                _hasBeenUpdated = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override async Task<bool> Initialize()
        {
            if (FromInspection)
            {
                // The return value is not checked here. If the load fails, _mainStorages stays
                // null and Loaded comes out false below.
                await UpdateData();
            }
            else
            {
                if (!_hasBeenUpdated)
                {
                    _mainStorages = Get<List<EquipmentStorage>>(MAIN_STORAGES_KEY);
                    _projectStorages = Get<List<EquipmentStorage>>(PROJECT_STORAGES_KEY);
                }
            }

            EquipmentAdministrationHelper.CreateTempFolder();
            // Schemes must be loaded before SetupForEdit and SelectType, which resolve scheme ids
            // against _schemes.
            await LoadSchemes();

            _statuses = await ProductManager.Current.GetAllEquipmentStatusesAsync();

            List<OtherUser> users = await OtherUserManager.Current.OtherUserGetAsync();
            _userList = users.Select(x => x.Fullname).ToArray();

            _types = await ProductManager.Current.GetAllEquipmentFieldListsAsync();

            // Starts with empty document lists. SetupForEdit replaces them with the server's
            // documents when editing.
            _manuals = new List<EquipmentDocument>();
            _receipts = new List<EquipmentDocument>();

            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            TypeOptions = _types?.Select(x => x.Name).ToArray();

            // Every status starts with scheme id 0 and the Select text. SetupForEdit or SelectType
            // may later fill in schemes.
            Statuses = _statuses.Select(x => (x, 0, TextManager.Current.Get("App.EquipmentAdministration", "Select"))).ToArray();

            // The placeholder goes first so that row 0 of StatusOptions means no status.
            List<EquipmentStatus> statuses = new List<EquipmentStatus>();
            statuses.Add(new EquipmentStatus
            {
                Id = -1,
                Name = TextNoStatus
            });

            statuses.AddRange(_statuses);

            StorageStatuses = statuses.ToArray();

            EquipmentInspectionsData = new List<EquipmentInspectionSimple>();
            EquipmentInspectionsToCreate = new List<EquipmentInspectionSimple>();
            EquipmentInspectionsToDelete = new List<EquipmentInspectionSimple>();

            // An equipment passed under the key wins over CurrentEquipment. With neither set, the
            // form stays in create mode.
            EquipmentMinimal existing = Get<EquipmentMinimal>(EXISTING_EQUIPMENT_KEY);
            if (existing != null)
            {
                await SetupForEdit(existing);
            }
            else if (existing == null && CurrentEquipment != null)
            {
                await SetupForEdit(CurrentEquipment);
            }

            // Only statuses, main storages and types are checked, so null project storages still
            // count as loaded.
            Loaded = _statuses != null && _mainStorages != null && _types != null;

            return Loaded;
        }

        /// <summary>
        /// Limits the status choices to those allowed by the selected storage. A storage whose
        /// StatusIds is null leaves only the placeholder. A non-zero default status replaces the
        /// current choice. Otherwise the current status is kept only if it is still allowed. For
        /// example, allowed ids 3 and 7 with no default and current status 5 give placeholder, 3
        /// and 7, and clear the status.
        /// </summary>
        void UpdateStorageStatuses()
        {
            List<EquipmentStatus> statuses = new List<EquipmentStatus>();
            statuses.Add(new EquipmentStatus
            {
                Id = -1,
                Name = TextNoStatus
            });

            statuses.AddRange(_statuses.Where(x => _selectedStorage.StatusIds != null && _selectedStorage.StatusIds.Any(y => y == x.Id)));
            StorageStatuses = statuses.ToArray();

            if (_selectedStorage.DefaultEquipmentStatusId != 0)
            {
                // If the default id is not among the allowed statuses, FirstOrDefault gives null
                // and the status becomes unset.
                _selectedStatus = StorageStatuses.FirstOrDefault(x => x.Id == _selectedStorage.DefaultEquipmentStatusId);
            }
            else if (_selectedStatus != null)
            {
                if (!StorageStatuses.Any(x => x.Id == _selectedStatus.Id))
                {
                    _selectedStatus = null;
                }
            }
        }

        /// <summary>
        /// Opens the storage picker with top-level main storages and project storages whose
        /// ProjectId is 0 or less. It registers both the StorageAdded and the StorageSelected
        /// callbacks. Clearing _selectingOriginStorage makes a storage created from this picker
        /// fill the current storage slot.
        /// </summary>
        public void SelectStorage()
        {
            _selectingOriginStorage = false;
            ViewModelMessageController.ConstructMessage(typeof(SelectEquipmentStorageViewModel))
                .Add("is_root", true)
                .Add("main_storage", _mainStorages.Where(x => x.ParentId == 0).ToList())
                .Add("project_storage", _projectStorages.Where(x => x.ProjectId <= 0).ToList())
                .Add("mode", SelectEquipmentStorageViewModel.Mode.SimpleSelection)
                .Send();

            ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel),
                SelectEquipmentStorageViewModel.ActionType.StorageAdded, OnStorageAdded);

            ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel),
                SelectEquipmentStorageViewModel.ActionType.StorageSelected, (ViewModelMessageController.ViewModelResult result) =>
                {
                    _selectedStorageBreadcrumb = result.GetDataForKey<string>("breadcrumb_key");
                    _selectedStorage = result.GetDataForKey<EquipmentStorage>("selected_storage_result");
                    // A result without the flag counts as a project storage.
                    _isMainStorage = result.GetDataForKey("is_main_storage", false);

                    // The first storage picked also becomes the origin storage if none was picked
                    // yet.
                    if (_selectedOriginStorage == null)
                    {
                        _selectedOriginStorageBreadcrumb = _selectedStorageBreadcrumb;
                        _selectedOriginStorage = _selectedStorage;
                    }

                    UpdateStorageStatuses();

                    return true;
                });
        }

        /// <summary>
        /// Opens the picker for the origin storage, offering only top-level main storages with an
        /// empty project list and forbidding the creation of project storages.
        /// </summary>
        public void SelectOriginStorage()
        {
            _selectingOriginStorage = true;

            ViewModelMessageController.ConstructMessage(typeof(SelectEquipmentStorageViewModel))
                .Add("is_root", true)
                .Add("main_storage", _mainStorages.Where(x => x.ParentId == 0).ToList())
                .Add("project_storage", new List<EquipmentStorage>())
                .Add("mode", SelectEquipmentStorageViewModel.Mode.SimpleSelection)
                .Add("prohibit_project_storage_creation", true)
                .Send();

            ViewModelMessageController.AddCallback(typeof(SelectEquipmentStorageViewModel),
                SelectEquipmentStorageViewModel.ActionType.StorageSelected, (ViewModelMessageController.ViewModelResult result) =>
                {
                    _selectedOriginStorageBreadcrumb = result.GetDataForKey<string>("breadcrumb_key");
                    _selectedOriginStorage = result.GetDataForKey<EquipmentStorage>("selected_storage_result");

                    // If no current storage was picked yet, the origin storage fills that slot
                    // too, and the status choices are narrowed to it.
                    if (_selectedStorage == null)
                    {
                        _selectedStorageBreadcrumb = _selectedOriginStorageBreadcrumb;
                        _selectedStorage = _selectedOriginStorage;
                        _isMainStorage = result.GetDataForKey("is_main_storage", false);

                        UpdateStorageStatuses();
                    }

                    return true;
                });
        }

        /// <summary>
        /// Row 0 is the placeholder and clears the status. A row outside StorageStatuses returns
        /// Error and changes nothing.
        /// </summary>
        public ActionType SelectStatus(int row)
        {
            if (row >= 0 && row < StorageStatuses.Length)
            {
                if (row == 0)
                {
                    _selectedStatus = null;
                }
                else
                {
                    _selectedStatus = StorageStatuses[row];
                }

                return ActionType.UpdateLayout;
            }

            return ActionType.Error;
        }

        /// <summary>
        /// Picking the same type again returns None and keeps the fields. A different type rebuilds
        /// CurrentFields from field defaults, applies the type's default schemes per status and
        /// sets the default inspection frequency. A row out of range also returns None.
        /// </summary>
        public ActionType SelectType(int row)
        {
            if (row >= 0 && row < _types.Count)
            {
                EquipmentFieldList old = _selectedType;
                _selectedType = _types[row];

                // Reference comparison, so only a different list object counts as a change.
                if (_selectedType != old)
                {
                    CurrentFields = _selectedType.EquipmentFields.Select(x => new EquipmentFieldData
                    {
                        Field = x,
                        CurrentValue = string.IsNullOrWhiteSpace(x.DefaultValue) ? "" : x.DefaultValue
                    }).ToArray();

                    if (_selectedType.DefaultStatusSchemes != null)
                    {
                        // For each status id in the defaults, the matching Statuses entry gets
                        // that scheme. With defaults {4: (12, name)}, the entry whose status id is
                        // 4 gets scheme 12. Statuses not in the defaults keep their previous
                        // scheme.
                        foreach (KeyValuePair<int, (int SchemeId, string SchemeName)> pair in _selectedType.DefaultStatusSchemes)
                        {
                            (int statusId, (int schemeId, string schemeName)) = pair;

                            for (int i = 0; i < Statuses.Length; i++)
                            {
                                (EquipmentStatus status, int _, string _) = Statuses[i];

                                if (status.Id == statusId)
                                {
                                    Statuses[i] = (status, schemeId, schemeName);
                                    break;
                                }
                            }
                        }
                    }

                    _inspectionFrequency = _selectedType.DefaultInspectionFrequency;

                    // With no default scheme, the previously chosen inspection scheme is kept.
                    if (_selectedType.DefaultInspectionSchemeId != 0)
                    { _inspectionScheme = _schemes.FirstOrDefault(x => x.Id == _selectedType.DefaultInspectionSchemeId); }

                    return ActionType.UpdateLayout;
                }
            }

            return ActionType.None;
        }

        public string GetTitle()
        {
            return !InEditMode
                ? TextManager.Current.Get("App.EquipmentAdministration", "CreateMaterial")
                : TextManager.Current.Get("App.Inspection", "EditEquipment");
        }

        /// <summary>
        /// Overwrites the scheme and frequency of every inspection row with the selected type's
        /// defaults and refreshes their display tuples. LastInspected is untouched. It needs a
        /// selected type.
        /// </summary>
        public void UpdateInspectionSchemeAndFrequency()
        {
            for (int i = 0; i < EquipmentInspectionsData.Count; i++)
            {
                EquipmentInspectionsData[i].InspectionScheme = _selectedType.DefaultInspectionSchemeId != 0 ?
                                                                _schemes.FirstOrDefault(x => x.Id == _selectedType.DefaultInspectionSchemeId) :
                                                                null;

                EquipmentInspectionsData[i].InspectionFrequency = _selectedType.DefaultInspectionFrequency;

                EquipmentInspectionsData[i].InspectionFrequencyData = _selectedType.DefaultInspectionFrequency == 0
                    ? (TextInspectionFrequency, "0")
                    : (TextInspectionFrequency, $"{_selectedType.DefaultInspectionFrequency}");
            }
        }

        /// <summary>
        /// Replaces all inspection rows with one new row (Id -1) carrying the type's defaults.
        /// LastInspected is new DateTime(), which equals DateTime.MinValue, so Save rejects the row
        /// until a real date is set.
        /// </summary>
        public void SetInspectionSchemeAndFrequency()
        {
            EquipmentInspectionSimple inspectionSimple = new EquipmentInspectionSimple
            {
                Id = -1,
                InspectionScheme = _selectedType.DefaultInspectionSchemeId != 0 ?
                                                                _schemes.FirstOrDefault(x => x.Id == _selectedType.DefaultInspectionSchemeId) :
                                                                null,

                InspectionFrequency = _selectedType.DefaultInspectionFrequency,

                InspectionFrequencyData = _selectedType.DefaultInspectionFrequency == 0
                    ? (TextInspectionFrequency, "0")
                    : (TextInspectionFrequency, $"{_selectedType.DefaultInspectionFrequency}"),

                LastInspectedData = (TextLastInspected, TextSelect),
                LastInspected = new DateTime()
            };

            List<EquipmentInspectionSimple> list = new List<EquipmentInspectionSimple>();
            list.Add(inspectionSimple);
            EquipmentInspectionsData = list;
        }

        /// <summary>
        /// Unlike the other update methods, this one leaves HasEdited unchanged.
        /// </summary>
        public void UpdateName(string text)
        {
            _name = text;
        }

        /// <summary>
        /// The field is read as a copy, changed, and stored back at the same row.
        /// </summary>
        public void UpdateField(int row, string text)
        {
            EquipmentFieldData field = CurrentFields[row];
            HasEdited = field.CurrentValue != text;
            field.CurrentValue = text;
            CurrentFields[row] = field;
        }

        /// <summary>
        /// Sets HasEdited only from this change; an unchanged price sets it to false.
        /// </summary>
        public void UpdatePrice(double price)
        {
            HasEdited = _price != price;
            _price = price;
        }

        public void UpdateDeprecationPeriod(int deprecationPeriod)
        {
            HasEdited = _deprecationMonths != deprecationPeriod;
            _deprecationMonths = deprecationPeriod;
        }

        /// <summary>
        /// Maps a row number to an inspection index by grouping rows in threes. It computes (row +
        /// 1) / 3, subtracts 0.01 and truncates, so rows 0 to 2 give 0, rows 3 to 5 give 1 and row
        /// 6 gives 2. The subtraction keeps rows such as 2 and 5, where the quotient is exact, in
        /// the lower group.
        /// </summary>
        public int CalculateInspectionIndex(int row)
        {
            int h = row;
            h = h + 1;
            float g = (float)h / 3;
            g = g - 0.01f;
            return (int)g;
        }

        /// <summary>
        /// Returns has edited
        /// </summary>
        public bool UpdateInspectionFrequency(int frequency, int row = 1, string id2 = "")
        {
            // Row 1 with a non-empty id2 finds the row by Id2. Otherwise the row number is mapped
            // through CalculateInspectionIndex, and the default row 1 maps to index 0.
            if (row == 1 && !string.IsNullOrWhiteSpace(id2))
            {
                HasEdited = EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).InspectionFrequency != frequency;
                EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).InspectionFrequency = frequency;
                EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).InspectionFrequencyData = (TextInspectionFrequency, $"{frequency}");
            }
            else
            {
                var index = CalculateInspectionIndex(row);

                HasEdited = EquipmentInspectionsData[index].InspectionFrequency != frequency;
                EquipmentInspectionsData[index].InspectionFrequency = frequency;
                EquipmentInspectionsData[index].InspectionFrequencyData = (TextInspectionFrequency, $"{frequency}");

                // Only the first inspection row also updates the equipment-level frequency that
                // Save stores on the equipment.
                if (index == 0)
                {
                    _inspectionFrequency = frequency;
                }
            }

            return HasEdited;
        }

        /// <summary>
        /// Same row lookup as UpdateInspectionFrequency. It stores the date, rebuilds the display
        /// text, and for index 0 also sets the equipment-level date.
        /// </summary>
        public void UpdateLastInspected(DateTime date, int row = 1, string id2 = "")
        {
            if (row == 1 && !string.IsNullOrWhiteSpace(id2))
            {
                HasEdited = EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).LastInspected != date;
                EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).LastInspected = date;
                EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).LastInspectedData = (TextLastInspected, EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).LastInspected.Value.ToString("dd-MM-yyyy - HH:mm"));
            }
            else
            {
                var index = CalculateInspectionIndex(row);

                HasEdited = EquipmentInspectionsData[index].LastInspected != date;
                EquipmentInspectionsData[index].LastInspected = date;
                EquipmentInspectionsData[index].LastInspectedData = (TextLastInspected, EquipmentInspectionsData[index].LastInspected.Value.ToString("dd-MM-yyyy - HH:mm"));


                if (index == 0)
                {
                    _lastInspected = date;
                }
            }
        }

        /// <summary>
        /// List fields get the field's option values plus the Other text when enabled. UserList
        /// fields get the user names. Both remember the row for SelectListOption. Date fields only
        /// ask for the date picker and do not record the row, and any other answer type returns
        /// None.
        /// </summary>
        public ActionType SelectField(int row)
        {
            EquipmentFieldData fieldData = CurrentFields[row];
            EquipmentFieldAnswerType answerType = fieldData.Field.AnswerType;

            switch (answerType)
            {
                case EquipmentFieldAnswerType.List:
                    _currentFieldRow = row;

                    List<string> options = new List<string>();
                    options.AddRange(fieldData.Field.ValueOptions.Select(x => x.Value));

                    if (fieldData.Field.EnableOtherOption)
                    {
                        options.Add(TextOther);
                    }

                    CurrentListOptions = options.ToArray();
                    return ActionType.ShowList;
                case EquipmentFieldAnswerType.UserList:
                    _currentFieldRow = row;
                    CurrentListOptions = _userList;

                    return ActionType.ShowList;
                case EquipmentFieldAnswerType.Date:
                    return ActionType.ShowDatepicker;
            }

            return ActionType.None;
        }

        /// <summary>
        /// The last option counts as Other only when the open field enables it, and it asks for
        /// free text without changing the value. For options A, B and Other, row 2 returns
        /// ShowOtherOption and row 1 stores "B". A row out of range returns None.
        /// </summary>
        public ActionType SelectListOption(int row)
        {
            if (row >= 0 && row < CurrentListOptions.Length)
            {
                EquipmentFieldData field = CurrentFields[_currentFieldRow];

                if (field.Field.EnableOtherOption && row == CurrentListOptions.Length - 1)
                {
                    return ActionType.ShowOtherOption;
                }
                else
                {
                    HasEdited = field.CurrentValue != CurrentListOptions[row];
                    field.CurrentValue = CurrentListOptions[row];
                    CurrentFields[_currentFieldRow] = field;

                    return ActionType.UpdateLayout;
                }
            }

            return ActionType.None;
        }

        /// <summary>
        /// Runs once per instance. It loads menu items, global schemes and scheme folders, then
        /// copies onto each scheme the name of the menu item whose id matches its MenuItemId.
        /// Schemes with no matching menu item keep their MenuItemName.
        /// </summary>
        async Task LoadSchemes()
        {
            if (_schemes == null)
            {
                List<MenuItem> menuItems = await ProjectMenuManager.GetAllMenuItemsAsync(false);

                _schemes = await EquipmentAdministrationHelper.GetGlobalSchemeNames(0);

                Result result = Helper.Current.SchemeFoldersGet();
                if (result.Success)
                {
                    _schemeFolders = result.Data as List<SchemeFolder>;
                }

                for (int i = 0; i < _schemes?.Length; i++)
                {
                    EquipmentSchemeData schemeData = _schemes[i];

                    if (schemeData != null)
                    {
                        MenuItem menuItem = menuItems.FirstOrDefault(x => x.Id == schemeData.MenuItemId);

                        if (menuItem != null)
                        {
                            schemeData.MenuItemName = menuItem.Name;
                            _schemes[i] = schemeData;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the scheme picker and, when a scheme is picked, stores it on one inspection row.
        /// That row is found by Id2 when row is 1 and id2 is non-empty, and otherwise by index.
        /// </summary>
        public void SelectSchemeForInspection(int row = 1, string id2 = "")
        {
            ViewModelMessageController.ConstructMessage(typeof(EquipmentSchemeSelectionViewModel))
                .Add("schemes", (_schemes, _schemeFolders))
                .Send();

            ViewModelMessageController.AddCallback(typeof(EquipmentSchemeSelectionViewModel), EquipmentSchemeSelectionViewModel.ActionType.SchemeSelected, (ViewModelMessageController.ViewModelResult result) =>
            {
                if (result.Success)
                {
                    EquipmentSchemeData scheme = result.GetDataForKey<EquipmentSchemeData>("selected_scheme");

                    // The index is row / 3 minus 0.01, truncated: rows 1 to 3 give 0 and rows 4 to
                    // 6 give 1. Row 3, for example, gives 0.99, which truncates to 0.
                    float g = (float)row / 3;
                    g = g - 0.01f;
                    int index = (int)g;

                    if (row == 1 && !string.IsNullOrWhiteSpace(id2))
                    {
                        HasEdited = scheme.Id != (EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).InspectionScheme?.Id ?? 0);
                        EquipmentInspectionsData.FirstOrDefault(x => x.Id2 == id2).InspectionScheme = scheme;
                    }
                    else
                    {
                        HasEdited = scheme.Id != (EquipmentInspectionsData[index].InspectionScheme?.Id ?? 0);
                        EquipmentInspectionsData[index].InspectionScheme = scheme;
                    }


                    // Only a row whose Id is 0 also sets the equipment-level inspection scheme.
                    // Rows loaded by SetupForEdit carry server ids and new rows carry -1.
                    if (EquipmentInspectionsData[index].Id == 0)
                    {
                        _inspectionScheme = scheme;
                    }

                    ShouldReloadUI = true;
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Statuses is an array of value tuples. Assigning to Statuses[row].SchemeId changes the
        /// array element itself, because an array element access is a variable and not a copy.
        /// </summary>
        public void SelectSchemeForStatusInRow(int row)
        {
            ViewModelMessageController.ConstructMessage(typeof(EquipmentSchemeSelectionViewModel))
                .Add("schemes", (_schemes, _schemeFolders))
                .Send();

            ViewModelMessageController.AddCallback(typeof(EquipmentSchemeSelectionViewModel), EquipmentSchemeSelectionViewModel.ActionType.SchemeSelected, (ViewModelMessageController.ViewModelResult result) =>
            {
                if (result.Success)
                {
                    EquipmentSchemeData scheme = result.GetDataForKey<EquipmentSchemeData>("selected_scheme");
                    HasEdited = scheme.Id != Statuses[row].SchemeId;
                    Statuses[row].SchemeId = scheme.Id;
                    Statuses[row].SchemeName = scheme.Name;
                    ShouldReloadUI = true;
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Resets the scheme of the status in this row. Save skips entries with scheme id 0, so
        /// this status is left out of StatusSchemeIds.
        /// </summary>
        public void RemoveSchemeForStatusInRow(int row)
        {
            HasEdited = true;

            Statuses[row].SchemeId = 0;
            Statuses[row].SchemeName = TextSelect;
        }

        /// <summary>
        /// Sends each document not yet uploaded to the helper call that fits its kind. Bytes are
        /// sent as a photo, a video link is sent as a video link, and anything else is attached by
        /// the id of an existing document. Bytes are checked first.
        /// </summary>
        async Task UploadEquipmentDocuments(int equipmentId, List<EquipmentDocument> documents, EquipmentDocumentType type)
        {
            for (int i = 0; i < documents.Count; i++)
            {
                if (!documents[i].IsUploaded)
                {
                    EquipmentDocument document = documents[i];

                    if (document.Bytes != null)
                    {
                        await EquipmentAdministrationHelper.AddPhoto(equipmentId, document.Bytes, type);
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(document.VideoLink))
                        {
                            await EquipmentAdministrationHelper.AddVideoLink(equipmentId, document.Filename, document.VideoLink, type);
                        }
                        else
                        {
                            await EquipmentAdministrationHelper.AddDocument(equipmentId, document.Id, type);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Validates the form in this order: storage, type, required fields with uniqueness checks,
        /// then inspection rows. The first problem sets MissingValueInfo and returns MissingValue.
        /// It then builds the record, updates or creates it, uploads new documents, fires the Saved
        /// or EditSaved callback and clears the inspection lists.
        /// </summary>
        public async Task<ActionType> Save()
        {
            EquipmentMinimal existing = Get<EquipmentMinimal>(EXISTING_EQUIPMENT_KEY);

            if (existing == null && CurrentEquipment != null)
            {
                existing = CurrentEquipment;
            }

            if (_selectedStorage == null)
            {
                MissingValueInfo = new MissingValueData { Type = MissingValueType.Storage, ErrorMessage = TextAlertMissingLocationSelect };
                return ActionType.MissingValue;
            }

            if (_selectedType == null)
            {
                MissingValueInfo = new MissingValueData { Type = MissingValueType.ProductType, ErrorMessage = TextAlertMissingType };
                return ActionType.MissingValue;
            }

            // Only required fields are checked. Empty optional fields are simply left out of the
            // saved values.
            EquipmentFieldData[] requiredFields = CurrentFields.Where(x => x.Field.Required).ToArray();

            for (int i = 0; i < requiredFields.Length; i++)
            {
                EquipmentFieldData field = requiredFields[i];

                if (string.IsNullOrWhiteSpace(field.CurrentValue))
                {
                    MissingValueInfo = new MissingValueData { Type = MissingValueType.Field, FieldRow = i, ErrorMessage = $"'{field.Field.Name}' {TextAlertMissingField}" };
                    return ActionType.MissingValue;
                }
                else
                {
                    if (requiredFields[i].Field.IsUnique)
                    {
                        // Passes the value currently stored on the existing equipment for this
                        // field. When creating, or when no value is stored, appending an empty
                        // string turns the missing value into an empty string.
                        string idList = existing?.FieldValues.FirstOrDefault(y => y.Id == requiredFields[i].Field.Id).Value + "";
                        bool ok = await EquipmentService.Current.ValueIsUnique(requiredFields[i].Field.Id, field.CurrentValue, InEditMode, idList);

                        if (!ok)
                        {
                            MissingValueInfo = new MissingValueData { Type = MissingValueType.Field, FieldRow = i, ErrorMessage = $"'{requiredFields[i].Field.Name}' skal være unik men '{field.CurrentValue}' er allerede i brug." };
                            return ActionType.MissingValue;
                        }
                    }
                }
            }

            // Every inspection row needs a non-zero frequency, a last-inspected date other than
            // DateTime.MinValue and a scheme. The first row that fails stops the save.
            for (int i = 0; i < EquipmentInspectionsData.Count; i++)
            {
                if (EquipmentInspectionsData[i].InspectionFrequency == 0)
                {
                    MissingValueInfo = new MissingValueData { Type = MissingValueType.Field, ErrorMessage = Localization.TextManager.Current.Get("App.Inspection", "AlertMissingFrequency") };
                    return ActionType.MissingValue;
                }

                if (!EquipmentInspectionsData[i].LastInspected.HasValue || EquipmentInspectionsData[i].LastInspected.Value == DateTime.MinValue)
                {
                    MissingValueInfo = new MissingValueData { Type = MissingValueType.Field, ErrorMessage = Localization.TextManager.Current.Get("App.Inspection", "AlertMissingLastinspected") };
                    return ActionType.MissingValue;
                }

                if (EquipmentInspectionsData[i].InspectionScheme == null)
                {
                    MissingValueInfo = new MissingValueData { Type = MissingValueType.Field, ErrorMessage = Localization.TextManager.Current.Get("App.Inspection", "AlertMissingInspectionScheme") };
                    return ActionType.MissingValue;
                }
            }

            // Created is set to the current time on every save, including edits. _existingId is 0
            // when creating.
            EquipmentMinimal toSave = new EquipmentMinimal
            {
                Id = _existingId,
                Name = string.IsNullOrWhiteSpace(_name) ? _selectedType.Name : _name,
                Created = (DateTime.Now)
            };

            toSave.StatusId = _selectedStatus?.Id ?? 0;
            toSave.StorageId = _selectedStorage.Id;
            toSave.OnProject = !_isMainStorage;

            // The master storage is the storage itself when it is top level, and otherwise its
            // direct parent. Storage 15 with ParentId 4 gives 4, and storage 4 with ParentId 0
            // gives 4.
            if (!toSave.OnProject)
            {
                toSave.MasterStorageId = _selectedStorage.ParentId == 0 ? _selectedStorage.Id : _selectedStorage.ParentId;
            }

            toSave.OriginStorageId = _selectedOriginStorage?.Id ?? 0;
            toSave.EquipmentFieldListId = _selectedType.Id;

            // With no status chosen, the storage's default status id is stored instead of 0.
            if (_selectedStatus == null)
            {
                toSave.StatusId = _selectedStorage.DefaultEquipmentStatusId;
            }
            else
            {
                toSave.StatusId = _selectedStatus.Id;
            }

            toSave.Price = _price;
            toSave.DeprecationPeriod = _deprecationMonths;

            toSave.LastInspected = _lastInspected;
            toSave.InspectionFrequency = _inspectionFrequency;
            toSave.InspectionSchemeId = _inspectionScheme?.Id ?? 0;

            // When editing, the existing inspection objects are reused and changed in place. When
            // creating, the list starts empty.
            if (InEditMode)
            {
                toSave.EquipmentInspections = existing.EquipmentInspections ?? new List<EquipmentInspection>();
            }
            else
            {
                toSave.EquipmentInspections = new List<EquipmentInspection>();
            }

            toSave.StatusSchemeIds = new Dictionary<int, int>();

            for (int i = 0; i < EquipmentInspectionsData.Count; i++)
            {
                // Rows with a server id copy their values onto the matching existing inspection.
                // Rows with Id -1 are appended as new inspections. Rows with Id 0 are not sent.
                // When creating, toSave.Id is still 0 here, so EquipmentId is corrected after
                // creation.
                if (EquipmentInspectionsData[i]?.Id != 0 && EquipmentInspectionsData[i]?.Id != -1)
                {
                    for (int j = 0; j < toSave.EquipmentInspections.Count; j++)
                    {
                        if (toSave.EquipmentInspections[j].Id == EquipmentInspectionsData[i].Id)
                        {
                            toSave.EquipmentInspections[j].InspectionFrequency = EquipmentInspectionsData[i].InspectionFrequency;
                            toSave.EquipmentInspections[j].LastInspected = EquipmentInspectionsData[i].LastInspected;
                            toSave.EquipmentInspections[j].InspectionSchemeId = EquipmentInspectionsData[i].InspectionScheme.Id;
                        }
                    }
                }
                else if (EquipmentInspectionsData[i]?.Id == -1)
                {
                    toSave.EquipmentInspections.Add(new EquipmentInspection
                    {
                        Id = -1,
                        InspectionFrequency = EquipmentInspectionsData[i].InspectionFrequency,
                        LastInspected = EquipmentInspectionsData[i].LastInspected,
                        InspectionSchemeId = EquipmentInspectionsData[i].InspectionScheme.Id,
                        EquipmentId = toSave.Id,
                        StorageId = toSave.StorageId,
                        Created = DateTime.Now
                    });
                }
            }

            for (int i = 0; i < EquipmentInspectionsToDelete.Count; i++)
            {
                // Marks matching server inspections as deleted by setting a timestamp instead of
                // removing them from the list.
                if (EquipmentInspectionsToDelete[i]?.Id != 0 && EquipmentInspectionsToDelete[i]?.Id != -1)
                {
                    for (int j = 0; j < toSave.EquipmentInspections.Count; j++)
                    {
                        if (toSave.EquipmentInspections[j].Id == EquipmentInspectionsToDelete[i].Id)
                        {
                            toSave.EquipmentInspections[j].Deleted = DateTime.Now;
                        }
                    }
                }
            }

            // Only statuses with a chosen scheme are stored. A status reset to 0 is simply absent
            // from the dictionary.
            foreach ((EquipmentStatus Status, int SchemeId, string SchemeName) in Statuses)
            {
                if (SchemeId != 0)
                {
                    toSave.StatusSchemeIds.Add(Status.Id, SchemeId);
                }
            }


            toSave.FieldValues = new List<(int Id, string Name, string Value, bool IsHighlight, bool CanBeSearchedOnWithBarcodeScanner)>();

            foreach (EquipmentFieldData field in CurrentFields)
            {
                if (!string.IsNullOrWhiteSpace(field.CurrentValue))
                {
                    toSave.FieldValues.Add((field.Field.Id, field.Field.Name, field.CurrentValue, field.Field.Highlighted, field.Field.AllowBarcodeSearchOption));
                }
            }

            // On update success, new inspections (Id -1) are created, the equipment is saved
            // locally, all inspections are sent and saved locally with the result flag, and the
            // new entries are dropped from the list. Documents queued for deletion are then
            // removed on the server. A failed update returns Error before any of this.
            if (InEditMode)
            {
                if (await EquipmentAdministrationHelper.UpdateEquipment(toSave))
                {
                    List<EquipmentInspection> toCreate = toSave.EquipmentInspections.Where(x => x.Id == -1).ToList();
                    if (toCreate.Count > 0)
                    {
                        await EquipmentAdministrationHelper.CreateEquipmentInspections(toCreate);
                    }

                    ProductManager.Current.SaveAdministrationEquipment(new List<EquipmentMinimal> { toSave });

                    bool result = await EquipmentAdministrationHelper.UpdateEquipmentInspections(toSave.EquipmentInspections);

                    ProductManager.Current.SaveAllEquipmentInspections(toSave.EquipmentInspections, result);

                    // Placeholder -1 entries are removed only after both server calls and the
                    // local save have used them.
                    toSave.EquipmentInspections.RemoveAll(x => x.Id == -1);

                    if (_manualsForDeletion.Count > 0)
                    {
                        for (int i = 0; i < _manualsForDeletion.Count; i++)
                        {
                            EquipmentDocument document = _manualsForDeletion[i];
                            await EquipmentAdministrationHelper.RemoveDocument(toSave.Id, document.Id, EquipmentDocumentType.Document);
                        }
                    }

                    if (_receiptsForDeletion.Count > 0)
                    {
                        for (int i = 0; i < _receiptsForDeletion.Count; i++)
                        {
                            EquipmentDocument document = _receiptsForDeletion[i];
                            await EquipmentAdministrationHelper.RemoveDocument(toSave.Id, document.Id, EquipmentDocumentType.Receipt);
                        }
                    }
                }
                else
                {
                    return ActionType.Error;
                }
            }
            else
            {
                // The server id is checked against <= 0 before it is stored locally and on the
                // inspections.
                toSave.Id = await EquipmentAdministrationHelper.CreateEquipment(toSave);

                if (toSave.Id <= 0)
                {
                    return ActionType.Error;
                }

                ProductManager.Current.SaveAdministrationEquipment(new List<EquipmentMinimal> { toSave });

                // Inspections built before creation carry equipment id 0 and get the new id here.
                for (int i = 0; i < toSave.EquipmentInspections.Count; i++)
                {
                    toSave.EquipmentInspections[i].EquipmentId = toSave.Id;
                }

                if (toSave.EquipmentInspections.Count > 0)
                {
                    bool created = await EquipmentAdministrationHelper.CreateEquipmentInspections(toSave.EquipmentInspections);
                    ProductManager.Current.SaveAllEquipmentInspections(toSave.EquipmentInspections, created);
                }

                // Inspections are fetched again so toSave carries server ids, which the
                // inspection-task step below relies on.
                var equipment = await EquipmentAdministrationHelper.GetEquipmentInspections(toSave.Id);
                toSave.EquipmentInspections = equipment;

                // Appends the new inspection ids to the task's comma-separated list and trims one
                // leading or trailing comma. List "5" with new ids 8 and 9 becomes "5,8,9". An
                // empty list becomes ",8,9" and then "8,9". List "5" with no new ids becomes "5,"
                // and then "5".
                if (FromInspection)
                {
                    List<int> newInspectionIds = new List<int>();

                    foreach (var item in equipment)
                    {
                        newInspectionIds.Add(item.Id);
                    }

                    var newInspection = string.Join(",", newInspectionIds.Select(x => x.ToString()).ToArray());

                    var task = ProductManager.Current.GetStorageEqTaskEvent(InspectionTaskId);

                    if (task != null)
                    {
                        task.InspectionList = task.InspectionList + "," + newInspection;

                        if (task.InspectionList.Last().Equals(','))
                        {
                            task.InspectionList = task.InspectionList.Remove(task.InspectionList.Length - 1, 1);
                        }
                        else if (task.InspectionList.First().Equals(','))
                        {
                            task.InspectionList = task.InspectionList.Remove(0, 1);
                        }

                        await TaskService.Current.UpdateStorageEqTaskEvent(task);
                        ProductManager.Current.SaveStorageEqTaskEvents(new List<StorageEqTaskEvent> { task });
                    }

                    task = null;
                }

                if (toSave.Id <= 0)
                {
                    return ActionType.Error;
                }
            }

            // Documents are uploaded only now, in both modes, because they need the equipment id.
            // Entries already marked uploaded are skipped.
            if (_manuals != null && _manuals.Count > 0)
            {
                await UploadEquipmentDocuments(toSave.Id, _manuals, EquipmentDocumentType.Document);
            }

            if (_receipts != null && _receipts.Count > 0)
            {
                await UploadEquipmentDocuments(toSave.Id, _receipts, EquipmentDocumentType.Receipt);
            }

            ViewModelMessageController.ViewModelResult toPass = new ViewModelMessageController.ViewModelResult { Success = true };
            toPass.AddData(CREATED_EQUIPMENT_KEY, toSave, true);

            // Reformats date field values in the form only. toSave.FieldValues was built earlier,
            // so the saved values keep their original text.
            for (int i = 0; i < CurrentFields.Length; i++)
            {
                EquipmentFieldData field = CurrentFields[i];

                if (field.Field.AnswerType == EquipmentFieldAnswerType.Date)
                {
                    if (DateTime.TryParse(field.CurrentValue, out DateTime parsedDate))
                    {
                        field.CurrentValue = parsedDate.ToString("dd-MM-yyyy - HH:mm");
                        CurrentFields[i] = field;
                    }
                }
            }

            // Listeners are told through a different key for edits and for new equipment, both
            // carrying the saved record.
            if (InEditMode)
            {
                ViewModelMessageController.TriggerCallback(this.GetType(), ActionType.EditSaved, toPass);
            }
            else
            {
                ViewModelMessageController.TriggerCallback(this.GetType(), ActionType.Saved, toPass);
            }

            // The inspection lists are cleared after the callback, so the rows cannot be saved
            // twice.
            EquipmentInspectionsData = new List<EquipmentInspectionSimple>();
            EquipmentInspectionsToDelete = new List<EquipmentInspectionSimple>();
            EquipmentInspectionsToCreate = new List<EquipmentInspectionSimple>();

            return ActionType.Saved;
        }

        #endregion

        #region Media
        /// <summary>
        /// Opens the video player with the link of the entry at this index in the manual or receipt
        /// list.
        /// </summary>
        public void SelectVideo(int index, EquipmentDocumentType type)
        {
            EquipmentDocument document = type == EquipmentDocumentType.Document ? _manuals[index] : _receipts[index];
            ViewModelMessageController.ConstructMessage(typeof(EquipmentVideoPlayerViewModel))
                .Add("url", document.VideoLink)
                .Send();
        }

        /// <summary>
        /// Remembers which list the next added item goes into, then asks the view to show the add
        /// options.
        /// </summary>
        public ActionType OnAdd(EquipmentDocumentType type)
        {
            _currentTypeForDocuments = type;
            return ActionType.ShowAddOptions;
        }

        /// <summary>
        /// Compares the chosen text with the helper's option texts. It marks the form as edited
        /// even if the user later adds nothing.
        /// </summary>
        public ActionType SelectAddOption(int index)
        {
            HasEdited = true;
            string option = AddOptions[index];

            if (option.Equals(EquipmentAdministrationHelper.TextSelectFromExisting))
            {
                SelectExistingDocument();
                return ActionType.SelectFromExisting;
            }
            else if (option.Equals(EquipmentAdministrationHelper.TextAddPhoto))
            {
                return ActionType.SelectPhotoOption;
            }
            else if (option.Equals(EquipmentAdministrationHelper.TextAddYouTubeVideoLink))
            {
                return ActionType.AddYouTubeVideo;
            }

            return ActionType.None;
        }

        /// <summary>
        /// Opens the document picker for the current document type and equipment id. A picked
        /// document is inserted first with only its id, uid and file name. Since it has no bytes
        /// and no link, Save attaches it by id.
        /// </summary>
        void SelectExistingDocument()
        {
            ViewModelMessageController.ConstructMessage(typeof(EquipmentDocumentSelectionViewModel))
                .Add("document_type", _currentTypeForDocuments)
                .Add("equipment_id", _existingId)
                .Send();

            ViewModelMessageController.AddCallback(typeof(EquipmentDocumentSelectionViewModel),
                EquipmentDocumentSelectionViewModel.ActionType.SelectDocument, (ViewModelMessageController.ViewModelResult result) =>
                {
                    if (result.Success)
                    {
                        HasEdited = true;
                        Document doc = result.GetDataForKey<Document>("selected_document");
                        EquipmentDocument toAdd = new EquipmentDocument
                        {
                            Id = doc.Id,
                            Uid = doc.UId,
                            Filename = doc.Name + doc.Extension
                        };

                        if (_currentTypeForDocuments == EquipmentDocumentType.Document)
                        {
                            _manuals.Insert(0, toAdd);
                        }
                        else
                        {
                            _receipts.Insert(0, toAdd);
                        }

                        ShouldReloadUI = true;

                        return true;
                    }

                    return false;
                });
        }

        /// <summary>
        /// The link is stored without bytes, so Save sends it through the video-link call. The
        /// result tells the view to reload the lists.
        /// </summary>
        public ActionType AddYouTubeLink(string name, string link)
        {
            EquipmentDocument toAdd = new EquipmentDocument
            {
                Filename = name,
                VideoLink = link
            };

            HasEdited = true;
            if (_currentTypeForDocuments == EquipmentDocumentType.Document)
            {
                _manuals.Insert(0, toAdd);
            }
            else
            {
                _receipts.Insert(0, toAdd);
            }

            return ActionType.ReloadMetadata;
        }

        /// <summary>
        /// Photos get an empty file name. Their bytes are uploaded as a photo by Save.
        /// </summary>
        public ActionType AddPhoto(byte[] image)
        {
            EquipmentDocument toAdd = new EquipmentDocument
            {
                Filename = "",
                Bytes = image
            };

            HasEdited = true;
            if (_currentTypeForDocuments == EquipmentDocumentType.Document)
            {
                _manuals.Insert(0, toAdd);
            }
            else
            {
                _receipts.Insert(0, toAdd);
            }

            return ActionType.ReloadMetadata;
        }

        /// <summary>
        /// In edit mode the removed entry is also queued so that Save deletes it on the server by
        /// id. In create mode it is only removed from the list.
        /// </summary>
        public ActionType RemoveDocument(int index, EquipmentDocumentType type)
        {
            HasEdited = true;
            if (type == EquipmentDocumentType.Document)
            {
                if (InEditMode)
                {
                    _manualsForDeletion.Add(_manuals[index]);
                }

                _manuals.RemoveAt(index);
            }
            else
            {
                if (InEditMode)
                {
                    _receiptsForDeletion.Add(_receipts[index]);
                }

                _receipts.RemoveAt(index);
            }

            return ActionType.ReloadMetadata;
        }

        /// <summary>
        /// Videos live in the same lists as documents, so removing one is a document removal.
        /// </summary>
        public ActionType RemoveVideo(int index, EquipmentDocumentType type)
        {
            return RemoveDocument(index, type);
        }

        /// <summary>
        /// Index 0 registers a PhotoAdded callback on this type that adds the received image and
        /// asks for a reload, then requests the camera. Index 1 requests the camera roll without
        /// registering a callback here. Any other index returns None.
        /// </summary>
        public ActionType SelectPhotoOption(int index)
        {
            if (index == 0)
            {
                ViewModelMessageController.AddCallback(typeof(EquipmentAdministrationCreationViewModel),
                    ActionType.PhotoAdded, (ViewModelMessageController.ViewModelResult result) =>
                    {
                        byte[] image = result.GetDataForKey<byte[]>(PHOTO_KEY);
                        AddPhoto(image);

                        ShouldReloadUI = true;
                        return false;
                    });

                return ActionType.TakePhoto;
            }
            else if (index == 1)
            {
                return ActionType.SelectFromCameraRoll;
            }

            return ActionType.None;
        }

        /// <summary>
        /// Waits until the helper has loaded the document, then reads the whole file from its
        /// FilePath.
        /// </summary>
        public async Task<byte[]> GetDocument(EquipmentDocument document)
        {
            await EquipmentAdministrationHelper.EnqueueDocumentLoad(document);
            return File.ReadAllBytes(document.FilePath);
        }

        /// <summary>
        /// An entry counts as a video only when it has a non-blank link.
        /// </summary>
        public bool IsVideo(int index, EquipmentDocumentType type)
        {
            EquipmentDocument document = type == EquipmentDocumentType.Document ? _manuals[index] : _receipts[index];
            return !string.IsNullOrWhiteSpace(document.VideoLink);
        }

        /// <summary>
        /// Loads through the helper with the token created in Initialize.
        /// </summary>
        public async Task<byte[]> GetThumbnail(int index, EquipmentDocumentType type)
        {
            EquipmentDocument document = type == EquipmentDocumentType.Document ? _manuals[index] : _receipts[index];
            return await EquipmentAdministrationHelper.LoadThumbnailForDocument(document, _cancellationToken);
        }

        /// <summary>
        /// Returns a copy of the manuals, or an empty array when the list is null.
        /// </summary>
        public EquipmentDocument[] GetDocuments()
        {
            if (_manuals != null)
            {
                return _manuals.ToArray();
            }

            return new List<EquipmentDocument>().ToArray();
        }

        /// <summary>
        /// Returns a copy of the receipts, or an empty array when the list is null.
        /// </summary>
        public EquipmentDocument[] GetReceipts()
        {
            if (_receipts != null)
            {
                return _receipts.ToArray();
            }

            return new List<EquipmentDocument>().ToArray();
        }

        /// <summary>
        /// File names are always shown for both documents and receipts.
        /// </summary>
        public bool ShouldShowDocumentFilenames() => true;

        public bool ShouldShowReceiptFilenames() => true;

        #endregion

        #region Callbacks

        /// <summary>
        /// Handles a storage created from the picker. It adds the storage to the matching list,
        /// re-sorted by name, and fills the origin or the current slot depending on
        /// _selectingOriginStorage. An empty slot on the other side is filled with the same
        /// storage. The breadcrumb is only the storage name. The result is passed on as
        /// StorageAdded on this type, marked with this origin type.
        /// </summary>
        bool OnStorageAdded(ViewModelMessageController.ViewModelResult result)
        {
            if (result.Success)
            {
                EquipmentStorage newStorage = result.GetDataForKey<EquipmentStorage>("new_storage");

                // Main storages go to the main list; any other type is treated as a project
                // storage.
                if (newStorage.Type == StorageType.Main)
                {
                    _mainStorages.Add(newStorage);
                    _mainStorages = _mainStorages.OrderBy(x => x.Name).ToList();
                }
                else
                {
                    _projectStorages.Add(newStorage);
                    _projectStorages = _projectStorages.OrderBy(x => x.Name).ToList();
                }

                if (_selectingOriginStorage)
                {
                    _selectedOriginStorageBreadcrumb = newStorage.Name;
                    _selectedOriginStorage = newStorage;

                    if (_selectedStorage == null)
                    {
                        _selectedStorageBreadcrumb = _selectedOriginStorageBreadcrumb;
                        _selectedStorage = _selectedOriginStorage;
                        _isMainStorage = newStorage.Type == StorageType.Main;
                    }
                }
                else
                {
                    _selectedStorageBreadcrumb = newStorage.Name;
                    _selectedStorage = newStorage;
                    _isMainStorage = newStorage.Type == StorageType.Main;
                    if (_selectedOriginStorage == null)
                    {
                        _selectedOriginStorageBreadcrumb = _selectedStorageBreadcrumb;
                        _selectedOriginStorage = _selectedStorage;
                    }
                }

                result.OriginType = GetType();

                ViewModelMessageController.TriggerCallback(this.GetType(), ActionType.StorageAdded, result);

                return true;
            }

            return false;
        }

        #endregion
    }
}
