/*
 * Connects this provider process to a separate tray application over local named pipes.
 * Registration creates an inbound pipe named after this process id and serves it on a background
 * STA thread. It then makes sure the tray application is running, sends a key=value command on the
 * tray's command pipe and reads the reply from its response pipe. Unregistering sends the matching
 * command and, when asked, stops the local server by setting a shared exit flag and posting an
 * Exit message to its own pipe. Messages arriving on the local pipe are parsed into properties and
 * passed to HandleCommand.
 */
namespace com.ibm.team.msscci.common.ui.tray
{
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.core.io;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Pipes;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Threading;
    using com.ibm.team.msscci.common.util;
    using com.ibm.team.msscci.resources;
    using com.ibm.team.msscci.common.@internal;

    public class TrayApplicationHelper
    {
        /// <summary>
        /// Holds the current process id, so each provider process gets its own inbound pipe:
        /// process 1234 gives "JazzMsScciProvider.1234". The name is sent to the tray in the
        /// register command.
        /// </summary>
        public static readonly string PROVIDER_NAMEDPIPE_SERVER_NAME = "JazzMsScciProvider." + Process.GetCurrentProcess().Id;
        /// <summary>
        /// Fixed names shared by every provider process: commands are written to the first pipe and
        /// replies are read from the second. A request and its reply therefore have to stay paired,
        /// which s_commandLock enforces within this process.
        /// </summary>
        public static readonly string TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME = "JazzMsScciNPSIn";
        public static readonly string TRAY_APPLICATION_RESPONSE_NAMEDPIPE_SERVER_NAME = "JazzMsScciNPSOut";
        public static readonly string TRAY_APPLICATION_EXE_NAME = "MsScciTrayApplication.exe";
        
        /// <summary>
        /// The local server accepts a single client at a time; ServerThread disconnects after each
        /// message so the next client can connect.
        /// </summary>
        public static readonly int MAX_NAMEDPIPE_SERVER_INSTANCES = 1;
        /// <summary>
        /// Milliseconds: each Connect call waits at most 5000 ms for the server before throwing.
        /// </summary>
        public static readonly int NAMEDPIPE_CONNECT_TIMEOUT = (5 * 1000);
        
        public static readonly string KEY_COMMAND = "Command";
        public static readonly string KEY_RESULT = "Result";
        public static readonly string KEY_CLIENT_NAME = "ClientName";
        public static readonly string KEY_PROJECT_NAME = "ProjectName";
        public static readonly string KEY_UNIQUE_ID = "UniqueId";
        public static readonly string KEY_SANDBOX_PATH = "SandboxPath";
        public static readonly string KEY_PROCESS_ID = "ProcessId";
        public static readonly string KEY_PROVIDER_NAMEDPIPE_SERVER_NAME = "ProviderNamedPipeServerName";

        public static readonly string COMMAND_REGISTER_WITH_TRAY_APP = "RegisterProvider";
        public static readonly string COMMAND_UNREGISTER_WITH_TRAY_APP = "UnregisterProvider";
        public static readonly string COMMAND_EXIT = "Exit";

        /// <summary>
        /// Shared with the server thread. It is null until the first registration and is set back
        /// to null when that thread ends, which is how a later registration creates a new server.
        /// </summary>
        private static NamedPipeServerStream s_namedPipeServerStream = null;
        /// <summary>
        /// Written by UnregisterWithTrayApplication and read by the server loop after each received
        /// message. ServerThread resets it to false when it starts.
        /// </summary>
        private static bool s_exitFlag = false;
        private static Object s_commandLock = new Object();

        /// <summary>
        /// Returns -1 for empty arguments, -2 or -3 when the local server cannot be set up, -4 when
        /// the tray cannot be started, -5 or -6 on pipe failures and -7 for a non-numeric reply.
        /// Otherwise it returns the tray's Result value, or 0 when the reply has no Result key.
        /// </summary>
        public static int RegisterWithTrayApplication(string clientName, string projectName, string sandboxPath, int uniqueId, int processId)
        {
            if (string.IsNullOrEmpty(clientName) || string.IsNullOrEmpty(projectName) || string.IsNullOrEmpty(sandboxPath))
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Invalid parameters");
                return -1;
            }

