/*
 * Drives a scheme picker that browses a folder tree. Initialize reads a tuple of all schemes and
 * all folders under SCHEMES_KEY and shows the top level. Root folders come first, as entries whose
 * MenuItemName is IS_FOLDER, followed by schemes in no folder sorted by name. LoadFolderContents
 * rebuilds Schemes for one folder the same way. Both selection methods broadcast the chosen entry
 * under SELECTED_SCHEME_KEY to listeners of this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    public class EquipmentSchemeSelectionViewModel : ViewModel
    {
        public enum ActionType { SchemeSelected}
        /// <summary>
        /// Static, so it is shared by every instance; SelectSchemeById sets it to true and nothing
        /// here resets it.
        /// </summary>
        public static bool schemeSelected = false;
        public const string SCHEMES_KEY = "schemes";
        public const string SELECTED_SCHEME_KEY = "selected_scheme";
        public const string SCHEME_FOLDERS_KEY = "scheme_folders";
        public const string IS_FOLDER = "FOLDER";
        public (EquipmentSchemeData[], List<SchemeFolder>) _schemesAndFolders;
        public List<SchemeFolder> SchemeFolders { get; set; }
        public List<EquipmentSchemeData> Schemes { get; set; }
        public EquipmentSchemeData[] _totalSchemeList;
        public EquipmentSchemeSelectionViewModel()
        {
        }
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();

        public override async Task<bool> Initialize()
        {
            _schemesAndFolders = Get<(EquipmentSchemeData[], List<SchemeFolder>)>(SCHEMES_KEY, default);
            SchemeFolders = _schemesAndFolders.Item2;
            _totalSchemeList = _schemesAndFolders.Item1;
            Schemes = new List<EquipmentSchemeData>();
            foreach (SchemeFolder folder in SchemeFolders)
            {
                // A ParentId of 0 marks a root folder.
                if (folder.ParentId == 0) {
                    Schemes.Add(new EquipmentSchemeData { Id = folder.Id, Name = folder.Name, MenuItemName = IS_FOLDER });
                }
            }

            // A null or empty SchemeFolderList marks a scheme that lives at the top level.
            Schemes.AddRange(_totalSchemeList.Where(x => x.SchemeFolderList == null || (!x.SchemeFolderList.Any())).OrderBy(x => x.Name));
            Loaded = true;
            return Loaded;
        }
        public async Task<bool> LoadFolderContents(SchemeFolder selectedFolder)
        {
            Schemes = new List<EquipmentSchemeData>();
            foreach (SchemeFolder folder in SchemeFolders)
            {
                if (folder.ParentId == selectedFolder.Id){
                    Schemes.Add(new EquipmentSchemeData { Id = folder.Id, Name = folder.Name, MenuItemName = IS_FOLDER });
                }
            }
            // Schemes whose SchemeFolderList includes the folder's id are listed, so a scheme in
            // several folders shows up under each of them.
            Schemes.AddRange(_totalSchemeList.Where(x => x.SchemeFolderList != null && x.SchemeFolderList.Contains(selectedFolder.Id)).OrderBy(x => x.Name));
            // Loaded turns false when the folder has neither subfolders nor schemes.
            Loaded = Schemes.Any();
            return Loaded;
        }

        public void SelectScheme(int section, int row)
        {
            // Only row indexes Schemes, so the entry sent may be a folder entry, recognizable by
            // MenuItemName equal to IS_FOLDER.
            var scheme = Schemes[row];
            ViewModelMessageController.TriggerCallback(typeof(EquipmentSchemeSelectionViewModel),ActionType.SchemeSelected, new ViewModelMessageController.ViewModelResult { Success = true }.AddData(SELECTED_SCHEME_KEY, scheme, true));
        }
        public void SelectSchemeById(int id)
        {

            // Searches the full list rather than the current view, so any scheme can be picked
            // whichever folder is open; an unknown id sends nothing.
            var scheme = _totalSchemeList.FirstOrDefault(x => x.Id == id);
            if (scheme != null)
            {
                ViewModelMessageController.TriggerCallback(typeof(EquipmentSchemeSelectionViewModel), ActionType.SchemeSelected, new ViewModelMessageController.ViewModelResult { Success = true }.AddData(SELECTED_SCHEME_KEY, scheme, true));
                schemeSelected = true;
            }
        }
    }
}
