// Stand-in for the local source-control daemon: a failure it answers with a fault.
using System;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// Thrown by a handler to answer with a fault: the HTTP status, the exception class named in
    /// the fault, the message and an optional errorData object.
    /// </summary>
    internal sealed class DaemonFault : Exception
    {
        public const string TeamRepositoryClass = "com.ibm.team.repository.common.TeamRepositoryException";
        public const string NotLoggedInClass = "com.ibm.team.repository.common.NotLoggedInException";
        public const string ItemNotFoundClass = "com.ibm.team.repository.common.ItemNotFoundException";
        public const string IllegalArgumentClass = "java.lang.IllegalArgumentException";
        public const string FileSystemClass = "com.ibm.team.filesystem.client.FileSystemException";

        public int StatusCode { get; private set; }
        public string ErrorClass { get; private set; }
        public JObject ErrorData { get; private set; }

        public DaemonFault(int statusCode, string errorClass, string message, JObject errorData = null)
            : base(message)
        {
            StatusCode = statusCode;
            ErrorClass = errorClass;
            ErrorData = errorData;
        }

        /// <summary>400: a parameter is missing or has a value the call can't use.</summary>
        public static DaemonFault BadParameter(string message)
        {
            return new DaemonFault(400, IllegalArgumentClass, message);
        }

        /// <summary>
        /// 401: the daemon has no session with the repository. The errorData names the repository,
        /// so the client can log in again and repeat the call.
        /// </summary>
        public static DaemonFault NotLoggedIn(string repositoryUrl)
        {
            return new DaemonFault(401, NotLoggedInClass, "Not logged in to " + repositoryUrl,
                new JObject(new JProperty("repositoryURI", repositoryUrl)));
        }

        /// <summary>404: no item of this kind with this id.</summary>
        public static DaemonFault ItemNotFound(string itemKind, string itemId)
        {
            return new DaemonFault(404, ItemNotFoundClass, "Item not found: " + itemKind + " with id " + (itemId ?? "(none)"));
        }

        /// <summary>409: the sandbox (or the request) is in a state that doesn't allow the call.</summary>
        public static DaemonFault Conflict(string message)
        {
            return new DaemonFault(409, FileSystemClass, message);
        }
    }
}
