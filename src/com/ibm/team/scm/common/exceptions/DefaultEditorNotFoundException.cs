namespace com.ibm.team.scm.common.exceptions
{
    using System;

    /// <summary>
    /// This exception indicates that the default editor could not be determined. 
    /// </summary>
    public class DefaultEditorNotFoundException : Exception
    {
        /// <summary>
        /// Instantiates the exception.
        /// </summary>
        public DefaultEditorNotFoundException()
        {
        }
    }
}
