using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using com.ibm.team.foundation.core.tracing;
using com.ibm.team.msscci.common;
using com.ibm.team.msscci.common.util;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.RTC.NET.diagnostic;

using Application = System.Windows.Application;
using System.Windows.Threading;
using System.Windows;

namespace com.ibm.team.msscci.trayapplication
{
    public class JazzTrayApplication : Application
    {
        private static JazzTrayApplication s_applInstance = null;
        private static int s_portNumber = 0;
        private static Dispatcher s_dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// This flag is read by the listener and monitor loops without locking, and it is set only
        /// by PostMessageToSelf.
        /// </summary>
        private static bool s_Exit = false;
        private static TcpListener s_tcpListener = null;
        /// <summary>
        /// Holds sockets that were accepted but not yet handed to a handler thread; it is touched
        /// only while holding s_queueLock.
        /// </summary>
        private static Queue<Socket> s_requestQueue = new Queue<Socket>();
        private static Object s_queueLock = new Object();
        private static Thread s_listenerThread = null;

        public static JazzTrayApplication DefaultInstance
        {
            get
            {
                if (s_applInstance == null)
                {
                    s_applInstance = new JazzTrayApplication();
                }
                return s_applInstance;
            }
        }

        static JazzTrayApplication()
        {
            // The trace switch level comes from preferences. The assembly level starts at Verbose
            // and can be narrowed by the environment variable below.
            Logger.DefaultInstance.LastKnownTraceSwitch.Level = MsScciPreferenceManager.DefaultInstance.SccPreferences.GlobalTraceLevel;

            RTCTrace.AssemblyTraceLevel = TraceLevel.Verbose;

            String trcLevel = System.Environment.GetEnvironmentVariable("JAZZ_SCM_SCCI_TRACE_LEVEL");
            if (!string.IsNullOrEmpty(trcLevel))
            {
                int lvl;
                if (int.TryParse(trcLevel, out lvl))
                {
                    // Out-of-range values are clamped to the TraceLevel range: 7 becomes 4
                    // (Verbose) and -2 becomes 0 (Off). A non-numeric value keeps Verbose.
                    if (lvl < 0)
                    {
                        lvl = 0;
                    }
                    else if (lvl > 4)
                    {
                        lvl = 4;
                    }

                    RTCTrace.AssemblyTraceLevel = (TraceLevel)lvl;
                }
            }
        }

        private JazzTrayApplication()
        {
        }

        private static void PropertyChangedCb(Object sender, System.ComponentModel.PropertyChangedEventArgs propChangedData)
        {
            if (propChangedData != null)
            {
                if (propChangedData.PropertyName == MsScciLanguagePreference.PREFERENCE_LANGUAGE)
                {
                    StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);
                }
            }
        }

