using System;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Raised when the external compare tool is asked for but the compare options do not name a
    /// usable one; error holds what the user is told.
    /// </summary>
    public class ExternalComparePreferencesException : Exception
    {
        public readonly OpenCompareEditor.ExternalCompareOptionsError error;

        public ExternalComparePreferencesException(OpenCompareEditor.ExternalCompareOptionsError error)
            : base(error.ErrorMessage)
        {
            this.error = error;
        }
    }
}
