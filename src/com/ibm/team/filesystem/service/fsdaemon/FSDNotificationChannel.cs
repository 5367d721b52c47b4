/*
 * Turns the text the daemon streams on its notification connection into keyed event arguments.
 * FSDRequestState holds what one notification request needs across the client channel's
 * asynchronous callbacks: the request and response, the read buffer, the parser and the event that
 * releases the waiting listener thread. Each chunk that is read goes to NotificationParser.Parse,
 * which puts any leftover partial text in front of it and cuts out every complete "key type length
 * body" message. Each body is deserialized through the shared type registry, and the newest
 * NotificationEventArgs per key is kept in Notifications. The channel then dispatches those
 * entries and clears the dictionary before the next chunk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.filesystem.service.rest;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// Carries per-request state between the channel's listener thread, its response callback and
    /// its read callbacks; the channel creates one instance for each notification request.
    /// </summary>
    public class FSDRequestState
    {
        /// <summary>
        /// The channel asks each BeginRead for up to its own BUFFER_SIZE bytes into BufferRead, so
        /// this value must stay equal to that one or the requested count would exceed the array.
        /// </summary>
        private const int BUFFER_SIZE = 2072576;
        public byte[] BufferRead;
        public HttpWebRequest request;
        /// <summary>
        /// The channel writes this to the trace when the stream ends, but only when it holds more
        /// than one character.
        /// </summary>
        public StringBuilder requestData;
        public HttpWebResponse response;
        public Stream streamResponse;
        /// <summary>
        /// Each state gets its own parser, so leftover partial text never carries over from one
        /// request to another.
        /// </summary>
        public NotificationParser notificationParser;
        /// <summary>
        /// Starts unsignalled; the listener thread waits on it and is released when a callback ends
        /// the request or CloseChannel sets it.
        /// </summary>
        public ManualResetEvent allDone;

        public FSDRequestState()
        {
            BufferRead = new byte[BUFFER_SIZE];
            requestData = new StringBuilder();
            request = null;
            streamResponse = null;
            notificationParser = new NotificationParser();
            allDone = new ManualResetEvent(false);
        }
    }

    /// <summary>
    /// Payload handed to listeners; notification is null when the type is unregistered, the body
    /// fails to deserialize, the result is not an IParameterWrapper, or the key is
    /// SyncViewDTORefreshNotification.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        public readonly string type;
        public readonly string key;
        public readonly IParameterWrapper notification;

        public NotificationEventArgs(string key, string type, IParameterWrapper result)
        {
            this.key = key;
            this.type = type;
            notification = result;
        }
    }

    public class NotificationParser
    {
        public class NotificationTypes
        {
            readonly private Dictionary<string, Type> knownTypes;

            public NotificationTypes()
            {
                knownTypes = new Dictionary<string, Type>();
                knownTypes["progress"] = typeof (ProgressMonitorDTO);
                knownTypes["SyncViewDTORefresh"] = typeof (SyncViewDTORefreshEvent);
                knownTypes["CorruptCFAEvent"] = typeof (RestCorruptCopyFileAreaEvent);
                knownTypes["NewChangeSetInSyncViewEvent"] = typeof (NewChangeSetInSyncViewEvent);
                knownTypes["AcceptQueueDTORefreshEvent"] = typeof (AcceptQueueDTORefreshEvent);
            }

            /// <summary>
            /// A name that isn't registered is caught, traced and answered with null, and
            /// readOneNotification then skips deserializing.
            /// </summary>
            public Type GetType(string name)
            {
                try
                {
                    return knownTypes[name];
                }
                catch (Exception)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Notication type {0} requested, but not yet registered.", name));
                    return null;
                }
            }
        }

        private const char FIELD_SEPARATOR = ' ';

        /// <summary>
        /// Static, so every parser shares this one registry.
        /// </summary>
        public static NotificationTypes TypeRegistry = new NotificationTypes();
        private readonly Dictionary<string, NotificationEventArgs> notifications;
        private string m_content;

        private string _unprocessed;

        public NotificationParser()
        {
            notifications = new Dictionary<string, NotificationEventArgs>();
        }

        public Dictionary<string, NotificationEventArgs> Notifications
        {
            get { return notifications; }
        }

        public void Parse(string content)
        {
            // Joins the leftover of the previous chunk to the new one, so a message split across
            // two reads is framed whole.
            m_content = _unprocessed + content;
            fillNotifications();
        }

        private void fillNotifications()
        {
            string key = null;
            string type = null;
            string obj = null;
            // Loops until no complete message remains; each success has already moved m_content
            // past the message it consumed.
            while (hasCompleteNotificationMessage(ref key, ref type, ref obj))
            {
                if (key != null)
                {
                    NotificationEventArgs notification = readOneNotification(key, type, obj);
                    // Only the newest notification per key is kept until the channel clears the
                    // dictionary, so two progress reports for one key in the same chunk yield only
                    // the later one.
                    if (Notifications.ContainsKey(key))
                    {
                        Notifications.Remove(key);
                    }
                    Notifications.Add(notification.key, notification);
                }
            }
        }

        /// <summary>
        /// Frames one message from the front of m_content. It returns true with key, type and obj
        /// set and m_content advanced. It returns false when more data is needed, saving m_content
        /// to _unprocessed, and also when the text can't be framed, in which case both buffers are
        /// emptied and that content is lost.
        /// </summary>
        private bool hasCompleteNotificationMessage(ref string key, ref string type, ref string obj)
        {
            try
            {
                // getting the index of the first space Each message starts with the notification key 
                // followed byu a notification type field and a notification length
                int key_field_end = m_content.IndexOf(FIELD_SEPARATOR, 0);
                if (key_field_end == -1)
                {
                    // probably an incomplete notification message
                    _unprocessed = m_content;
                    return false;
                }

                key = m_content.Substring(0, key_field_end);

                int type_field_end = m_content.IndexOf(FIELD_SEPARATOR, key_field_end + 1);
                if (type_field_end == -1)
                {
                    // probably an incomplete notification message
                    _unprocessed = m_content;
                    return false;
                }

                type = m_content.Substring(key_field_end + 1, type_field_end - key_field_end - 1);

                int size_field_end = m_content.IndexOf(FIELD_SEPARATOR, type_field_end + 1);
                if (size_field_end == -1)
                {
                    // probably an incomplete notification message
                    _unprocessed = m_content;
                    return false;
                }

                // Example: "k1 progress 2 {}X" gives key "k1" and type "progress", with
                // size_field_end 13; this substring is "2 " including the separator, which
                // int.Parse accepts as 2. The check below then needs 17 characters, obj is "{}"
                // from index 14, the character at 16 is skipped and the remainder is empty.
                string json_length_str = m_content.Substring(type_field_end + 1, size_field_end - type_field_end);

                int json_length = int.Parse(json_length_str);

                // For "k progress 5 {...}" with the size field ending at index 12, at least 19
                // characters are needed before the body and the character after it are present.
                if (m_content.Length < size_field_end + json_length + 2)
                {
                    // probably an incomplete notification message
                    _unprocessed = m_content;
                    return false;
                }

                // +1 to skip past the separator character
                obj = m_content.Substring(size_field_end + 1, json_length);

                // Note: there is no additional separator between the billboard and the following notification
                // hence the -2 in the total_notification_length calculation instead of -1
                // Note: this will probably be problematic for String which can contain an arbitrary number of trailing/leading whitespace
                string unprocessedStuff = m_content.Substring(size_field_end + json_length + 2, m_content.Length - (size_field_end + json_length + 2));

                // Only a body wrapped in braces counts as a DTO; anything else empties both
                // buffers, including any later messages they held.
                if (obj.EndsWith("}") && obj.StartsWith("{"))
                {
                    _unprocessed = unprocessedStuff;
                    m_content = unprocessedStuff;
                    return true;
                }
                else
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Doesn't look like a DTO. Misleading Content:" + m_content);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Unprocessed Content:" + _unprocessed);
                    m_content = string.Empty;
                    _unprocessed = string.Empty;
                }
                return false;
            }
            catch (FormatException e)
            {
                // A length field that is not a number lands here; like the other handlers this
                // empties both buffers and returns false.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"Caught Exception in hasCompleteNotificationMessage: " + e.Message);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: m_content: " + m_content);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: _unprocessed: " + _unprocessed);
                m_content = string.Empty;
                _unprocessed = string.Empty;
            }
            catch (ArgumentNullException e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"Caught Exception in hasCompleteNotificationMessage: " + e.Message);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: m_content: " + m_content);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: _unprocessed: " + _unprocessed);
                m_content = string.Empty;
                _unprocessed = string.Empty;
            }
            catch (Exception e)
            {
                // Also covers a negative length, which makes Substring throw.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"Caught Exception in hasCompleteNotificationMessage: " + e.Message);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: m_content: " + m_content);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, @"hasCompleteNotificationMessage: _unprocessed: " + _unprocessed);
                m_content = string.Empty;
                _unprocessed = string.Empty;
            }
            return false;
        }

        private NotificationEventArgs readOneNotification(string key, string type, string json)
        {
            object notif = null;
            
            // Notifications under this key are never deserialized and reach listeners with a null
            // payload.
            if (!"SyncViewDTORefreshNotification".Equals(key))
            { 
                // type is passed down to the EventArgs so that we know , how to strongly cast it
                try
                {
                    // note to self: the type variable is the type of the JSON object being passed in the Daemon.
                    Type objectType = TypeRegistry.GetType(type);
                    if (objectType != null)
                    {
                        notif = Deserializer.ReadObject(json, objectType);
                    }
                }
                catch (Exception e)
                {
                    // Emptying both buffers here drops any messages still queued after this one in
                    // the current chunk, yet this notification is still returned, with a null
                    // payload.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Exception while deserializing notification: " + e);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Discarding Notification Channel Unprocessed Content:" + _unprocessed);
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Value of Processed content so far (m_content):" + m_content);
                    m_content = string.Empty;
                    _unprocessed = string.Empty;
                }
            }
            return new NotificationEventArgs(key, type, notif as IParameterWrapper);
        }
    }
}