            if (null == s_namedPipeServerStream)
            {
                // create named pipe server for launched application
                try
                {
                    // Inbound only: this process just listens here and never writes back on this
                    // pipe.
                    s_namedPipeServerStream = new NamedPipeServerStream(PROVIDER_NAMEDPIPE_SERVER_NAME, PipeDirection.In, MAX_NAMEDPIPE_SERVER_INSTANCES,
                        PipeTransmissionMode.Byte, PipeOptions.None);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Error creating the local named pipe server");
                    RTCTrace.Exception(e);
                    return -2;
                }

                // The thread gets the calling thread's Dispatcher as its parameter and passes it
                // on to HandleCommand.
                Thread serverThread = new Thread(ServerThread);
                serverThread.SetApartmentState(ApartmentState.STA);
                serverThread.Start(Dispatcher.CurrentDispatcher);
            }

            // Re-checks the shared field, which the server thread sets to null when it finishes.
            if (null == s_namedPipeServerStream)
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Some error creating local named pipe server");
                return -3;
            }

            // Short-circuits: the tray executable is launched only when the probe finds no tray
            // application already holding its command pipe.
            if (!CheckTrayApplication() && !StartTrayApplication())
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Error starting tray application");
                return -4;
            }

            // Waits five seconds unconditionally, even when the tray was already running. This
            // gives a freshly started tray time to create its command pipe, since the Connect
            // below waits only NAMEDPIPE_CONNECT_TIMEOUT.
            Thread.Sleep(5000);
            
            int result = 0;
            IDictionary<string, string> properties = new Dictionary<string, string>();
            properties[KEY_COMMAND] = COMMAND_REGISTER_WITH_TRAY_APP;
            properties[KEY_CLIENT_NAME] = clientName;
            properties[KEY_PROJECT_NAME] = projectName;
            properties[KEY_SANDBOX_PATH] = sandboxPath;
            // The key is built from this process id, as unregistering builds it; processId (the
            // IDE's) goes as KEY_PROCESS_ID.
            properties[KEY_UNIQUE_ID] = UniqueIdKey(uniqueId);
            properties[KEY_PROCESS_ID] = processId.ToString();
            properties[KEY_PROVIDER_NAMEDPIPE_SERVER_NAME] = PROVIDER_NAMEDPIPE_SERVER_NAME;

            string commandData = StringUtil.PropertiesToString(properties);

            string responseData;
            lock (s_commandLock) // Do not send multiple connections
            {
                if (!SendDataToNamedPipeServerAsClient(TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME, commandData))
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Error sending command");
                    return -5;
                }

                responseData = null;
                // The reply is read until the tray closes its end; ReadToEnd blocks until then.
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(".",
                    TRAY_APPLICATION_RESPONSE_NAMEDPIPE_SERVER_NAME, PipeDirection.In, PipeOptions.None))
                {
                    try
                    {
                        namedPipeClientStream.Connect(NAMEDPIPE_CONNECT_TIMEOUT);
                        using (StreamReader streamReader = new StreamReader(namedPipeClientStream))
                        {
                            responseData = streamReader.ReadToEnd();
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Error while receiving response");
                        RTCTrace.Exception(e);
                        return -6;
                    }
                }
            }

            properties = StringUtil.StringToProperties(responseData);
            string value = null;
            // A reply without a Result key leaves result at 0, which callers read as success.
            if (properties.TryGetValue(KEY_RESULT, out value))
            {
                if (!int.TryParse(value, out result))
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.RegisterWithTrayApplication(): Invalid result (not a valid integer)");
                    result = -7;
                }
            }

            RTCTrace.Msg(TraceLevel.Info, String.Format("TrayApplicationHelper.RegisterWithTrayApplication(): Returning result = {0}", result));
            return result;
        }

        /// <summary>
        /// The key a registration goes by, the same for registering and unregistering: string
        /// concatenation, not addition, of this process id and uniqueId, so process id 1234 with
        /// unique id 5 gives "12345".
        /// </summary>
        private static string UniqueIdKey(int uniqueId)
        {
            return Process.GetCurrentProcess().Id + uniqueId.ToString();
        }

        /// <summary>
        /// Returns -1 when no tray application is found, -2 or -3 on pipe failures, -4 for a
        /// non-numeric reply, -5 when the local server cannot be told to exit, and otherwise the
        /// tray's Result (0 if absent). Unlike registration, a bad integer returns at once.
        /// </summary>
        public static int UnregisterWithTrayApplication(int uniqueId, bool bExit)
        {
            if (!CheckTrayApplication())
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.UnregisterWithTrayApplication(): Invalid parameters");
                return -1;
            }

            int result = 0;
            IDictionary<string, string> properties = new Dictionary<string, string>();
            properties[KEY_COMMAND] = COMMAND_UNREGISTER_WITH_TRAY_APP;
            properties[KEY_UNIQUE_ID] = UniqueIdKey(uniqueId);
            string value = StringUtil.PropertiesToString(properties);

            string data;
            lock (s_commandLock)
            {
                if (!SendDataToNamedPipeServerAsClient(TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME, value))
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.UnregisterWithTrayApplication(): Invalid parameters");
                    return -2;
                }

                data = null;
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(".",
                    TRAY_APPLICATION_RESPONSE_NAMEDPIPE_SERVER_NAME, PipeDirection.In, PipeOptions.None))
                {
                    try
                    {
                        namedPipeClientStream.Connect(NAMEDPIPE_CONNECT_TIMEOUT);
                        using (StreamReader streamReader = new StreamReader(namedPipeClientStream))
                        {
                            data = streamReader.ReadToEnd();
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.UnregisterWithTrayApplication(): Error while reading the response");
                        RTCTrace.Exception(e);
                        return -3;
                    }
                }
            }

            properties = StringUtil.StringToProperties(data);
            string s = null;
            if (properties.TryGetValue(KEY_RESULT, out s))
            {
                if (!int.TryParse(s, out result))
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.UnregisterWithTrayApplication(): Invalid result (not a valid integer)");
                    return -4;
                }
            }

            // Local shutdown happens only when the tray reports success and the caller asked for
            // it.
            if (0 == result && bExit)
            {
                // Set before the message is sent, so the server loop sees it when it wakes for
                // that message and leaves after handling it.
                s_exitFlag = true;

                // Built by hand in the key=value form the server thread parses, for example
                // "Command=Exit" followed by a newline.
                data = String.Format("{0}={1}{2}", KEY_COMMAND, COMMAND_EXIT, Environment.NewLine);
                if (!SendDataToNamedPipeServerAsClient(PROVIDER_NAMEDPIPE_SERVER_NAME, data))
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.UnregisterWithTrayApplication(): Error while shutting down the local server");
                    result = -5;
                }
            }

            RTCTrace.Msg(TraceLevel.Info, String.Format("TrayApplicationHelper.UnregisterWithTrayApplication(): Result = {0}", result));
            return result;
        }

        /// <summary>
        /// Opens a write-only client connection to the named pipe on the local machine, writes the
        /// whole string and closes. It returns false for empty arguments, a connect timeout or any
        /// write error.
        /// </summary>
        public static bool SendDataToNamedPipeServerAsClient(string namedPipeServerName, string data)
        {
            if (string.IsNullOrEmpty(namedPipeServerName) || string.IsNullOrEmpty(data))
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.SendDataToNamedPipeServerAsClient(): Invalid parameters");
                return false;
            }

            RTCTrace.Msg(TraceLevel.Info, String.Format("TrayApplicationHelper.SendDataToNamedPipeServerAsClient(): Sending {0} to pipe server named {1}", data, namedPipeServerName));
            using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(".", namedPipeServerName, PipeDirection.Out, PipeOptions.None))
            {
                try
                {
                    namedPipeClientStream.Connect(NAMEDPIPE_CONNECT_TIMEOUT);
                    // Disposing the writer also closes the pipe stream, which is what lets
                    // ReadToEnd on the server side return.
                    using (StreamWriter streamWriter = new StreamWriter(namedPipeClientStream))
                    {
                        streamWriter.AutoFlush = true;
                        streamWriter.Write(data);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.SendDataToNamedPipeServerAsClient(): Error while sending data");
                    RTCTrace.Exception(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs until s_exitFlag is set. Each pass accepts one client, reads everything it sends,
        /// disconnects and handles the parsed properties, then closes the server and clears the
        /// shared field.
        /// </summary>
        private static void ServerThread(object param)
        {
            Dispatcher dispatcher = param as Dispatcher;
            RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.ServerThread(): Starting Server Thread...");
            s_exitFlag = false;
            while (!s_exitFlag)
            {
                string data = null;
                try
                {
                    // Blocks until a client connects. The loop condition is only re-checked after
                    // a message, so the thread ends only once one more client connects after the
                    // flag is set.
                    s_namedPipeServerStream.WaitForConnection();
                    
                    data = null;
                    // The reader is not disposed because disposing it would close the shared
                    // server stream, which must stay open for the next Disconnect and
                    // WaitForConnection.
                    StreamReader s = new StreamReader(s_namedPipeServerStream);
                    data = s.ReadToEnd();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.ServerThread(): Error occurred while reading data");
                    RTCTrace.Exception(e);
                }
                finally
                {
                    // Once the command is received, disconnect the pipe so it can go for another round.
                    try
                    {
                        // Frees the single allowed instance so the next client can connect. This
                        // runs even after a read error.
                        s_namedPipeServerStream.Disconnect();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.ServerThread(): Error occurred while disconnecting");
                        RTCTrace.Exception(e);
                    }

                    RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.ServerThread(): Command Received: " + data);

                    // On a read failure data is still null here. HandleCommand rejects null or
                    // empty properties.
                    IDictionary<string, string> properties = StringUtil.StringToProperties(data);
                    HandleCommand(dispatcher, properties);
                }
            }

            try
            {
                s_namedPipeServerStream.Close();
                s_namedPipeServerStream.Dispose();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.ServerThread(): Error while closing the local server stream.");
                RTCTrace.Exception(e);
            }

            // Cleared after the thread ends so that RegisterWithTrayApplication creates a fresh
            // server next time.
            s_namedPipeServerStream = null;
        }

        /// <summary>
        /// Only the pending-changes command is acted on; the comparison is with a resource string,
        /// not a constant from this class. Any other command, including Exit, is logged as a
        /// warning.
        /// </summary>
        private static void HandleCommand(Dispatcher dispatcher, IDictionary<string, string> properties)
        {
            if ((null == properties) || (properties.Count <= 0) || (null == dispatcher))
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.HandleCommand(): Invalid Parameters");
                return;
            }

            string value = null;
            if (!properties.TryGetValue(KEY_COMMAND, out value))
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.HandleCommand(): No command specified");
                return;
            }

            if (value == JazzScmScciResourcesUtil.OpenPendingChangesView)
            {
                RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.HandleCommand(): Command = Open Pending Changes View");
                // The view is opened for the current sandbox of the default filesystem client, not
                // for the sandbox path given at registration.
                string sandBoxInCurrentContext = FilesystemClient.DefaultInstance.CurrentSandbox;
                MsScciPcViewer.Instance.ShowPendingChangesView(sandBoxInCurrentContext, false);
                return;
            }

            // May be a command that has not been handled yet
            RTCTrace.Msg(TraceLevel.Warning, String.Format("TrayApplicationHelper.ServerThread(): Unknown commmand received. Command = {0}", value));
        }

        /// <summary>
        /// Looks for the tray executable in the same folder as this assembly and returns false if
        /// it is missing or Process.Start throws. A true result does not wait for the tray to
        /// finish starting.
        /// </summary>
        private static bool StartTrayApplication()
        {
            string path = GetInstallBinFolder();
            path = ResilientPath.Combine(path, TRAY_APPLICATION_EXE_NAME);
            if (!ResilientPath.Exists(path))
            {
                RTCTrace.Msg(TraceLevel.Error, String.Format("TrayApplicationHelper.StartTrayApplication(): Tray application does not exist; Computed Path: {0}", path));
                return false;
            }

            try
            {
                Process.Start(path);
                return true;
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.StartTrayApplication(): Error while starting tray application");
                return false;
            }
        }

        /// <summary>
        /// Returns the folder of the executing assembly, or null when the location cannot be
        /// computed.
        /// </summary>
        private static string GetInstallBinFolder()
        {
            string path = null;
            try
            {
                string executingAssemble = Assembly.GetExecutingAssembly().Location;
                string folder = ResilientPath.GetDirectoryName(executingAssemble);

                path = folder;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "TrayApplicationHelper.GetInstallBinFolder(): Error computing path");
                RTCTrace.Exception(e);
            }

            return path;
        }

        /// <summary>
        /// Probes by creating a server on the tray's command pipe name. Success means no tray holds
        /// that name, so the probe returns false. Any exception is taken to mean the tray already
        /// owns it.
        /// </summary>
        private static bool CheckTrayApplication()
        {
            NamedPipeServerStream namedPipeServerStream = null;
            try
            {
                namedPipeServerStream = new NamedPipeServerStream(TRAY_APPLICATION_COMMAND_NAMEDPIPE_SERVER_NAME, PipeDirection.In);
                RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.CheckTrayApplication(): Tray application was not running already");
                return false;
            }
            catch (Exception)
            {
                RTCTrace.Msg(TraceLevel.Info, "TrayApplicationHelper.CheckTrayApplication(): Tray application is already running");
                return true;
            }
            finally
            {
                // The probe server is closed so the name is free again for the tray application to
                // claim.
                if (null != namedPipeServerStream)
                    namedPipeServerStream.Close();
            }
        }
    }
}
