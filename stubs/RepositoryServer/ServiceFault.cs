// Stand-in for the team repository server, for tests and the example: a failure it answers with a fault.
using System;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// Thrown by a service handler to answer with a fault: the HTTP status, the server exception
    /// class named in the fault, the message and an optional errorData object.
    /// </summary>
    internal sealed class ServiceFault : Exception
    {
        public const string ItemNotFoundClass = "com.ibm.team.repository.common.ItemNotFoundException";
        public const string TeamRepositoryClass = "com.ibm.team.repository.common.TeamRepositoryException";
        public const string IllegalArgumentClass = "java.lang.IllegalArgumentException";

        public int StatusCode { get; private set; }
        public string ErrorClass { get; private set; }
        public JObject ErrorData { get; private set; }

        public ServiceFault(int statusCode, string errorClass, string message, JObject errorData = null)
            : base(message)
        {
            StatusCode = statusCode;
            ErrorClass = errorClass;
            ErrorData = errorData;
        }

        /// <summary>404: no item of this kind with this id.</summary>
        public static ServiceFault ItemNotFound(string itemKind, string itemId)
        {
            return new ServiceFault(404, ItemNotFoundClass, "Item not found: " + itemKind + " with id " + (itemId ?? "(none)"));
        }

        /// <summary>400: a parameter is missing or has a value the call can't use.</summary>
        public static ServiceFault BadParameter(string message)
        {
            return new ServiceFault(400, IllegalArgumentClass, message);
        }
    }
}
