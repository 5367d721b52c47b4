using System;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// A failure of the client's own services, such as the preference store or the caches.
    /// </summary>
    [System.Serializable]
    public class TeamFoundationException : CoreException
    {
        public TeamFoundationException(string message)
            : this(message, null)
        {
        }

        public TeamFoundationException(string message, Exception innerException)
            : base(new Status(Severity.ERROR, message), innerException)
        {
        }
    }
}
