/*
 * Sealed exception for a failed content download, built from a message alone or with its causing
 * exception.
 */
using System;

namespace com.ibm.team.foundation.core.exception
{
    public sealed class ContentDownloadFailedException : Exception
    {
        public ContentDownloadFailedException(string message)
            : base(message)
        {
        }

        public ContentDownloadFailedException(string message, Exception e)
            : base(message, e)
        {
        }
    }
}
