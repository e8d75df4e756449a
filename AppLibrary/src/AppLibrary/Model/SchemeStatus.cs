/*
 * Completion state of a scheme, with NotCompleted as the zero default.
 */
namespace AppLibrary.Model
{
    public enum SchemeStatus
    {
        NotCompleted,
        Completed
    }
}
