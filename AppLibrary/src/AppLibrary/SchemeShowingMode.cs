/*
 * Scheme showing modes: all is 0, in progress is 1 and done is 2.
 */
namespace AppLibrary {
    public enum SchemeShowingMode
    {
        ShowAll = 0,
        ShowInProgress = 1,
        ShowDone = 2
    }
}
