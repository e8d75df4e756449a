/*
 * Menu choice between Cancel, SeeOwn and SeeAll, with Cancel at zero.
 */
namespace AppLibrary.Model {
    public enum MenuItemSeeMode
    {
        Cancel,
        SeeOwn,
        SeeAll
    }
}
