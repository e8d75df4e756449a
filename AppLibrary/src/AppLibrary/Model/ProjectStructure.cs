using System.Collections.Generic;

namespace AppLibrary.Model
{
    /// <summary>
    /// Projects and project folders of one level of the project tree.
    /// </summary>
    public class ProjectStructure
    {
        public List<Project> Projects { get; set; }
        public List<ProjectFolder> ProjectFolders { get; set; }
    }
}
