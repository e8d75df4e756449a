/*
 * Lets the user browse document folders and pick one document, optionally linking it to a piece of
 * equipment. The first screen receives no documents or folders and loads the global folder tree
 * from DocumentService. Each SelectFolder call sends that folder's contents to a new instance of
 * this view model along with the equipment id and document type, so deeper levels skip the fetch.
 * SelectDocument ends the walk: it links the document when an equipment id is set and returns it
 * through the SelectDocument callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service;

namespace AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration
{
    using Task = System.Threading.Tasks.Task;
    public class EquipmentDocumentSelectionViewModel : ViewModel
    {
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        #region Constants
        public const string DOCUMENTS_KEY = "documents";
        public const string FOLDERS_KEY = "folders";
        public const string EQUIPMENT_ID_KEY = "equipment_id";
        public const string DOCUMENT_TYPE_KEY = "document_type";
        public const string SELECTED_DOCUMENT_KEY = "selected_document";
        #endregion

        #region Fields
        public Document[] Documents;
        public DocumentFolder[] Folders;

        private int _equipmentId;
        private EquipmentDocumentType _documentType;
        #endregion

        #region Lifecycle
        public override async Task<bool> Initialize()
        {
            
            Documents = Get<Document[]>(DOCUMENTS_KEY);
            Folders = Get<DocumentFolder[]>(FOLDERS_KEY);
            _equipmentId = Get<int>(EQUIPMENT_ID_KEY);
            _documentType = Get<EquipmentDocumentType>(DOCUMENT_TYPE_KEY);

            // Data is fetched only when the caller supplied neither array; if either is present,
            // the level is treated as already loaded.
            if (Documents == null && Folders == null)
            {
                var result = await DocumentService.Current.GetGlobalDocuments();
                if (result.Success)
                {
                    // Folders with a non-blank DropboxLink are left out here and at every deeper
                    // level.
                    Folders = (result.Data as List<DocumentFolder>).Where(x => string.IsNullOrWhiteSpace(x.DropboxLink)).ToArray();
                    Documents = new Document[] { };
                    // Documents was just emptied, so this tests for exactly one root folder; its
                    // documents and subfolders become the top level instead of showing a single
                    // folder.
                    if (Folders.Length == 1 && Documents.Length == 0)
                    {
                        Documents = Folders[0].docs?.ToArray() ?? new Document[] { };
                        Folders = Folders[0].folders.Where(x => string.IsNullOrWhiteSpace(x.DropboxLink)).ToArray();
                    }

                    Loaded = true;
                }
            }
            else
            {
                Loaded = true;
            }

            // If the fetch fails, Loaded is not set here and its current value is returned.
            return Loaded;
        }
        #endregion

        #region Actions
        public ActionType SelectFolder(int index)
        {
            var folder = Folders[index];
            // Only folders with documents or subfolders can be opened; an empty folder reports
            // NoContent.
            if (folder.docs == null || folder.docs.Count == 0)
            {
                if (folder.folders == null || !folder.folders.Any())
                {
                    // No message is sent in this case, so the caller stays on the current level.
                    return ActionType.NoContent;
                }
            }

            ViewModelMessageController.ConstructMessage(GetType())
                .Add(DOCUMENTS_KEY, folder.docs?.ToArray() ?? new Document[] { })
                .Add(FOLDERS_KEY, folder.folders?.Where(x => string.IsNullOrWhiteSpace(x.DropboxLink)).ToArray())
                .Add(EQUIPMENT_ID_KEY, _equipmentId)
                .Add(DOCUMENT_TYPE_KEY, _documentType)
                .Send();

            return ActionType.NextStructure;
        }

        public async Task SelectDocument(int index)
        {
            var document = Documents[index];
            // An equipment id of 0 means there is nothing to link, and the document is only
            // returned to the caller.
            if (_equipmentId != 0)
            {
                await EquipmentAdministrationHelper.AddDocument(_equipmentId, document.Id, _documentType);
            }

            var result = new ViewModelMessageController.ViewModelResult { Success = true }
            .AddData(SELECTED_DOCUMENT_KEY, document);

            ViewModelMessageController.TriggerCallback(GetType(), ActionType.SelectDocument, result);
        }
        #endregion

        #region Types
        public enum ActionType
        {
            NextStructure,
            NoContent,
            SelectDocument
        }
        #endregion
    }
}
