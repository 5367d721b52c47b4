/*
 * Exception type carrying a message and, optionally, the inner exception that caused it, with no
 * state of its own.
 */
using System;

namespace com.ibm.team.filesystem.common
{
    public class FSDaemonConnectionException : Exception
    {
        public FSDaemonConnectionException(string message)
            :  base (message)
        { }

        public FSDaemonConnectionException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
