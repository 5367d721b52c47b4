// Stand-in for the local source-control daemon: the notification channel a client holds open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The open replies of <c>GET /notification</c>. Each message is
    /// <c>&lt;key&gt; &lt;type&gt; &lt;length&gt; &lt;json&gt;</c> and a line break. After every call that
    /// changes a sandbox (and now and then, to notice clients that went away) the daemon sends the
    /// sync view refresh message, which carries no object.
    /// </summary>
    internal sealed class NotificationChannel
    {
        public const string RefreshKey = "SyncViewDTORefreshNotification";
        public const string RefreshType = "SyncViewDTORefresh";

        private readonly object sync = new object();
        private readonly List<HttpListenerResponse> open = new List<HttpListenerResponse>();
        private DateTime lastClosed = DateTime.UtcNow;

        /// <summary>Takes over the reply of a notification request and keeps it open.</summary>
        public void Open(HttpListenerResponse response)
        {
            response.StatusCode = 200;
            response.ContentType = "text/plain; charset=utf-8";
            response.SendChunked = true;
            lock (sync)
            {
                open.Add(response);
            }
            Send(RefreshKey, RefreshType, "{}");
        }

        public bool HasClients
        {
            get { lock (sync) { return open.Count > 0; } }
        }

        /// <summary>When the last client went away (or the daemon started).</summary>
        public DateTime LastClosed
        {
            get { lock (sync) { return lastClosed; } }
        }

        /// <summary>Tells the clients that the sync view changed.</summary>
        public void Refresh()
        {
            Send(RefreshKey, RefreshType, "{}");
        }

        public void Send(string key, string type, string json)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(key + " " + type + " " + json.Length + " " + json + "\n");
            lock (sync)
            {
                foreach (HttpListenerResponse response in open.ToArray())
                {
                    try
                    {
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                        response.OutputStream.Flush();
                    }
                    catch (Exception)
                    {
                        Drop(response);
                    }
                }
            }
        }

        public void CloseAll()
        {
            lock (sync)
            {
                foreach (HttpListenerResponse response in open.ToArray())
                    Drop(response);
            }
        }

        private void Drop(HttpListenerResponse response)
        {
            open.Remove(response);
            lastClosed = DateTime.UtcNow;
            try
            {
                response.Abort();
            }
            catch (Exception)
            {
            }
        }
    }
}
