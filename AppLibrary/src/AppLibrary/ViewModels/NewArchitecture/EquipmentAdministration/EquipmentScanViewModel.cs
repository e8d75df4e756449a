/*
 * Collects equipment by QR or NFC code from a list handed in at startup, then moves the collected
 * items to a target storage and, when the move calls for follow-up schemes, sends the user to
 * answer one scheme or to a scheme list. Initialize must run first. It reads the equipment list,
 * storage ids, breadcrumb and default status, and it creates the scanned list. RegisterScan adds
 * matches to ScannedEquipmentData, and DeleteAtIndex and DeleteWithId remove them. MoveEquipment
 * stores the helper's returned ids and scheme data, which DontAnswerSchemes, AnswerSchemes and
 * OnSchemeAnswered read later. Outcomes go back through the returned ActionType and through
 * ViewModelMessageController callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using static AppLibrary.ViewModels.ViewModelMessageController;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    public class EquipmentScanViewModel : ViewModel
    {
        /// <summary>
        /// Keys read by Initialize from the incoming data; several are reused as keys in the
        /// results and messages sent onward.
        /// </summary>
        public const string EQUIPMENT_KEY = "equipment";
        public const string STORAGE_ID_KEY = "storage_id";
        public const string MASTER_STORAGE_ID_KEY = "master_storage_id";
        public const string IS_MAIN_STORAGE_KEY = "is_main_storage";
        public const string STORAGE_BREADCRUMB_KEY = "storage_breadcrumb";
        public const string STATUS_KEY = "default_status_id";

        public static string TextAlertEquipmentAlreadyRegistered => TextManager.Current.Get("App.EquipmentAdministration", "AlertEquipmentAlreadyRegistered");
        public static string TextAlertEquipmentCouldNotBeFound => TextManager.Current.Get("App.EquipmentAdministration", "AlertEquipmentCouldNotBeFound");
        public static string TextEquipment => TextManager.Current.Get("App.EquipmentAdministration", "Equipment");
        public static string TextMove => TextManager.Current.Get("App.EquipmentAdministration", "Move");
        public static string TextMoveTo => TextManager.Current.Get("App.EquipmentAdministration", "MoveTo");
        public static string TextAlertReturnSchemes => TextManager.Current.Get("App.EquipmentAdministration", "AlertReturnSchemes");
        public static string TextAnswer => TextManager.Current.Get("App.EquipmentAdministration", "Answer");
        public static string TextCantMoveEquipment => TextManager.Current.Get("App.EquipmentAdministration", "CantMoveEquipment");

        public enum SearchMode
        {
            QR,
            NFC
        }

        /// <summary>
        /// Worked out from the current helper settings on every read rather than cached, so a
        /// settings change takes effect at once.
        /// </summary>
        public SearchMode Mode
        {
            get
            {
                if (EquipmentAdministrationHelper.CurrentSettings.ShowQR)
                    return SearchMode.QR;
                else
                    return SearchMode.NFC;
            }
        }

        public bool IsSearching { get; private set; }

        private bool _isMainStorage;
        private int _storageId;
        private int _masterStorageId;

        private EquipmentStatus _status;

        public string StorageBreadcrumb { get; private set; }

        public List<EquipmentMinimal> ScannedEquipmentData { get; private set; }
        public int ScannedEquipmentCount => ScannedEquipmentData?.Count ?? 0;


        private List<EquipmentMinimal> _scannedEquipment;

        private List<EquipmentMinimal> _allMinimalEquipment;

        public List<EquipmentMinimal> UnmoveableEquipment { get; private set; }

        public enum ActionType
        {
            Moved,
            Error,
            AskIfSchemesShouldBeAnswered,
            FinishWithScheme,
            FinishWithMultipleSchemes,
            FinishAndReload,
            MovePrevented,
            Finish
        }

        public struct EquipmentData
        {
            public int Id;
            public string Name;
            public string Code;
        }

        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();

        public EquipmentScanViewModel()
        {
        }

        public override async Task<bool> Initialize()
        {
            // Only the equipment list is required: without it Loaded and the return value are
            // false. The other values fall back to false, 0 or null.
            _allMinimalEquipment = Get<List<EquipmentMinimal>>(EQUIPMENT_KEY, null);
            _isMainStorage = Get<bool>(IS_MAIN_STORAGE_KEY, false);
            _storageId = Get<int>(STORAGE_ID_KEY, 0);
            _masterStorageId = Get<int>(MASTER_STORAGE_ID_KEY, 0);
            StorageBreadcrumb = Get<string>(STORAGE_BREADCRUMB_KEY, null);
            // May stay null; every later use then falls back to status id 0.
            _status = Get<EquipmentStatus>(STATUS_KEY, null);
            _scannedEquipment = new List<EquipmentMinimal>();
            ScannedEquipmentData = new List<EquipmentMinimal>();
            Loaded = _allMinimalEquipment != null;
            return Loaded;
        }

        private async void StartScanTimer()
        {
            await Task.Delay(300);
            IsSearching = false;
        }

        /// <summary>
        /// Holds the last accepted code so that repeated reads of the same tag are ignored.
        /// DeleteAtIndex clears it when the removed item carries that code.
        /// </summary>
        private string _lastScannedCode = null;

        public struct ScanResult
        {
            public bool Success;
            public string AlertMessage;
            public bool Ignore;
        }

        public ScanResult RegisterScan(string code)
        {
            // Requires a non-null code. Only an immediate repeat is ignored: after "A1", "B2",
            // "A1", the third scan is processed and hits the already-registered check.
            if (code.Equals(_lastScannedCode))
                return new ScanResult { Ignore = true };

            _lastScannedCode = code;
            IsSearching = true;
            // A code matches an item when any field value's third element equals it exactly. This
            // duplicate check runs before the lookup, so an item is never added twice.
            if (ScannedEquipmentData.Any(x => x.FieldValues.Any(y => y.Item3.Equals(code))))
            {
                IsSearching = false;
                return new ScanResult { Success = false, AlertMessage = TextAlertEquipmentAlreadyRegistered };
            }
            // When several items share the code, the first one in the list wins.
            EquipmentMinimal scannedEquipment = _allMinimalEquipment.FirstOrDefault(x => x.FieldValues.Any(y => y.Item3.Equals(code)));
            IsSearching = false;
            if (scannedEquipment != null)
            {
                ScannedEquipmentData.Add(scannedEquipment);
                return new ScanResult { Success = true };
            }
            else
                return new ScanResult { Success = false, AlertMessage = TextAlertEquipmentCouldNotBeFound };
        }

        /// <summary>
        /// Triples returned by the helper's move. Going by how triples are built in this class,
        /// they hold equipment id, log entry id and status id. DontAnswerSchemes reports them
        /// unchanged.
        /// </summary>
        private List<(int, int, int)> _currentEquipmentIds;

        /// <summary>
        /// Filled by MoveEquipment. AnswerSchemes and OnSchemeAnswered need a prior MoveEquipment
        /// call that returned AskIfSchemesShouldBeAnswered.
        /// </summary>
        private List<(int equipmentId, EquipmentMinimal equipment, Scheme scheme)> _schemeData;

        public async Task<ActionType> MoveEquipment()
        {
            // Pairs each scanned id with a flag that is true when its status differs from the
            // default. Example: default status 4 gives false for an item with status 4 and true
            // for one with status 7. With no default, the comparison is against 0.
            var ids = ScannedEquipmentData.Select(x => (x.Id, x.StatusId != (_status?.Id ?? 0))).ToList();
            UnmoveableEquipment = new List<EquipmentMinimal>();
            foreach (var id in ids)
            {
                // Any item whose status has PreventLoan blocks the whole move before the helper is
                // called. The caller then reads UnmoveableEquipment to show which items blocked
                // it.
                var equipment = _allMinimalEquipment.FirstOrDefault(x => x.Id == id.Id);
                if (equipment.Status != null && equipment.Status.PreventLoan)
                {
                    UnmoveableEquipment.Add(equipment);
                }
            }
            if (UnmoveableEquipment.Any())
                return ActionType.MovePrevented;
            // The master storage id is sent only for a main storage; otherwise 0 is passed.
            var result = await EquipmentAdministrationHelper.MoveEquipment(ids, _isMainStorage ? _masterStorageId : 0, _storageId, _status?.Id ?? 0);
            // A null result means the move failed and is reported as unsuccessful. An empty list
            // means no follow-up: each id is reported with log entry 0 and the default status id.
            if (result == null)
            {
                ViewModelMessageController.TriggerCallback(typeof(EquipmentScanViewModel), ActionType.Moved, new ViewModelResult { Success = false });
                return ActionType.Error;
            }
            else if (result.Count == 0)
            {
                var mesResult = new ViewModelResult() { Success = true }
                .AddData("moved_equipment_ids", ids.Select(x => (x.Id, 0, _status?.Id ?? 0)).ToList())
                .AddData(IS_MAIN_STORAGE_KEY, _isMainStorage)
                .AddData("new_storage_id", _storageId)
                .AddData("new_master_storage_id", _masterStorageId);
                ViewModelMessageController.TriggerCallback(typeof(EquipmentScanViewModel), ActionType.Moved, mesResult);
                return ActionType.Finish;
            }
            else
            {
                _currentEquipmentIds = result;
                _schemeData = await EquipmentAdministrationHelper.GetSchemeDataForEquipment(result, _allMinimalEquipment, _storageId);
                // Finding no schemes ends the same way as the empty result. Otherwise the caller
                // asks the user, then calls AnswerSchemes or DontAnswerSchemes.
                if (_schemeData.Count == 0)
                {
                    var mesResult = new ViewModelResult() { Success = true }
                    .AddData("moved_equipment_ids", ids.Select(x => (x.Id, 0, _status?.Id ?? 0)).ToList())
                    .AddData(IS_MAIN_STORAGE_KEY, _isMainStorage)
                    .AddData("new_storage_id", _storageId)
                    .AddData("new_master_storage_id", _masterStorageId);
                    ViewModelMessageController.TriggerCallback(typeof(EquipmentScanViewModel), ActionType.Moved, mesResult);
                    return ActionType.Finish;
                }
                else
                {
                    return ActionType.AskIfSchemesShouldBeAnswered;
                }
            }
        }

        /// <summary>
        /// Finishes without schemes by triggering the callback registered for
        /// SelectEquipmentStorageViewModel, not the one for this class.
        /// </summary>
        public ActionType DontAnswerSchemes()
        {
            var result = new ViewModelResult { Success = true }
            .AddData("moved_equipment_ids", _currentEquipmentIds)
            .AddData("new_storage_id", _storageId)
            .AddData("new_master_storage_id", _masterStorageId);
            ViewModelMessageController.TriggerCallback(typeof(SelectEquipmentStorageViewModel), ActionType.Finish, result);
            return ActionType.Finish;
        }

        public async Task<ActionType> AnswerSchemes()
        {
            // One scheme is answered in place. More than one goes to the scheme list view together
            // with the storage context. Zero yields Error.
            switch (_schemeData.Count)
            {
                case 1:
                    var (_, equipment, scheme) = _schemeData[0];
                    // The scheme is set before the question view is prepared and started, so Begin
                    // works on this equipment's scheme.
                    SchemeModel.Current.SetScheme(scheme);
                    QuestionResponseViewModel.Current.PrepareForLogEntry(equipment.Name, _schemeData[0].equipmentId, _status?.Id ?? 0);
                    await QuestionResponseViewModel.Current.Begin(0);

                    // Registers the handler that turns the answered scheme's log entry into the
                    // moved result.
                    ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), AppLibrary.NewDesign.QuestionResponseViewModel.ActionType.AnsweredScheme, OnSchemeAnswered);
                    return ActionType.FinishWithScheme;
                case > 1:
                    ViewModelMessageController.ConstructMessage(typeof(EquipmentAdministrationSchemeListViewModel))
                        .Add("scheme_list", _schemeData)
                        .Add(STORAGE_ID_KEY, _storageId)
                        .Add(MASTER_STORAGE_ID_KEY, _masterStorageId)
                        .Add(IS_MAIN_STORAGE_KEY, _isMainStorage)
                        .Add("status_id", _status?.Id ?? 0)
                        .Send();
                    return ActionType.FinishWithMultipleSchemes;
                default:
                    return ActionType.Error;
            }
        }

        /// <summary>
        /// Reports only the first scheme entry's equipment. It is paired with the answered log
        /// entry id (0 when absent) and the default status id.
        /// </summary>
        public bool OnSchemeAnswered(ViewModelResult result)
        {
            var logResult = new ViewModelResult { Success = true }
            .AddData("moved_equipment_ids", new List<(int, int, int)> { (_schemeData[0].equipment.Id, result.GetDataForKey("log_entry_id", 0), _status?.Id ?? 0) })
            .AddData("new_storage_id", _storageId)
            .AddData(IS_MAIN_STORAGE_KEY, _isMainStorage)
            .AddData("new_master_storage_id", _masterStorageId);
            ViewModelMessageController.TriggerCallback(typeof(EquipmentScanViewModel), ActionType.Moved, logResult);
            return true;
        }

        /// <summary>
        /// Out-of-range indexes are ignored, so DeleteWithId passes -1 for an unknown id and
        /// nothing happens.
        /// </summary>
        public void DeleteAtIndex(int index)
        {
            if (index >= 0 && index < ScannedEquipmentData.Count)
            {
                var equipment = ScannedEquipmentData[index];
                ScannedEquipmentData.RemoveAt(index);
                // Clearing the remembered code lets the same tag be scanned again straight after
                // removal.
                if (_lastScannedCode != null && equipment.FieldValues.Any(y => y.Item3.Equals(_lastScannedCode)))
                    _lastScannedCode = null;
            }
        }

        public void DeleteWithId(int id)
        {
            DeleteAtIndex(ScannedEquipmentData.FindIndex(x => x.Id == id));
        }
    }
}
