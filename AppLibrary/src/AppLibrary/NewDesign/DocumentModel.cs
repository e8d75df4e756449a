using System.Collections.Generic;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Holds the document folders and the document the user opened. It is shared through Current.
    /// </summary>
    public class DocumentModel
    {
        private static DocumentModel _current;

        public static DocumentModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new DocumentModel();
                }
                return _current;
            }
        }

        private DocumentModel()
        {
        }

        public string TextDocumentsTitle => TextManager.Current.Get("App.ProjectList", "Documents");
        public string TextNoFolderNoDocument => TextManager.Current.Get("App.Documents", "NoFolderNoDocument");
        public string TextPdfDocument => TextManager.Current.Get("App.Documents", "PdfDocument");
        public string TextExcelDocument => TextManager.Current.Get("App.Documents", "ExcelDocument");
        public string TextWordDocument => TextManager.Current.Get("App.Documents", "WordDocument");
        public string TextDocument => TextManager.Current.Get("App.Documents", "Document");

        /// <summary>
        /// Top-level folders of the long-pressed project's master project, or the company's global
        /// folders when no project was long-pressed; empty when they could not be loaded.
        /// </summary>
        public List<DocumentFolder> Folders { get; private set; } = new List<DocumentFolder>();

        /// <summary>
        /// The folder opened in the list; null at the top.
        /// </summary>
        public DocumentFolder CurrentFolder { get; set; }

        public Document CurrentDocument { get; set; }

        public async Task LoadDocuments()
        {
            Project project = ProjectModel.Current.LongPressProject;
            Result result = project != null
                ? await Helper.Current.DocumentsGetByMasterProjectId(project.MasterProjectId)
                : await Helper.Current.DocumentsGlobal();

            Folders = (result.Success ? result.Data as List<DocumentFolder> : null) ?? new List<DocumentFolder>();
        }

        public void ClearCurrentFolder()
        {
            CurrentFolder = null;
        }
    }
}
