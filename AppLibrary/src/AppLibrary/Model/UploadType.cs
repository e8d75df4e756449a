/*
 * Two upload kinds: TaskCreated at zero and StatusChanged at one.
 */
namespace AppLibrary.Model
{
    public enum UploadType
    {
        TaskCreated,
        StatusChanged
    }
}
