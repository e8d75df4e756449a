using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Folder in a project's drawing tree (table drawing_folder); Id 0 is the root. Folders and
    /// Drawings start empty.
    /// </summary>
    public class DrawingFolder
    {
        public int Id { get; set; }
        public string FolderName { get; set; }
        public int MasterProjectId { get; set; }
        public int MasterFolderId { get; set; }
        public int ParentId { get; set; }
        public int OrderBy { get; set; }
        public List<DrawingFolder> Folders { get; set; }
        public List<Drawing> Drawings { get; set; }

        public DrawingFolder()
        {
            Folders = new List<DrawingFolder>();
            Drawings = new List<Drawing>();
        }
    }
}
