/*
 * Text of a queued toast and its length as a double.
 */
namespace AppLibrary
{
    public class ToastMessage
    {
        public double Length { get; set; }
        public string Message { get; set; }
    }
}
