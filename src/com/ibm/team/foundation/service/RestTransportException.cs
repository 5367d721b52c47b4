using System;
using com.ibm.team.repository;

namespace com.ibm.team.foundation.service
{
    /// <summary>
    /// A REST request failed below HTTP: the server could not be reached, the connection broke,
    /// or the local endpoint is not running. The client treats it as an I/O error of the
    /// repository.
    /// </summary>
    [System.Serializable]
    public class RestTransportException : TeamRepositoryException
    {
        public RestTransportException(string message)
            : base(message)
        {
        }

        public RestTransportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
