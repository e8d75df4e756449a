/*
 * Plain data record pairing a project id with a menu item id, plus two boolean settings.
 */
namespace AppLibrary
{
    public class ProjectMenuItem
    {
        public int ProjectId { get; set; }
        public int MenuItemId { get; set; }
        public bool MandatoryDrawingMarking { get; set; }
        public bool HasSchemes { get; set; }
    }
}
