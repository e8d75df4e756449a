/*
 * Outcome of an upload: a success flag, a message and an error count.
 */
namespace AppLibrary.NewDesign
{
    public struct FinishedUploadResult
    {
        public bool Success;
        public string Message;
        public int ErrorCount;
    }
}
