namespace com.ibm.team.scm.common.exceptions
{
    using System;

    /// <summary>
    /// This exception indicates that the specified path could not be found on the local file system.
    /// </summary>
    public class LocalFileNotFoundException : Exception
    {
        /// <summary>
        /// Instantiates the exception
        /// </summary>
        public LocalFileNotFoundException()
        {
        }
    }
}
