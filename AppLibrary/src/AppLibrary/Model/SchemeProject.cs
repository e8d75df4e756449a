/*
 * Pairs a project id with a scheme id, plus a sort order and drawing ids.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class SchemeProject
    {
        public int ProjectId { get; set; }
        public int SchemeId { get; set; }
        public int OrderBy { get; set; }
        public List<int> DrawingIds { get; set; }
    }
}
