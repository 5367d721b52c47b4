using System;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.service
{
    /// <summary>
    /// Everything one REST call through a WebRequestInvocationProxy needs, from the intercepted
    /// method call to the decoded result or the exception the caller gets. A retry of a call uses
    /// a new state for the same method call.
    /// </summary>
    public class RequestState
    {
        /// <summary>
        /// The size of the chunks the response body is read in.
        /// </summary>
        public const int BufferSize = 8192;

        private static int lastRequestId;

        private volatile bool requestCanceled;

        public RequestState(IMethodCallMessage mc, IProgressMonitor monitor)
        {
            MethodCallMessage = mc;
            ProgressMonitor = monitor;
            RequestId = Interlocked.Increment(ref lastRequestId);
            ReadBuffer = new byte[BufferSize];
            ResponseData = new MemoryStream();
        }

        /// <summary>
        /// The intercepted call on the service interface.
        /// </summary>
        public IMethodCallMessage MethodCallMessage { get; private set; }

        /// <summary>
        /// The monitor the caller passed with the call, or null.
        /// </summary>
        public IProgressMonitor ProgressMonitor { get; private set; }

        /// <summary>
        /// A number that tells this request from every other one of the process.
        /// </summary>
        public int RequestId { get; private set; }

        /// <summary>
        /// The request being sent; set by PerformRequest.
        /// </summary>
        public HttpWebRequest Request { get; set; }

        /// <summary>
        /// The response, also for a status that is not a success; set by PerformRequest.
        /// </summary>
        public HttpWebResponse Response { get; set; }

        /// <summary>
        /// Free for the proxy class to keep its own per-call data in.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// True for the one repeat of a call, so that it is not repeated again.
        /// </summary>
        public bool IsRetry { get; set; }

        /// <summary>
        /// True once the request was aborted because the caller cancelled.
        /// </summary>
        public bool RequestCanceled
        {
            get { return requestCanceled; }
            set { requestCanceled = value; }
        }

        /// <summary>
        /// The exception the caller gets, or null.
        /// </summary>
        public Exception ThrownException { get; set; }

        /// <summary>
        /// The value the caller gets when there is no exception.
        /// </summary>
        public object ReturnObject { get; set; }

        /// <summary>
        /// Holds the bytes of the last chunk read from the response body.
        /// </summary>
        public byte[] ReadBuffer { get; private set; }

        /// <summary>
        /// The response body gathered so far.
        /// </summary>
        internal MemoryStream ResponseData { get; private set; }

        /// <summary>
        /// Watches the monitor for a cancel while the request runs.
        /// </summary>
        internal RegisteredWaitHandle CancelWatch { get; set; }

        /// <summary>
        /// Releases the response and what was read of it.
        /// </summary>
        public void Clear()
        {
            RegisteredWaitHandle watch = CancelWatch;
            if (watch != null)
            {
                watch.Unregister(null);
                CancelWatch = null;
            }
            if (Response != null)
            {
                Response.Close();
                Response = null;
            }
            ResponseData.SetLength(0);
        }
    }
}
