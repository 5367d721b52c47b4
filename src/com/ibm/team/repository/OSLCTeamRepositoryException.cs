/*
 * Copies a TeamRepositoryException's message, request URI, status code, remote trace and type, and
 * inner exception, and exposes the given WebResponse through a property only this class sets.
 */
using System.Net;

namespace com.ibm.team.repository {
	[System.Serializable]
	public class OSLCTeamRepositoryException : TeamRepositoryException {
		public OSLCTeamRepositoryException(TeamRepositoryException tre, WebResponse response) : base(tre.Message, tre.RequestURI, tre.StatusCode, tre.RemoteStackTrace, tre.RemoteExceptionType, tre.InnerException) {
			httpResponse = response;
		}
		public virtual WebResponse httpResponse { get; private set; }
	}
}
