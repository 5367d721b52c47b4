/*
 * Carries a message and an error ID for connection page events; the parameterless form gives an
 * empty message with ERROR_NONE.
 */
using System;

namespace com.ibm.team.process.ui.authentication
{
	public class RepositoryConnectionPageEventArgs : EventArgs
	{
		public string message;
		public RepositoryConnectionPageErrorID id;

		public RepositoryConnectionPageEventArgs(string message, RepositoryConnectionPageErrorID id) {
			this.message = message;
			this.id = id;
		}
		public RepositoryConnectionPageEventArgs(): this(string.Empty, RepositoryConnectionPageErrorID.ERROR_NONE) {
		}
	}
}
