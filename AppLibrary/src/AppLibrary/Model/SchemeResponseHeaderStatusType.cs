/*
 * Status codes with explicit gaps: Created is 1, then 2 and 3, then 5, 7, 8 and 10.
 */
namespace AppLibrary.Model
{
    public enum SchemeResponseHeaderStatusType
    {
        Created = 1,
        SchemeForTaskCreated,
        SchemeForTaskReady,
        ReadyForUpload = 5,
        PartNotUploaded = 7,
        PartHeaderUploaded = 8,
        Uploaded = 10
    }
}
