using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Folder of the document library (table docfolders); a folder with a DropboxLink is a link
    /// only. docs and folders keep the lower-case names of the service's JSON.
    /// </summary>
    public class DocumentFolder
    {
        public int Id { get; set; }
        public string FolderName { get; set; }
        public string DropboxLink { get; set; }
        public List<Document> docs { get; set; }
        public List<DocumentFolder> folders { get; set; }
    }
}
