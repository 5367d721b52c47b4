/*
 * Rewraps a repository exception by copying its message, URI, status, remote details and inner
 * exception. The given exception itself does not become the inner exception.
 */
using com.ibm.team.repository;

namespace com.ibm.team.foundation.dtos {
	public class VersionedContentDeletedException : TeamRepositoryException {

		public VersionedContentDeletedException(TeamRepositoryException tre) : base(tre.Message, tre.RequestURI, tre.StatusCode, tre.RemoteStackTrace, tre.RemoteExceptionType, tre.InnerException) {
		}
	}
}
