/*
 * Priority color with a display name; a lower Priority value takes precedence in ValidateForColor.
 */
namespace AppLibrary
{
    public class ServicePriorityColor
    {
        public int Id { get; set; }
        public string Color { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
    }
}
