using System;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// An exception that carries a Status: its message is the status message, and the error
    /// dialogs take the severity from the status and list the Details.
    /// </summary>
    [System.Serializable]
    public class CoreException : Exception
    {
        public CoreException(Status status)
            : this(status, null)
        {
        }

        public CoreException(Status status, Exception innerException)
            : base(status == null ? null : status.Message, innerException)
        {
            this.Status = status;
        }

        public Status Status { get; private set; }

        /// <summary>
        /// Further sections for the error dialogs, in the order shown; none by default.
        /// </summary>
        public virtual ExceptionDetail[] Details
        {
            get { return new ExceptionDetail[0]; }
        }
    }
}
