/*
 * Wraps an outcome flag, message and payload, either as object or as a typed T.
 */
namespace AppLibrary.Model
{
    public class Result
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int MessageId { get; set; }
        public object Data { get; set; }

        /// <summary>
        /// Plain cast: throws InvalidCastException if Data is another type.
        /// </summary>
        public T GetData<T>()
        {
            return (T)Data;
        }
    }

    public class Result<T>
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int MessageId { get; set; }
        public T Data { get; set; }
    }
}
