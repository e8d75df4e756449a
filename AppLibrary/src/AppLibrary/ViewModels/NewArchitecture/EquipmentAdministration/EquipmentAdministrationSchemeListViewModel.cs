/*
 * Walks the user through the question schemes attached to a list of equipment and reports which of
 * them were answered. Initialize reads the scheme list, storage ids and status id passed in by the
 * caller. For each chosen row, PrepareScheme hands the scheme to the shared question screen and
 * registers OnSchemeAnswered to receive its result. OnSchemeAnswered records the outcome for the
 * row remembered in _currentSchemeIndex. FinishAnswering then sends the equipment ids, with their
 * outstanding log entry ids, back through the Finish callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    public class EquipmentAdministrationSchemeListViewModel : ViewModel
    {
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        #region Constants
        public const string SCHEME_LIST_KEY = "scheme_list";
        public const string STORAGE_ID_KEY = "storage_id";
        public const string MASTER_STORAGE_ID_KEY = "master_storage_id";
        public const string STATUS_ID_KEY = "status_id";
        public const string IS_MAIN_STORAGE_KEY = "is_main_storage";
        #endregion

        #region Fields
        /// <summary>
        /// Each entry holds a log entry id, the equipment and its scheme, in the same order as the
        /// rows of EquipmentWithSchemes.
        /// </summary>
        private List<(int, EquipmentMinimal, Scheme)> _schemes;

        private bool _isMainStorage;
        private int _storageId;
        private int _masterStorageId;
        private int _statusId;

        /// <summary>
        /// Ids of equipment whose scheme was answered successfully; it drives both the row flags
        /// and the zeroed log entry ids in FinishAnswering.
        /// </summary>
        private List<int> _answered;
        /// <summary>
        /// Set by PrepareScheme and read by OnSchemeAnswered, so an answer is always credited to
        /// the row most recently prepared.
        /// </summary>
        private int _currentSchemeIndex;
        #endregion

        #region Properties
        public static string TextReturnSchemes => TextManager.Current.Get("App.EquipmentAdministration", "ReturnSchemes");

        public (EquipmentMinimal, bool)[] EquipmentWithSchemes { get; private set; }
        #endregion

        #region Lifecycle
        public override Task<bool> Initialize()
        {

            _schemes = Get<List<(int, EquipmentMinimal, Scheme)>>(SCHEME_LIST_KEY);
            _isMainStorage = Get<bool>(IS_MAIN_STORAGE_KEY);
            _storageId = Get<int>(STORAGE_ID_KEY);
            _masterStorageId = Get<int>(MASTER_STORAGE_ID_KEY);
            _statusId = Get<int>(STATUS_ID_KEY);

            _answered = new List<int>();

            // Every row starts unanswered, and the order follows _schemes so row indexes line up.
            EquipmentWithSchemes = _schemes.Select(x => (x.Item2, false)).ToArray(); 

            Loaded = EquipmentWithSchemes != null;
            return Task.FromResult(Loaded);
        }
        #endregion

        #region Actions
        /// <summary>
        /// The row indexes _schemes directly, so a row outside its range throws before any state
        /// changes.
        /// </summary>
        public async Task PrepareScheme(int row)
        {
            var (logEntryId, equipment, scheme) = _schemes[row];
            _currentSchemeIndex = row;
            SchemeModel.Current.SetScheme(scheme);
            QuestionResponseViewModel.Current.PrepareForLogEntry(equipment.Name, logEntryId, _statusId);
            await QuestionResponseViewModel.Current.Begin();
            // The callback is registered only after Begin has completed, so OnSchemeAnswered
            // handles answers reported after that point.
            ViewModelMessageController.AddCallback(typeof(QuestionResponseViewModel), QuestionResponseViewModel.ActionType.AnsweredScheme, OnSchemeAnswered);
        }

        public void FinishAnswering()
        {
            List<(int, int, int)> list = new List<(int, int, int)>();
            foreach (var (logEntryId, equipment, scheme) in _schemes)
            {
                if (_answered.Contains(equipment.Id))
                {
                    // An answered entry reports log entry 0; for example, entries (log 12,
                    // equipment 5) and (log 13, equipment 7), with only 5 answered, give (5, 0,
                    // status) and (7, 13, status).
                    list.Add((equipment.Id, 0, equipment.StatusId));
                }
                else
                {
                    list.Add((equipment.Id, logEntryId, equipment.StatusId));
                }
            }

            var result = new ViewModelMessageController.ViewModelResult()
            {
                Success = true
            }.AddData("moved_equipment_ids", list)
            .AddData(EquipmentAdministrationSchemeListViewModel.IS_MAIN_STORAGE_KEY, _isMainStorage)
            .AddData("new_storage_id", _storageId)
            .AddData("new_master_storage_id", _masterStorageId);
            // The storage ids and main-storage flag read in Initialize are passed back unchanged
            // with the result.
            ViewModelMessageController.TriggerCallback(typeof(EquipmentAdministrationSchemeListViewModel), ActionType.Finish, result);
        }

        private bool OnSchemeAnswered(ViewModelMessageController.ViewModelResult result)
        {
            var (logEntryId, equipment, scheme) = _schemes[_currentSchemeIndex];
            if (result.Success)
            {
                logEntryId = 0;
                equipment.MissingSchemeResponseOnLogEntryId = 0;
                _answered.Add(equipment.Id);
            }
            else
            {
                // A failed or cancelled answer marks the equipment as still missing a response on
                // its log entry.
                equipment.MissingSchemeResponseOnLogEntryId = logEntryId;
            }

            // Flags are rebuilt from _answered, so an equipment id answered once shows as answered
            // on every row with that id.
            EquipmentWithSchemes = _schemes.Select(x => (x.Item2, _answered.Contains(x.Item2.Id))).ToArray();

            return true;
        }
        #endregion

        #region Types
        public enum ActionType
        {
            None,
            GoToQuestionList,
            Finish
        }
        #endregion
    }
}
