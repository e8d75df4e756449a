/*
 * Describes a folder, linked to its parent by id, holding project ids.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class ProjectFolder
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int OrderBy { get; set; }
        public List<int> ProjectIds { get; set; }

        public ProjectFolder()
        {
            // Empty list lets callers add ids without null checks.
            ProjectIds = new List<int>();
        }
    }
}
