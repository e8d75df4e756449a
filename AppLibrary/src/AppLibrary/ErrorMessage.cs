/*
 * Title and text of one message held in InfoHandler's message queue.
 */
namespace AppLibrary
{
    public class ErrorMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
