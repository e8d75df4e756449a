/*
 * Placement modes with explicit codes: None 0, Scheme 1, Documentation 100 and Task 400.
 */
namespace AppLibrary.NewDesign
{
    public enum PlacementMode
    {
        None,
        Documentation = 100,
        Scheme = 1,
        Task = 400
    }
}
