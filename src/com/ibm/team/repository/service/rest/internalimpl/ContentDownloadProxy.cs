/*
 * Downloads content by handing the response bytes, chunk by chunk, to an IBytesReporter found
 * among the call's arguments; the call itself returns null. CreateServerRestProxy wraps a new
 * instance in a remoting transparent proxy. CreateRequestState builds a DownloadRequestState that
 * carries the call's monitor and reporter. EvaluateUriAndParameters sets the address to the base
 * URI, then "resource/", then the method name minus its first three characters, then "/" and the
 * encoded first argument. HandleBytesRead passes each chunk to the reporter and decides whether
 * reading continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.service.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.service.jsonserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class ContentDownloadProxy : RepositoryRestInvocationProxy
    {
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ContentDownloadProxy restProxy = new ContentDownloadProxy(typeof(T), repository, acquireCookieContainer);
            object TransparentProxy = restProxy.GetTransparentProxy();

            return (T)TransparentProxy;
        }

        internal ContentDownloadProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) 
            : base(myType, repository, acquireCookieContainer)
        {}

        protected override RequestState CreateRequestState(MethodCallMessageWrapper mc)
        {
            // The reporter is looked up once per call and stored in the state, so HandleBytesRead
            // can reach it later.
            return new DownloadRequestState(mc, WebRequestInvocationProxy.GetMonitor(mc), GetBytesReporter(mc));
        }

        protected static IBytesReporter GetBytesReporter(IMethodMessage mc)
        {
            // The first argument implementing IBytesReporter wins. With none, the result is null.
            foreach (object arg in mc.Args)
            {
                if (arg is IBytesReporter)
                {
                    return (IBytesReporter)arg;
                }
            }

            return null;
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = string.Empty;
            // The first argument is used as the content id: a non-string gives null before
            // encoding. The body stays empty.
            uri = GenerateUri(mc) + "/" + EncodeURLPart(mc.Args[0] as String);
        }

        protected String GenerateUri(IMethodMessage mc)
        {
            String methodName = null;

            int methodNameOffsetPosition = "get".Length;

            // The method name must have at least three characters, and the first three are dropped
            // whatever they are. For example, "getContent" becomes "Content", giving base +
            // "resource/Content".
            methodName = mc.MethodName.Substring(methodNameOffsetPosition, mc.MethodName.Length - methodNameOffsetPosition);

            return GetBaseURI() + "resource/" + methodName;
        }

        protected override void HandleBytesRead(RequestState rs, int read, out bool continueRead)
        {
            continueRead = true;

            DownloadRequestState drs = rs as DownloadRequestState;

            {
                List<byte> list = new List<byte>();
                // Copies exactly `read` bytes, so the reporter sees only this chunk and no buffer
                // bytes beyond it.
                for (int i = 0; i < read; i++)
                {
                    list.Add(rs.ReadBuffer[i]);
                }

                // Give the bytes to the IBytesReporter if needed to let the reporter return if we should continue or not. 
                if (drs.BytesReporter != null)
                {
                    Exception thrownException;
                    // The reporter's return value becomes continueRead, which lets the reporter
                    // stop the download.
                    continueRead = drs.BytesReporter.ReportBytes(list.ToArray(), out thrownException);
                }
            }


            // This check runs last, so a canceled progress monitor stops reading even when the
            // reporter asked to continue.
            if (rs.ProgressMonitor != null && rs.ProgressMonitor.Canceled)
            {
                continueRead = false;
            }
        }

        protected override void HandleEndOfRead(RequestState rs)
        {
            // The content has gone to the reporter, so the proxied call yields null.
            rs.ReturnObject = null;
        }
    }

    class DownloadRequestState : RequestState
    {
        /// <summary>
        /// Null when no argument implements IBytesReporter. Chunks are then copied and dropped, and
        /// only cancellation ends reading early.
        /// </summary>
        public IBytesReporter BytesReporter { get; private set; }

        public DownloadRequestState(MethodCallMessageWrapper mc, IProgressMonitor monitor, IBytesReporter reporter)
            : base(mc, monitor)
        {
            this.BytesReporter = reporter;
        }
    }
}
