/*
 * Chooses whether coloring follows status or priority; FromStatus is the zero default.
 */
namespace AppLibrary.Model
{
    public enum ColoringMode
    {
        FromStatus,
        FromPriority
    }
}
