using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.msscci.impl;
using com.ibm.team.msscci.common.util;
using com.ibm.team.msscci.common.@internal.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.msscci.socketserver
{
    /// <summary>
    /// Minimal WPF Application host for custom WPF controls in Plug'in.
    /// </summary>
    public class JazzTrayApplication : Application
    {
        static readonly string SERVER_LOCK_FILE_NAME = ".server.lock";
        private static JazzTrayApplication s_applInstance = null;

        /// <summary>
        /// Created on first access; Main touches it first, on the thread that then runs the
        /// dispatcher loop.
        /// </summary>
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

        public static void Main()
        {
            // Reading this static field forces the factory's static initialization before the
            // application starts running.
            var h = JazzScmScciFactory.s_instances;

            DefaultInstance.Run();
        }

        private int                 m_portNumber;
        private bool                m_Exit;
        private TcpListener         m_tcpListener;
        private Thread              m_listenerThread;
        private FileStream          m_lockFileStream;

        /// <summary>
        /// Captures the dispatcher of the thread that constructs the instance, which is the thread
        /// running Main.
        /// </summary>
        Dispatcher m_dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        Queue<Socket>   m_requestQueue;
        object              m_queueLock;   //sync object for queue access 
        
        private JazzTrayApplication()
            : base()
        {
            m_requestQueue = new Queue<Socket>();
            m_Exit = false;
            m_queueLock = new object();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Only an explicit Shutdown ends the process, so closing the last window opened by a
            // handler does not end it.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            //Launch the command listener server
            if (InitializeServer() == false)
            {
                // The server must start before PostStartup, which writes the port this step
                // assigns into the lock file.
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.OnStartup(): Error initializing the server.. Exiting");
                ExitApplication(-1);
                return;
            }
            
            //Spawn a thread which monitor the queue of requests
            if (InitializeRequestMonitor() == false)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.OnStartup(): Error initializing the request monitor.. Exiting");
                ExitApplication(-2);
                return;
            }

            //Initialize the command handler
            JazzScciCommandHandler.Initialize();

            // we are starting to listen for requests - lock file to indicate to MS clients
            if (PostStartup() == false)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.OnStartup(): Error doing post startup activities... Exiting"); 
                ExitApplication(-3);
            }
            
           
       }

        private bool PostStartup()
        {
            var strLockPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (String.IsNullOrEmpty(strLockPath))
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.PostStartup(): Error computing lock file path; AppData folder is invalid");
                return false;
            }

            strLockPath = com.ibm.team.foundation.core.io.ResilientPath.Combine(strLockPath, ClientEnvironment.CurrentApplicationPreferencesStore.ApplicationDataFolder);
            strLockPath = com.ibm.team.foundation.core.io.ResilientPath.Combine(strLockPath, SERVER_LOCK_FILE_NAME);

            try
            {
                // The stream stays open for the process lifetime; FileShare.Read lets clients read
                // the port but blocks other writers.
                m_lockFileStream = new FileStream(strLockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                if (m_lockFileStream != null)
                {
                    // write port number to file
                    byte[] portAsByte = Encoding.ASCII.GetBytes(m_portNumber.ToString());
                    m_lockFileStream.Seek(0, SeekOrigin.Begin);
                    // Truncation matters when reusing an old file: writing "8080" over "65535"
                    // without it would leave "80805".
                    m_lockFileStream.SetLength(portAsByte.Length);
                    m_lockFileStream.Write(portAsByte, 0, portAsByte.Length);
                    m_lockFileStream.Flush();
                    return true; // we are done
                }
            }
            catch (Exception exp)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.PostStartup(): Error writing to the server lock file");
                RTCTrace.Exception(exp);
            }
            return false;   // we are not done successfully
        }

        private void ExitApplication(int exitCode)
        {
            // send "exit" message to all threads
            //   this will cause the main thread to loop and exit
            PostMessageToSelf(DefaultCommandHandler.EXIT_COMMAND);

            // out of simplicity - sleep for 2 seconds and then exit
            System.Threading.Thread.Sleep(2000);
            this.Shutdown(exitCode);
        }


        private void PostMessageToSelf(string command)
        {
            // send "exit" message to all threads
            //   this will cause the main thread to loop and exit
            m_Exit = true;

            TcpClient tcpClient = null;
            NetworkStream networkStream = null;
            try
            {
                if (String.IsNullOrEmpty(command) || m_portNumber < 0)
                    return;

                tcpClient = new System.Net.Sockets.TcpClient("localhost", m_portNumber);
                networkStream = tcpClient.GetStream();
                 
                string commandRequest = "Command=" + command;
                byte[] wPayload = Encoding.ASCII.GetBytes(commandRequest);
                networkStream.Write(wPayload, 0, wPayload.Length);
                // Half-closing ends the request, so the server's ReadToEnd returns and the handler
                // can reply.
                tcpClient.Client.Shutdown(SocketShutdown.Send);
                // The reply is read into the request buffer, so at most as many bytes as the
                // request are read.
                int bytesRead = networkStream.Read(wPayload, 0, wPayload.Length);
                String strResponse = Encoding.ASCII.GetString(wPayload, 0, bytesRead);
                RTCTrace.Msg(TraceLevel.Info, String.Format("Exit Message response: {0}", strResponse));
            }
            catch (Exception exp)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.PostMessageToSelf(): Error while sending message to self");
                RTCTrace.Exception(exp);
            }
            finally
            {
                // close resources
                if (networkStream != null)
                    networkStream.Close();
                if (tcpClient != null)
                    tcpClient.Close();
            }
        }

        // This function creates a TCP listener with an arbitrary port on the loopback address, and
        // spawns a thread that blocks for new messages to listen.
        // Format of requests that can be made:
        //  Command=xxxxxxx\nInputProperty=value\nInputPropery=value\n...
        //  (\n - new line)
        //  Any input property other than first Command is optional. 
        // For each new request that comes in a handler thread is spawned which handles the request sent
        // through the TCP connection.
        // Once the server is started, the port on which it receives connections is written to a disk file.
        private bool InitializeServer()
        {
            bool bRetVal = false;
            
            //get a valid local IP address - for now we use the loop back address itself
            IPAddress address = IPAddress.Parse("127.0.0.1");

            try
            {
                //specify 0 for the port to make the system select any free port to create a listener
                m_tcpListener = new TcpListener(address, 0);
                // Stops another socket from binding the same address and port.
                m_tcpListener.ExclusiveAddressUse = true;
                m_tcpListener.Start();
            }
            catch (Exception exp)
            {
                m_tcpListener = null;

                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.InitializeServer(): Error creating listener");
                RTCTrace.Exception(exp);
            }
            if (m_tcpListener != null)
            {
                try
                {
                    //Spawn the thread to listen for connections
                    m_listenerThread = new Thread(new ThreadStart(ListenerThread));
                    m_listenerThread.Start();
                    bRetVal = true;
                }
                catch (Exception exp)
                {
                    m_listenerThread = null;

                    RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.InitializeServer(): Error starting listener thread");
                    RTCTrace.Exception(exp);
                }
            }

            if (bRetVal == true)
            {
                //Now that we've started listening, get the port number
                IPEndPoint localEndpoint = (IPEndPoint)m_tcpListener.LocalEndpoint;
                // Set only on success; after a failure the port keeps its default of 0.
                m_portNumber = localEndpoint.Port;
            }

            return bRetVal;
        }

        private void ListenerThread()
        {
            // The flag is checked only after AcceptSocket returns, so stopping needs one more
            // incoming connection.
            while (m_Exit == false)
            {
                // Blocks for client to make a connection
                Socket socket = m_tcpListener.AcceptSocket();
                
                // Because two threads are accessing the same queue, we have
                // to lock it. Otherwise, it could get corrupt.
                lock (m_queueLock)
                {
                    // Add this request to the queue
                    m_requestQueue.Enqueue(socket);
                    // Wakes the monitor thread if it is waiting on the lock.
                    Monitor.Pulse(m_queueLock);
                }
            }

            try
            {
                m_tcpListener.Stop();
            }
            catch (Exception exp)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.ListenerThread(): Error while stopping the TCP listener");
                RTCTrace.Exception(exp);
            }

            return;
        }
       
        private bool InitializeRequestMonitor()
        {
            try
            {
                //Spawn the monitor thread and proceed..
                Thread thread = new Thread(new ThreadStart(RequestMonitorThread));
                thread.Start();
                return true;
            }
            catch (Exception exp)
            {
                RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.InitializeRequestMonitor(): Error while spawning off the request monitor thread");
                RTCTrace.Exception(exp);
                return false;
            }
        }

        // This thread monitors the queue of requests that comes in. Hands one cmd per thread.
        private void RequestMonitorThread()
        {
            while (m_Exit == false)
            {
                Socket item;
                Thread thread;

                //As soon as there is an item in the queue, get it off and execute it
                //This lock will wait until there's something in the queue
                lock (m_queueLock)
                {
                    while (m_requestQueue.Count == 0)
                    {
                        // Wait releases the lock so the listener can enqueue; the 100 ms timeout
                        // only bounds each wait.
                        Monitor.Wait(m_queueLock, 100);
                    }
                
                    item = m_requestQueue.Dequeue();
                }
                
                // OK  we have a message - spawn a thread to handle the message
                thread = new Thread(new ParameterizedThreadStart(HandlerThread));
                // WPF controls shown by handlers need an STA thread.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(item);
            }
        }

        // This function handles the request that is sent on the socket.
        // It reads the contents, decides what to do with it, and processes the response to be written
        // back out on the socket.
        private void HandlerThread(object param)
        {
            //
            // WPF, like most GUI frameworks, has a happens-before relationship
            // between certain methods which means certain methods have to be
            // running on a particular thread. The dispatcher object forces threads
            // to run certain work. 
            //
          
            // Get the dispatcher for the current thread
            var currDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
            
            if (currDispatcher == null)  // There isn't one, so make one
            {
                // Accessing CurrentDispatcher creates a dispatcher for this new thread, so WPF
                // objects made here have one.
                Dispatcher.CurrentDispatcher.ToString();    //force creation of dispatcher
            }

            //set culture for the thread before processing the msg
            StringUtil.SetStringCultureInfo(MsScciPreferenceManager.DefaultInstance.LanguagePreference.UseWinLanguageForUI);

            if (param is Socket)
            {
                Socket socket = param as Socket;
                Stream sockStream = null;
                StreamReader reader = null;
                StreamWriter writer = null;
                IDictionary<string, string> sockContentMap = null;

                try
                {
                    sockStream = new NetworkStream(socket);
                    reader = new StreamReader(sockStream);

                    // read client content
                    string clientContent = reader.ReadToEnd();
                    sockContentMap = ParseStreamContent(clientContent);

                    ICommandHandler commandHandler = CommandHandlerRegistry.GetCommandHandler(sockContentMap);
                    // The whole map, input properties included, is echoed back after the handler
                    // updates it.
                    commandHandler.HandleCommand(sockContentMap);

                    //Concatenate all properties
                    string output = ConcatProperties(sockContentMap);

                    //Write everything back onto the stream
                    writer = new StreamWriter(sockStream);
                    writer.AutoFlush = true;
                    writer.Write(output);
                    // Half-closing marks the end of the response so the client's read returns.
                    socket.Shutdown(SocketShutdown.Send);
                }
                catch (Exception exp)
                {
                    RTCTrace.Msg(TraceLevel.Error, "JazzMsScciSocketServer.HandlerThread(): Error during handling the command");
                    RTCTrace.Exception(exp);
                }
                finally
                {
                    if (sockStream != null)
                    {
                        sockStream.Close();
                    }
                    // The socket is closed even on failure, so a client then sees the connection
                    // end with no response.
                    if (socket != null)
                    {
                        socket.Close();
                    }
                }
            }
        }

        //Convert the dictionary into a string suitable to be written to the output stream
        private string ConcatProperties(IDictionary<string, string> properties)
        {
            // A null or empty map produces an empty response.
            if (properties == null || properties.Count <= 0)
                return string.Empty;

            StringBuilder sBuilder = new StringBuilder();
            foreach(string propName in properties.Keys)
            {
                // Each entry ends with Environment.NewLine, matching how ParseStreamContent splits
                // lines.
                sBuilder.Append(propName + "=" + properties[propName] + Environment.NewLine);
            }
            return sBuilder.ToString();
        }

        // Parses the String content and returns a IDictionary of (pName, pValue) pairs.
        private IDictionary<string, string> ParseStreamContent(string streamContent)
        {
            IDictionary<string, string> result = new Dictionary<string, string>();
            result.Clear();
            if (string.IsNullOrEmpty(streamContent) == false)
            {
                // split final string on "\n\r" 
                string[] tokens = streamContent.Split(Environment.NewLine.ToCharArray());
                for (int i = 0; tokens != null && i < tokens.Length; i++)
                {
                    string token = tokens[i];
                    int indexEq = token.IndexOf('=');
                    // Lines without '=' or starting with '=' are dropped; only the first '='
                    // splits, so "A=b=c" gives "A" and "b=c".
                    if (indexEq > 0)
                    {
                        string pName = token.Substring(0, indexEq);
                        string pValue = token.Substring(indexEq + 1);
                        // A repeated name throws here; HandlerThread then logs it and closes the
                        // socket without replying.
                        result.Add(pName, pValue);
                    }
                }
            }
            RTCTrace.Msg(TraceLevel.Info, String.Format("JazzMsScciSocketServer.ParseStreamContent(): Received Command -> {0}", streamContent));
            return result;
        }
    }
}
