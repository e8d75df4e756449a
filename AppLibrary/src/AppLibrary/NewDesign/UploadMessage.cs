/*
 * Upload progress message with a title, text, integer progress and a done flag.
 */
namespace AppLibrary.NewDesign
{
    public struct UploadMessage
    {
        public string Title;
        public string Message;
        public int Progress;
        public bool Done;
    }
}
