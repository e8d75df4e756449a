namespace AppLibrary.Service
{
    /// <summary>
    /// Error body the server sends with a non-success status to the BaseServiceNew calls.
    /// </summary>
    public class ServiceError
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
    }
}
