using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;

using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Proxy for the attachment service of a repository (IAttachmentRestService):
    /// 
    /// - postFile(uriParams, monitor, fileParams) uploads the local file fileParams.filename as a
    ///   multipart/form-data POST to the modelled address of the method, the uriParams in its
    ///   query string, and gives back the reply as text;
    /// - getFile(parms, monitor) reads the attachment from the modelled address, the parms in the
    ///   query string; getFile(url, monitor) reads it from the given address. Both give back the
    ///   bytes.
    /// </summary>
    public class AttachmentRestInvocationProxy : RepositoryRestInvocationProxy
    {
        public static new T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            AttachmentRestInvocationProxy restProxy = new AttachmentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            return (T)restProxy.GetTransparentProxy();
        }

        internal AttachmentRestInvocationProxy(System.Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        private static String GetFileName(IMethodMessage mc)
        {
            foreach (object arg in mc.Args)
            {
                FieldInfo field = arg != null ? arg.GetType().GetField("filename") : null;
                if (field != null)
                {
                    return field.GetValue(arg) as String;
                }
            }
            return null;
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            body = String.Empty;
            String url = mc.GetArg(0) as String;
            if (url != null)
            {
                uri = url;
                return;
            }
            uri = GetBaseURI() + "service/" + EvaluateServiceName(mc) + "/" + EvaluateMethodName(mc);
            String query = GenerateParameters(mc.MethodBase.GetParameters()[0], mc.GetArg(0));
            if (!String.IsNullOrEmpty(query))
            {
                uri += "?" + query;
            }
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            if (rs.Request.Method != "POST")
            {
                return;
            }

            // The file goes in a multipart body, so it is written here rather than as form text.
            String fileName = GetFileName(rs.MethodCallMessage);
            String boundary = "----" + Guid.NewGuid().ToString("N");
            rs.Request.ContentType = "multipart/form-data; boundary=" + boundary;
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\n"
                + "Content-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(fileName) + "\"\r\n"
                + "Content-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            using (FileStream file = File.OpenRead(fileName))
            {
                rs.Request.ContentLength = head.Length + file.Length + tail.Length;
                using (Stream stream = rs.Request.GetRequestStream())
                {
                    stream.Write(head, 0, head.Length);
                    file.CopyTo(stream);
                    stream.Write(tail, 0, tail.Length);
                }
            }
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            if (((MethodInfo)mc.MethodBase).ReturnType == typeof(String))
            {
                return Encoding.UTF8.GetString(response);
            }
            return response;
        }
    }
}
