/*
 * Bundles an in-flight request with its progress monitor and registered wait handle, shared
 * between SendRequest and its thread-pool cancel check. Handle is filled in after construction,
 * once the wait is registered.
 */
using System.Net;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.service.transport.http
{
    internal class RequestState
    {
        // This class stores the State of the request.
        public HttpWebRequest Request { get; set; }

        public IProgressMonitor ProgressMonitor {get;set;}

        public RegisteredWaitHandle Handle { get; set; }

        public RequestState(HttpWebRequest request, IProgressMonitor monitor)
        {
            Request = request;
            ProgressMonitor = monitor;
        }
    }
}
