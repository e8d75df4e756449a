/*
 * Menu item kinds numbered from one; TaskList is an alias of Assignment (4).
 */
namespace AppLibrary.Model
{
    public enum MenuItemType
    {
        Documentation = 1,
        Scheme = 2,
        SchemeWithDescription = 3,
        Assignment = 4,
        TaskList = Assignment
    }
}
