using System;

namespace AppLibrary.Service
{
    /// <summary>
    /// Thrown by BaseServiceNew when the server answers with an error; Error holds its body.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceError Error { get; }

        public ServiceException(ServiceError error) : base(error?.Message)
        {
            Error = error;
        }
    }
}