        [STAThread]
        public static void Main()
        {
            StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);
            // Keeps the string culture in step when the language preference changes later.
            MsScciPreferenceManager.DefaultInstance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedCb);

            DefaultInstance.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // OnExplicitShutdown keeps the process alive until Shutdown is called, which in this
            // class happens only in ExitApplication.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // If binding fails, the application exits with code -1 before the monitor thread
            // starts or any handler is registered.
            if (!InitializeServer())
            {
                ExitApplication(-1);
                return;
            }

            InitializeRequestMonitor();

            // Registration must run only once per process, since a second call throws on duplicate
            // names.
            JazzScciCommandHandler.Initialize();
        }       

        private static void ExitApplication(int exitCode)
        {
            // Sends Exit to its own listener to wake the blocked accept, then waits two seconds
            // before shutting down with exitCode.
            PostMessageToSelf(DefaultCommandHandler.EXIT_COMMAND);
            Thread.Sleep(2000);
            Application.Current.Shutdown(exitCode);
        }

        private static void PostMessageToSelf(String command)
        {
            // The flag is raised before anything else, even when the message cannot be sent, so
            // both loops stop at their next check.
            s_Exit = true;

            TcpClient tcpClient = null;
            NetworkStream clientStream = null;
            try
            {
                if (string.IsNullOrEmpty(command) || s_portNumber < 0)
                {
                    return;
                }

                // Connecting to the listener's own port makes ListenerThread's AcceptSocket return
                // so its loop re-reads s_Exit.
                tcpClient = new TcpClient("localhost", s_portNumber);
                clientStream = tcpClient.GetStream();

                String msg = CommandHandlerRegistry.COMMAND_KEY + "=" + command;
                Byte[] msgBytes = Encoding.ASCII.GetBytes(msg);
                clientStream.Write(msgBytes, 0, msgBytes.Length);
                
                // We need this to force a close on TCP channel before we perform a read on the client
                // Without this the tcp channel will be left in a half open state and the read will block
                // indefinitely.
                tcpClient.Client.Shutdown(SocketShutdown.Send);

                // msgBytes is reused as the read buffer, so at most as many bytes as the request
                // are read; Command=Exit is 12 bytes.
                int bytesRead = clientStream.Read(msgBytes, 0, msgBytes.Length);

                String response = Encoding.ASCII.GetString(msgBytes, 0, bytesRead);
                RTCTrace.Msg(TraceLevel.Info,"Exit Message response: " + response);
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
            finally
            {
                if (clientStream != null)
                {
                    clientStream.Close();
                }

                if (tcpClient != null)
                {
                    tcpClient.Close();
                }
            }
        }

        /// <summary>
        /// This method results the global TCP listener to listen
        /// on incoming request to connect.
        /// </summary>
        private static bool InitializeServer()
        {
             bool bRet = false;

            IPAddress localIp = IPAddress.Parse("127.0.0.1");
            try
            {
                // Port 0 lets the OS choose a free port, and ExclusiveAddressUse stops another
                // socket from binding the same address and port.
                s_tcpListener = new TcpListener(localIp, 0);
                s_tcpListener.ExclusiveAddressUse = true;
                s_tcpListener.Start();
                bRet = true;
            }
            catch (Exception ex)
            {
                s_tcpListener = null;
                bRet = false;
                RTCTrace.Exception(ex);
            }

            if (s_tcpListener != null)
            {
                s_listenerThread = new Thread(ListenerThread);
                s_listenerThread.Start();
                // The actual port is read from the bound endpoint after Start and written to
                // standard output.
                s_portNumber = ((IPEndPoint)s_tcpListener.LocalEndpoint).Port;
                Console.Out.WriteLine("Port = " + s_portNumber);
            }

            return bRet;
        }

        private static void ListenerThread()
        {
            while (!s_Exit)
            {
                // Blocks until a client connects. The Exit connection from PostMessageToSelf is
                // still queued and handled before the loop sees s_Exit.
                Socket socket = s_tcpListener.AcceptSocket();
                RTCTrace.Msg(TraceLevel.Verbose, "Incoming Request... Queueing it..");
                lock (s_queueLock)
                {
                    s_requestQueue.Enqueue(socket);
                    // Wakes RequestMonitorThread if it is waiting on the lock.
                    Monitor.Pulse(s_queueLock);
                }
            }
            // Listening stops once the flag is seen, so later connections are refused.
            s_tcpListener.Stop();
        }

        /// <summary>
        /// Process handled request
        /// </summary>
        private static void InitializeRequestMonitor()
        {
            Thread monitor = new Thread(RequestMonitorThread);
            monitor.Start();
        }

        private static void RequestMonitorThread()
        {
            while (!s_Exit)
            {
                Socket s;
                lock (s_queueLock)
                {
                    while (s_requestQueue.Count == 0)
                    {
                        // Waits at most 100 ms per round and then rechecks the queue; Pulse from
                        // ListenerThread ends the wait early.
                        Monitor.Wait(s_queueLock, 100);
                    }
                    s = s_requestQueue.Dequeue();
                }

                RTCTrace.Msg(TraceLevel.Verbose, "Dequeueing Message for processing...");
                // Each request gets its own STA thread, so a slow command does not hold up later
                // requests.
                Thread contentHandler = new Thread(HandlerThread);
                contentHandler.SetApartmentState(ApartmentState.STA);
                contentHandler.Start(s);                
            }
        }

        private static void HandlerThread(Object param)
        {
            // Ensure there is a stub dispatcher for this thread if the stub dispatcher is not present
            if (Dispatcher.FromThread(Thread.CurrentThread) == null)
            {
                // Reading CurrentDispatcher creates a dispatcher for this thread as a side effect.
                Dispatcher handlerDispatcher = Dispatcher.CurrentDispatcher;
            }

            // The culture is applied on every handler thread from the current language preference.
            StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);

            if (param is Socket)
            {                
                Socket socket = param as Socket;
                Stream inputStream = null;
                StreamReader reader = null;
                StreamWriter writer = null;
                IDictionary<String, String> properties = null;
                try
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "Handling Message...");
                    inputStream = new NetworkStream(socket);
                    reader = new StreamReader(inputStream);
                    // ReadToEnd returns only after the client shuts down its sending side, as
                    // PostMessageToSelf does.
                    String streamContent = reader.ReadToEnd();

                    RTCTrace.Msg(TraceLevel.Verbose, "Received Message: " + streamContent);
                    properties = ParseStreamContent(streamContent);

                    // Requests with no recognised Command fall back to DefaultCommandHandler.
                    ICommandHandler cmdHandler = CommandHandlerRegistry.GetCommandHandler(properties);
                    cmdHandler.HandleCommand(properties);

                    // The reply holds every key of the request plus whatever the handler wrote.
                    String response = ConcatProperties(properties);

                    RTCTrace.Msg(TraceLevel.Verbose, "Sending Message: " + response);
                    writer = new StreamWriter(inputStream);
                    writer.AutoFlush = true;
                    writer.Write(response);
                    // Shutting down the send side tells the client the reply is complete.
                    socket.Shutdown(SocketShutdown.Send);
                }
                catch (Exception ex)
                {
                    // Any failure, such as a repeated key in the request, is logged, and the
                    // socket is closed without a reply.
                    RTCTrace.Exception(ex);
                }
                finally
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "Closing stream and socket");
                    if (inputStream != null)
                    {
                        inputStream.Close();
                    }
                    
                    if (socket != null)
                    {
                        socket.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Joins the entries as name=value lines, each ending in Environment.NewLine, in the
        /// dictionary's enumeration order. For example, Command=Ping and Result=0 become
        /// Command=Ping\r\nResult=0\r\n on Windows.
        /// </summary>
        private static String ConcatProperties(IDictionary<String, String> properties)
        {
            if (properties == null || properties.Count <= 0)
            {
                return string.Empty;
            }

            StringBuilder strBld = new StringBuilder();
            foreach (String propName in properties.Keys)
            {
                strBld.Append(propName + "=" + properties[propName] + Environment.NewLine);
            }
            return strBld.ToString();
        }

        private static IDictionary<String, String> ParseStreamContent(String streamContent)
        {
            IDictionary<String, String> properties = new Dictionary<String, String>();
            properties.Clear();
            if (!string.IsNullOrEmpty(streamContent))
            {
                // Splitting on each newline character separately turns \r\n into an empty entry
                // between lines; those entries have no '=' and are skipped.
                String[] msgProperties = streamContent.Split(Environment.NewLine.ToCharArray());
                for (int i = 0; msgProperties != null && i < msgProperties.Length; i++)
                {
                    String prop = msgProperties[i];
                    int equalSignIndex = prop.IndexOf('=');
                    // Index 0 means an empty name, so =x is dropped. The value keeps any later '='
                    // characters, so A=b=c gives A -> b=c.
                    if (equalSignIndex > 0)
                    {
                        String name = prop.Substring(0, equalSignIndex);
                        String value = prop.Substring(equalSignIndex + 1);
                        // Add throws on a repeated name, and HandlerThread catches that.
                        properties.Add(name, value);
                    }
                }
            }
            return properties;
        }
    }
}
