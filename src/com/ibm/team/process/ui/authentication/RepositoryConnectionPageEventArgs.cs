/*
 * Carries a message and an error ID from the connection page to its listeners. The parameterless
 * form means no error and an empty message.
 */
using System;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Event data raised by the repository connection page.
    /// </summary>
    public class RepositoryConnectionPageEventArgs : EventArgs
    {
        public string message;
        public RepositoryConnectionPageErrorID id;

        public RepositoryConnectionPageEventArgs(string message, RepositoryConnectionPageErrorID id)
        {
            this.message = message;
            this.id = id;
        }

        public RepositoryConnectionPageEventArgs()
            : this(string.Empty, RepositoryConnectionPageErrorID.ERROR_NONE)
        {
        }
    }
}
