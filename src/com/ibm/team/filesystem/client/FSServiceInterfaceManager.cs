using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.client.workitems;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.service;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Hands out the REST interfaces of the local filesystem daemons: one daemon connection per
    /// copy file area (FileSystemConstants.NO_CFA when the caller names none), started on first
    /// use, and one proxy per interface type and connection. A daemon that starts is logged in to
    /// every repository the client is logged in to, and follows later log-ins and log-outs.
    /// </summary>
    public class FSServiceInterfaceManager
    {
        /// <summary>
        /// Raised, with the connection's progress monitor, each time the daemon of a copy file
        /// area starts; the handlers run after the daemon is logged in.
        /// </summary>
        public event ProgressMonitorEventHandler<CfaEventArgs> CopyFileAreaConnected;

        private static readonly FSServiceInterfaceManager instance = new FSServiceInterfaceManager();

        private readonly Object lockConnections = new Object();
        private readonly Dictionary<String, CopyFileAreaConnection> connections = new Dictionary<String, CopyFileAreaConnection>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A daemon connection with the proxies made for it.
        /// </summary>
        private class CopyFileAreaConnection
        {
            public readonly String CopyFileArea;
            public readonly DaemonConnection Connection;
            public readonly Dictionary<System.Type, Object> ServiceInterfaces = new Dictionary<System.Type, Object>();

            public CopyFileAreaConnection(String copyFileArea, DaemonConnection connection)
            {
                this.CopyFileArea = copyFileArea;
                this.Connection = connection;
            }
        }

        private FSServiceInterfaceManager()
        {
            TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedIn += OnRepositoryLoggedIn;
            TeamRepositoryEventMediator.DefaultInstance.RepositoryLoggedOut += OnRepositoryLoggedOut;
        }

        public static FSServiceInterfaceManager DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// The filesystem client of the daemon that serves no particular copy file area.
        /// </summary>
        public IFilesystemRestClient GetFilesystemRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<IFilesystemRestClient>(FileSystemConstants.NO_CFA, monitor);
        }

        /// <summary>
        /// The filesystem client of the daemon of the given copy file area.
        /// </summary>
        public IFilesystemRestClient GetFilesystemRestClient(String copyFileArea, IProgressMonitor monitor)
        {
            return GetServiceInterface<IFilesystemRestClient>(copyFileArea, monitor);
        }

        public IFileSystemWorkItemRestClient GetFileSystemWorkItemRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<IFileSystemWorkItemRestClient>(FileSystemConstants.NO_CFA, monitor);
        }

        public IDebugRestClient GetDebugRestClient(IProgressMonitor monitor)
        {
            return GetServiceInterface<IDebugRestClient>(FileSystemConstants.NO_CFA, monitor);
        }

        public IDebugRestClient GetDebugRestClient(String copyFileArea, IProgressMonitor monitor)
        {
            return GetServiceInterface<IDebugRestClient>(copyFileArea, monitor);
        }

        /// <summary>
        /// The proxy of interface T for the daemon of the copy file area (null or empty: the one
        /// of no copy file area). The daemon is started first when it does not run.
        /// </summary>
        public T GetServiceInterface<T>(String copyFileArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.SYNCHRONIZING_DAEMON, 10);
            try
            {
                CopyFileAreaConnection cfaConnection = GetConnection(copyFileArea);
                if (!cfaConnection.Connection.IsConnected)
                {
                    cfaConnection.Connection.Start(new SubProgressMonitor(monitor, 9));
                }
                lock (cfaConnection.ServiceInterfaces)
                {
                    Object serviceInterface;
                    if (!cfaConnection.ServiceInterfaces.TryGetValue(typeof(T), out serviceInterface))
                    {
                        serviceInterface = FSDaemonRestInvocationProxy.CreateDaemonProxy<T>(cfaConnection.Connection);
                        cfaConnection.ServiceInterfaces[typeof(T)] = serviceInterface;
                    }
                    return (T) serviceInterface;
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// The channel on which the daemon of the copy file area sends its notifications; the
        /// daemon is started first when it does not run.
        /// </summary>
        public IClientNotificationChannel GetNotificationChannel(String copyFileArea, IProgressMonitor monitor)
        {
            CopyFileAreaConnection cfaConnection = GetConnection(copyFileArea);
            if (!cfaConnection.Connection.IsConnected)
            {
                cfaConnection.Connection.Start(monitor);
            }
            return cfaConnection.Connection.NotificationChannel;
        }

        /// <summary>
        /// The copy file areas whose daemon runs (the daemon of no copy file area left out).
        /// </summary>
        public List<String> GetLocalFileAreas()
        {
            List<String> result = new List<String>();
            foreach (CopyFileAreaConnection cfaConnection in GetConnections())
            {
                if (!FileSystemConstants.NO_CFA.Equals(cfaConnection.CopyFileArea) && cfaConnection.Connection.IsConnected)
                {
                    result.Add(cfaConnection.CopyFileArea);
                }
            }
            return result;
        }

        public bool IsDaemonRunning(String copyFileArea)
        {
            CopyFileAreaConnection cfaConnection;
            lock (lockConnections)
            {
                if (!connections.TryGetValue(GetKey(copyFileArea), out cfaConnection))
                {
                    return false;
                }
            }
            return cfaConnection.Connection.IsConnected;
        }

        /// <summary>
        /// Stops the daemon of the copy file area and forgets its connection and proxies. A copy
        /// file area without a connection is left alone.
        /// </summary>
        public void Disconnect(String copyFileArea, IProgressMonitor monitor)
        {
            String label = ClientEnvironment.ModeOfOperation == ModeOfOperation.Basic ? FilesystemClientResources.FSServiceInterfaceManager_operation_unregister_workarea : FilesystemClientResources.FSServiceInterfaceManager_operation_unregister_sandbox;
            monitor = ProgressMonitorUtil.BeginWork(monitor, label, 1);
            try
            {
                CopyFileAreaConnection cfaConnection;
                lock (lockConnections)
                {
                    String key = GetKey(copyFileArea);
                    if (!connections.TryGetValue(key, out cfaConnection))
                    {
                        return;
                    }
                    connections.Remove(key);
                }
                cfaConnection.Connection.Connected -= OnDaemonConnected;
                cfaConnection.Connection.Stop(new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                monitor.Done();
            }
        }

        private static String GetKey(String copyFileArea)
        {
            if (String.IsNullOrEmpty(copyFileArea) || FileSystemConstants.NO_CFA.Equals(copyFileArea))
            {
                return FileSystemConstants.NO_CFA;
            }
            // Same form as the daemon controller uses, so that one sandbox has one connection
            // however its path is spelled.
            return ResilientPath.GetResilientPath(copyFileArea).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }

        private CopyFileAreaConnection GetConnection(String copyFileArea)
        {
            lock (lockConnections)
            {
                String key = GetKey(copyFileArea);
                CopyFileAreaConnection cfaConnection;
                if (!connections.TryGetValue(key, out cfaConnection))
                {
                    String cfa = FileSystemConstants.NO_CFA.Equals(key) ? FileSystemConstants.NO_CFA : copyFileArea;
                    DaemonConnection connection = new DaemonConnection(cfa);
                    cfaConnection = new CopyFileAreaConnection(cfa, connection);
                    connection.Connected += OnDaemonConnected;
                    connections.Add(key, cfaConnection);
                }
                return cfaConnection;
            }
        }

        private List<CopyFileAreaConnection> GetConnections()
        {
            lock (lockConnections)
            {
                return new List<CopyFileAreaConnection>(connections.Values);
            }
        }

        /// <summary>
        /// A daemon has started: it is logged in to the repositories the client is logged in to,
        /// then the CopyFileAreaConnected handlers run. Failures are traced and do not undo the
        /// start.
        /// </summary>
        private void OnDaemonConnected(Object sender, EventArgs e, IProgressMonitor monitor)
        {
            DaemonConnection connection = (DaemonConnection) sender;
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CopyFileArea_operation_logging_in_with_daemon, 2);
            try
            {
                IFilesystemRestClient client = FSDaemonRestInvocationProxy.CreateDaemonProxy<IFilesystemRestClient>(connection);
                foreach (ITeamRepository repository in TeamRepositoryClient.DefaultInstance.GetTeamRepositories())
                {
                    if (repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        LoginDaemon(client, repository, null);
                    }
                }
                monitor.Worked(1);

                if (CopyFileAreaConnected != null && !FileSystemConstants.NO_CFA.Equals(connection.LocalFileArea))
                {
                    MultiStatus error = new MultiStatus(FilesystemClientResources.FSServiceInterfaceManager_error_while_notifying);
                    ProgressMonitorEvents.RaiseEvent(CopyFileAreaConnected.GetInvocationList(), this, new CfaEventArgs(connection.LocalFileArea), new SubProgressMonitor(monitor, 1), error);
                    if (error.Severity != Severity.OK)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, error);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        private void OnRepositoryLoggedIn(Object sender, RepositoryOperationEventArgs e)
        {
            foreach (CopyFileAreaConnection cfaConnection in GetConnections())
            {
                if (cfaConnection.Connection.IsConnected)
                {
                    LoginDaemon(GetServiceInterface<IFilesystemRestClient>(cfaConnection.CopyFileArea, null), e.repository, e.monitor);
                }
            }
        }

        private void OnRepositoryLoggedOut(Object sender, RepositoryOperationEventArgs e)
        {
            foreach (CopyFileAreaConnection cfaConnection in GetConnections())
            {
                if (cfaConnection.Connection.IsConnected)
                {
                    try
                    {
                        ParmsLogout parms = new ParmsLogout();
                        parms.repositoryUrl = e.repository.ConnectionInfo.RepositoryURI;
                        GetServiceInterface<IFilesystemRestClient>(cfaConnection.CopyFileArea, null).postLogout(parms, null);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, FilesystemClientResources.FSServiceInterfaceManager_error_sync_login_state + " " + ex);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the daemon in to the repository with the client's connection settings. A failure
        /// is traced: the daemon then reports the repository as not logged in, and the next call
        /// re-authenticates.
        /// </summary>
        private static void LoginDaemon(IFilesystemRestClient client, ITeamRepository repository, IProgressMonitor monitor)
        {
            try
            {
                client.postLogin(CreateLoginParms(repository.ConnectionInfo), monitor);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, FilesystemClientResources.FSServiceInterfaceManager_error_sync_login_state + " " + repository.ConnectionInfo.RepositoryURI + ": " + ex);
            }
        }

        private static ParmsLogin CreateLoginParms(ConnectionInformation info)
        {
            ParmsLogin parms = new ParmsLogin();
            parms.repositoryUrl = info.RepositoryURI;
            parms.name = info.Name;
            parms.userId = info.LoginDisplayName;
            parms.connectionTimeoutInSeconds = info.ConnectionTimeout;
            switch (info.AuthType)
            {
                case ConnectionInformation.AuthenticationType.CERTIFICATE:
                    parms.certificateFile = info.CertificateLocation;
                    parms.password = info.CertificatePassword;
                    break;
                case ConnectionInformation.AuthenticationType.SMARTCARD:
                    parms.smartCard = true;
                    if (info.ConnectionSmartCardInfo != null && info.ConnectionSmartCardInfo.PublicKey != null)
                    {
                        parms.smartCardPublicKey = (sbyte[]) (Array) info.ConnectionSmartCardInfo.PublicKey;
                    }
                    break;
                case ConnectionInformation.AuthenticationType.KERBEROS:
                    parms.kerberos = true;
                    if (info.KerberosConfiguration != null)
                    {
                        parms.kerberosConfigPath = info.KerberosConfiguration.KerberosConfigFile;
                        parms.kerberosKdc = info.KerberosConfiguration.KerberosKDC;
                        parms.kerberosRealm = info.KerberosConfiguration.KerberosRealm;
                    }
                    break;
                case ConnectionInformation.AuthenticationType.WINDOWS_INTEGRATED:
                case ConnectionInformation.AuthenticationType.ECLIPSE_NTLM:
                    parms.integratedWindows = true;
                    break;
                default:
                    parms.password = info.Password;
                    break;
            }
            IWebProxy proxy = info.OptionalProxy;
            if (proxy != null)
            {
                Uri repositoryUri = new Uri(info.RepositoryURI);
                Uri proxyUri = proxy.GetProxy(repositoryUri);
                parms.proxyHost = proxyUri.Host;
                parms.proxyPort = proxyUri.Port;
                NetworkCredential credential = proxy.Credentials == null ? null : proxy.Credentials.GetCredential(proxyUri, "Basic");
                if (credential != null)
                {
                    parms.proxyUserName = credential.UserName;
                    parms.proxyPassword = credential.Password;
                }
            }
            return parms;
        }
    }
}
