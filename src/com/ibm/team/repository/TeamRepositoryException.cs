/*
 * Carries a repository failure as an ERROR-severity status plus optional HTTP and remote details;
 * the two short constructors chain into the full one and pass null for what they lack. Only the
 * constructor sets status code, request URI and remote trace and type, while the other properties
 * stay settable afterwards. Details gathers the non-null values among five of these properties, in
 * a fixed order, as labelled entries.
 */
namespace com.ibm.team.repository {
    [System.Serializable]
    public class TeamRepositoryException : com.ibm.team.foundation.core.exception.CoreException {
        /// <summary>
        /// Status code, URI, remote trace, remote type and inner exception stay null, so Details is
        /// empty unless OriginalStackTrace is set later.
        /// </summary>
        public TeamRepositoryException(string message) : this(message, ((string)(null)), ((System.Nullable<int>)(null)), ((string)(null)), ((string)(null)), ((System.Exception)(null))) {
        }
        public TeamRepositoryException(string message, System.Exception innerException) : this(message, ((string)(null)), ((System.Nullable<int>)(null)), ((string)(null)), ((string)(null)), innerException) {
        }
        /// <summary>
        /// The message is wrapped in a Status of Severity.ERROR and passed to CoreException with
        /// the inner exception; the other values are stored for Details.
        /// </summary>
        public TeamRepositoryException(string message, string requestURI, System.Nullable<int> statusCode, string remoteStackTrace, string remoteExceptionType, System.Exception innerException) : base(new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.status.Severity.ERROR, message), innerException) {
            this.StatusCode = statusCode;
            this.RequestURI = requestURI;
            this.RemoteStackTrace = remoteStackTrace;
            this.RemoteExceptionType = remoteExceptionType;
        }
        /// <summary>
        /// Null when no HTTP status is known; a null value is left out of Details.
        /// </summary>
        public System.Nullable<int> StatusCode { get; private set; }
        
        public string RequestURI { get; private set; }
        
        public string RemoteStackTrace { get; private set; }
        
        public string RemoteExceptionType { get; private set; }

        /// <summary>
        /// Settable after construction and, unlike the other settable properties, included in
        /// Details.
        /// </summary>
        public string OriginalStackTrace { get; set; }

        /// <summary>
        /// Data relating to client version and server mismatch. </summary>
        public com.ibm.team.foundation.core.data.ClientServerVersionMismatchData VersionMismatchData { get; set; }

        public object ErrorData { get; set; }

		public string RemoteRepositoryUri { get; set; }

		public object ErrorStatusData { get; set; }

        /// <summary>
        /// Array of operations to advise. </summary>
        public com.ibm.team.foundation.core.data.OperationData[] ProcessAdvise { get; set; }

        /// <summary>
        /// Builds a new array on every read: status code, remote type, request URI, remote trace
        /// and original trace, each added only when not null, with a label from DTOResources. For
        /// example, status 404 with only a request URI yields two entries, status code first;
        /// VersionMismatchData, ErrorData, ProcessAdvise and the other settable properties never
        /// appear.
        /// </summary>
        public override com.ibm.team.foundation.core.exception.ExceptionDetail[] Details {
            get {
                System.Collections.Generic.IList<com.ibm.team.foundation.core.exception.ExceptionDetail> details = new System.Collections.Generic.List<com.ibm.team.foundation.core.exception.ExceptionDetail>();
                if (StatusCode != null)
                {
                    details.Add(new com.ibm.team.foundation.core.exception.ExceptionDetail(com.ibm.team.foundation.dtos.resources.DTOResources.TeamRepositoryException_section_status_code, StatusCode.ToString()));
                }
                if (RemoteExceptionType != null)
                {
                    details.Add(new com.ibm.team.foundation.core.exception.ExceptionDetail(com.ibm.team.foundation.dtos.resources.DTOResources.TeamRepositoryException_section_remote_exception_type, RemoteExceptionType));
                }
                if (RequestURI != null)
                {
                    details.Add(new com.ibm.team.foundation.core.exception.ExceptionDetail(com.ibm.team.foundation.dtos.resources.DTOResources.TeamRepositoryException_section_request_URI, RequestURI));
                }
                if (RemoteStackTrace != null)
                {
                    details.Add(new com.ibm.team.foundation.core.exception.ExceptionDetail(com.ibm.team.foundation.dtos.resources.DTOResources.TeamRepositoryException_section_remote_stacktrace, RemoteStackTrace));
                }
                if (OriginalStackTrace != null)
                {
                    details.Add(new com.ibm.team.foundation.core.exception.ExceptionDetail(com.ibm.team.foundation.dtos.resources.DTOResources.TeamRepositoryException_section_original_stacktrace, OriginalStackTrace));
                }
                return System.Linq.Enumerable.ToArray(details);
            }
        }
    }
}
