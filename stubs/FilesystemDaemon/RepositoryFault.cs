// Stand-in for the local source-control daemon: a fault the repository answered with.
using System;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// A fault of the repository, passed on to the client as the daemon's own fault (status,
    /// exception class, message and errorData as the repository gave them).
    /// </summary>
    internal sealed class RepositoryFault : Exception
    {
        public int StatusCode { get; private set; }
        public string ErrorClass { get; private set; }
        public JObject ErrorData { get; private set; }

        public RepositoryFault(int statusCode, string errorClass, string message, JObject errorData)
            : base(message)
        {
            StatusCode = statusCode;
            ErrorClass = errorClass;
            ErrorData = errorData;
        }
    }
}
