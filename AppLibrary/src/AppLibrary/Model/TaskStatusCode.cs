/*
 * Task status codes starting at 1, so zero matches no member.
 */
namespace AppLibrary.Model
{
    public enum TaskStatusCode
    {
        Created = 1,
        Done = 2,
        Approved = 3,
        Rejected = 4,
        Definable = 5
    }
}
