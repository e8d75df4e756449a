/*
 * Backs a screen that creates a storage of the type passed in under TYPE_KEY, which defaults to
 * main. Initialize must run first. For a main storage it loads every equipment status and marks
 * each one active, while other types get empty arrays. ToggleStatus flips entries in the parallel
 * ActiveStatuses array. Save turns the active entries into status ids, asks EquipmentService to
 * create the storage, and on a positive id broadcasts the new storage's details to listeners of
 * this view model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    public class EquipmentAdministrationCreateStorageViewModel : ViewModel
    {
        public enum ActionType { None, Error, Saved }

        public const string TYPE_KEY = "type";
        public const string ID_KEY = "id";
        public const string NAME_KEY = "name";
        public const string STATUS_IDS_KEY = "status_ids";

        /// <summary>
        /// Each access looks the localized text up again from TextManager.
        /// </summary>
        public static string TextName => TextManager.Current.Get("App.EquipmentAdministration", "Name");
        public static string TextStatuses => TextManager.Current.Get("App.EquipmentAdministration", "Statuses");
        public static string TextCreateStorage => TextManager.Current.Get("App.EquipmentAdministration", "CreateStorage");

        private StorageType _type;

        public EquipmentStatus[] Statuses { get;  private set; }
        /// <summary>
        /// Parallel to Statuses: entry i says whether Statuses[i] will be attached on Save.
        /// </summary>
        public bool[] ActiveStatuses { get; private set; }

        public EquipmentAdministrationCreateStorageViewModel()
        { }
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();

        public override async Task<bool> Initialize()
        {
            _type = Get(TYPE_KEY, StorageType.Main);
            if (_type == StorageType.Main)
            {
                Statuses = (await ProductManager.Current.GetAllEquipmentStatusesAsync()).ToArray();
                ActiveStatuses = Statuses.Select(x => true).ToArray();
            }
            else
            {
                Statuses = new EquipmentStatus[0];
                ActiveStatuses = new bool[0];
            }
            Loaded = true;
            return Loaded;
        }

        public void ToggleStatus(int index)
        {
            // index must lie inside ActiveStatuses; for project storages the array is empty, so
            // any index throws.
            ActiveStatuses[index] = !ActiveStatuses[index];
        }

        public async Task<ActionType> Save(string name)
        {
            var id = 0;
            var ids = new List<int>();
            if (_type == StorageType.Main)
            {
                // Walks the parallel arrays in order, so with three statuses and entries [true,
                // false, true] the ids are those of the first and third statuses.
                for (int i = 0; i < ActiveStatuses.Length; i++)
                {
                    if (ActiveStatuses[i])
                        ids.Add(Statuses[i].Id);
                }
                id = await EquipmentService.Current.CreateMainStorage(name, ids.ToArray());
            }
            else
            {
                // Project storages take no statuses, so ids stays empty and is sent empty in the
                // callback.
                id = await EquipmentService.Current.CreateProjectStorage(name);
            }

            // Only a positive id counts as created; zero or less yields Error without any
            // callback.
            if (id > 0)
            {
                ViewModelMessageController.TriggerCallback(typeof(EquipmentAdministrationCreateStorageViewModel), ActionType.Saved, new ViewModelMessageController.ViewModelResult { Success = true }
                    .AddData(ID_KEY, id, true)
                    .AddData(TYPE_KEY, _type, true)
                    .AddData(NAME_KEY, name, true)
                    .AddData(STATUS_IDS_KEY, ids, true));
                return ActionType.Saved;
            }

            return ActionType.Error;
        }
    }
}
