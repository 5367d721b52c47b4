using System.Collections.Generic;
using System.Text;
using com.ibm.team.RTC.NET.diagnostic;
using System.Net;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System;
using com.ibm.team.filesystem.service.resources;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// Keeps one streamed HTTP response open to the helper, parses it and passes each notification
    /// to listeners registered by key.
    /// </summary>
    public class FSDClientNotificationChannel : IClientNotificationChannel
    {
        /// <summary>
        /// Each read fills at most this many bytes; a notification longer than this is joined
        /// across reads by the parser.
        /// </summary>
        private const int BUFFER_SIZE = 2072576;
        private const int DefaultTimeout = 60000;
        private const string REQUEST_HEADER_ACCEPT_CHARSET = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
        private const string REQUEST_HEADER_ACCEPT_LANGUAGE = "en-us,en;q=0.5";
        private const string REQUEST_HEADER_CONTENT_TYPE = "application/x-www-form-urlencoded; charset=utf-8";
        private const string SECRET_KEY = "X-Secret-Key";
        private readonly DaemonConnection connection;
        private Thread channelWorker;
        private FSDRequestState currentRequestState;
        /// <summary>
        /// Static, so listeners are shared by every channel instance in the process.
        /// </summary>
        private static readonly Dictionary<string, object> EventKeys = new Dictionary<string, object>();
        private static readonly EventHandlerList Handlers = new EventHandlerList();

        internal FSDClientNotificationChannel(DaemonConnection connection)
        {
            this.connection = connection;
        }

        public bool IsActive { get; private set; }

        public void AddListener(string key, EventHandler<NotificationEventArgs> ev)
        {
            if (!EventKeys.ContainsKey(key))
            {
                // The stored string is used as the handler list key, so every lookup for the same
                // key text goes to the same entry.
                EventKeys[key] = key;
            }
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "AddListener: Registered Listener with Key " + key);
            Handlers.AddHandler(key, ev);
        }

        public void RemoveListener(string key, EventHandler<NotificationEventArgs> value)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Removing Key: " + key);
            Handlers.RemoveHandler(key, value);
        }

        /// <summary>
        /// Runs when the response headers do not arrive within the timeout; aborting ends the
        /// pending BeginGetResponse with an exception.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        public void StartChannel()
        {
            if (channelWorker != null)
            {
                // Only one worker may run per channel; it clears itself when it exits.
                throw new Exception(FilesystemServiceResources.FSDClientNotificationChannel_error_notification_thread_already_started);
            }

            channelWorker = new Thread(StartListener);
            channelWorker.Name = FilesystemServiceResources.FSDClientNotificationChannel_thread_label;
            channelWorker.Start();
            // IsActive is set after the thread starts, so for a short time the worker can be
            // running while IsActive is still false.
            IsActive = true;
        }

        private void StartListener()
        {
            try
            {
                FSDaemonConnectionInfo connectionInfo = connection.ConnectionInfo;
                if (connectionInfo == null)
                {
                    throw new Exception(FilesystemServiceResources.FSDClientNotificationChannel_error_daemon_not_started);
                }

                // This will block until the complete response is read till the daemon is working.
                
                // Create a HTTPWebRequest Object
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(connectionInfo.BaseURI + @"notification");
                request.Headers.Set(SECRET_KEY, connectionInfo.Key);
                request.Headers[HttpRequestHeader.AcceptCharset] = REQUEST_HEADER_ACCEPT_CHARSET;
                request.Headers[HttpRequestHeader.AcceptLanguage] = REQUEST_HEADER_ACCEPT_LANGUAGE;
                request.ContentType = REQUEST_HEADER_CONTENT_TYPE;

                // Create an State Object to be used to log the response and to keep track of the request in the daemon.
                FSDRequestState fsdrs = new FSDRequestState();
                currentRequestState = fsdrs;

                // Put the request into the state object so it can be passed around
                fsdrs.request = request;

                // Based on the response from the HTTP Server, we would have to Call RespCallback() Method.
                IAsyncResult result = request.BeginGetResponse(new AsyncCallback(RespCallback), fsdrs);

                // The timeout only covers the wait for the response headers; once streaming
                // starts, the read can last as long as the helper lives.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, TimeoutCallback, request, DefaultTimeout, true);
                // Blocks the worker until the stream ends, an error occurs, or CloseChannel
                // signals.
                fsdrs.allDone.WaitOne();

                if (fsdrs.response != null)
                {
                    fsdrs.response.Close();
                }
            }
            catch (WebException webex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"StartListener: Web Exception raised: " + webex);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"StartListener: Exception raised: " + e);
            }
            finally
            {
                //at thread termination, log it.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Notification thread terminated");
                // Cleared before notifying the connection so that a restart inside
                // NotificationChannelClosed can call StartChannel again.
                channelWorker = null;
                currentRequestState = null;
                try
                {
                    //this is the only way the daEmon link gets cleaned UP if the daEmon has died.
                    connection.NotificationChannelClosed();
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"Exception thrown while terminating notification listener: " + ex);
                }
                IsActive = false;
            }
        }

        private void RespCallback(IAsyncResult asynchronousResult)
        {
            FSDRequestState fsdrs = (FSDRequestState) asynchronousResult.AsyncState;
            try
            {
                // State of request is asynchronous.
                HttpWebRequest webResponse = fsdrs.request;

                fsdrs.response = (HttpWebResponse) webResponse.EndGetResponse(asynchronousResult);

                // Now read the resonse stream.
                // Get the Stream object from the response.
                Stream responseStream = fsdrs.response.GetResponseStream();
                fsdrs.streamResponse = responseStream;
                // Once the WebResponse object is retrieved, call GetResponseStream()
                // to obtain the stream used to read the response from resource.
                // The content of the resource can now be read from the returned stream.

                // define the buffer size. It should more than sufficient forthe messages send for notifications
                // Begin reading contents of the http response into the buffer
                // Use the asynchronous call to do that

                // pass both the stream and requestData to our async callback by packaging them up in a state object
                responseStream.BeginRead(fsdrs.BufferRead, 0, BUFFER_SIZE, ReadCallBack, fsdrs);
            }
            catch (WebException webex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"RespCallback: Exception raised: " + webex);
                // Any failure releases the waiting worker so it can run its cleanup.
                fsdrs.allDone.Set();
            }
            catch (IOException ioex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"RespCallback: IOException Raised: " + ioex);
                fsdrs.allDone.Set();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"ReadCallBack: Exception Raised: " + e);
                fsdrs.allDone.Set();
            }
        }

        private void ReadCallBack(IAsyncResult asyncResult)
        {
            FSDRequestState fsdrs = (FSDRequestState) asyncResult.AsyncState;
            try
            {
                // get the stream
                Stream responseStream = fsdrs.streamResponse;
                // read the stream
                int bytesRead = responseStream.EndRead(asyncResult);

                // if we don't do this, we would end up processing requests over and over again. read only the data that you have recieved.
                if (bytesRead > 0)
                {
                    // Decoding each chunk on its own can split a multi-byte UTF-8 character that
                    // crosses a read boundary.
                    var temp_fsCommunicationString = Encoding.UTF8.GetString(fsdrs.BufferRead, 0, bytesRead);
                    
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, @"ReadCallBack: Bytes Read = " + bytesRead);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, @"ReadCallBack:" + temp_fsCommunicationString);
                    fsdrs.notificationParser.Parse(temp_fsCommunicationString);
                    
                    // Do Notification Parsing.
                    Dictionary<string, NotificationEventArgs> knotification = fsdrs.notificationParser.Notifications;
                    IssueNotification(knotification);

                    // Begin re-reading the stream
                    // It this is okay to call BeginRead() not on the same stream object that initiaTes the callback as ASYNC requests are blocking requests.
                    // Comapred to the BeginGetResponse() which would throw an exception if not on the same thread that started the BeginGetResponse()
                    responseStream.BeginRead(fsdrs.BufferRead, 0, BUFFER_SIZE, ReadCallBack, fsdrs);
                    return;
                } 
                else
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"ReadCallBack: The read is over, server is down: ");
                    // There can be a possibility that after this we could parse this string. refer NotificationParser.cs
                    if (fsdrs.requestData.Length > 1)
                    {
                        String temp_string = fsdrs.requestData.ToString();
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, temp_string);
                    }
                    // Close the stream object if no more bytes to be read.
                    responseStream.Close();
                }
            }
            catch (WebException webex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"ReadCallBack: Exception raised: " + webex);
            }
            catch (IOException ioex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"ReadCallBack: IOException Raised: " + ioex);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"ReadCallBack: Exception Raised: " + e);
            }
            // Reached on end of stream or any error, which ends the worker.
            fsdrs.allDone.Set();
        }

        private static void IssueNotification(Dictionary<string, NotificationEventArgs> knotification)
        {
            foreach (var dto in knotification)
            {
                try
                {
                    // The refresh key is never registered as a listener, so its notifications are
                    // dropped here.
                    if (EventKeys.ContainsKey(dto.Key)) //always false for refresh
                    {
                        Delegate d = Handlers[EventKeys[dto.Key]];
                        var eventHandler = d as EventHandler<NotificationEventArgs>;
                        if (eventHandler != null) //only false for refresh
                        {
                            eventHandler(null, dto.Value);
                        }
                    }
                }
                catch (KeyNotFoundException e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @e.ToString());
                    throw;
                }
            }
            // Clear the dictionary 
            knotification.Clear();
        }

        /// <summary>
        /// Signals the worker and waits up to 10 seconds; skips the wait when called on the worker
        /// itself, which would deadlock.
        /// </summary>
        public void CloseChannel()
        {
            Thread thread = channelWorker;
            if (thread != null && thread.IsAlive && Thread.CurrentThread != thread)
            {
                FSDRequestState fsdrs = currentRequestState;
                if (fsdrs != null)
                {
                    fsdrs.allDone.Set();
                }
                bool joined = thread.Join(10000);
                if (!joined)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Notification channel not terminated after 10 seconds");
                }
            }
            channelWorker = null;
            IsActive = false;
        }
    }
}
