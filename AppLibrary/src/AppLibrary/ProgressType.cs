/*
 * Progress states: InProgress at zero and Done at one.
 */
namespace AppLibrary {
    public enum ProgressType
    {
        InProgress,
        Done
    }
}
