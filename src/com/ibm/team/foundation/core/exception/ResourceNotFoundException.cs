using System;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// Represents error that occurrs when a content
    /// cannot be found with the given uri.
    /// </summary>
    public sealed class ResourceNotFoundException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceNotFoundException"/> class.
        /// </summary>
        public ResourceNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceNotFoundException"/> class.
        /// </summary>
        public ResourceNotFoundException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
