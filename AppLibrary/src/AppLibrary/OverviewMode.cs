/*
 * Overview modes for tasks, schemes, documentation and predefined items.
 */
namespace AppLibrary {
    public enum OverviewMode
    {
        Task,
        Scheme,
        Documentation,
        Predefined
    }
}
