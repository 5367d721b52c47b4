/*
 * Keeps one process-wide registry of JazzHub connections keyed by repository URI, backed by a
 * preferences file. The first DefaultInstance access builds the cache and a persistence manager.
 * That manager then replays stored entries through CreateNewJazzHubConnection, so startup and new
 * connections take the same path. Creating a connection either caches, announces and persists a
 * new one, or logs out an existing one with the same URI and overwrites its credentials.
 * connectionLock guards the cache, and persistence failures are logged rather than thrown.
 */
using System;

using com.ibm.team.foundation.service.cachemanager;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.jazzhub;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl.jazzhub
{
    public class JazzHubConnectionClient
    {
        /// <summary>
        /// Guards only the lazy creation of instance; cache access uses connectionLock instead.
        /// </summary>
        private static Object lockInstance = new Object();
        private static JazzHubConnectionClient instance;

        private JazzHubConnectionPersistenceManager persistenceManager;
        /// <summary>
        /// Maps RepositoryURI to connection; read and written only while holding connectionLock.
        /// </summary>
        private ICache<string> jazzHubConnectionCache;

        private Object connectionLock = new Object();
        private JazzHubEventsMediator mediator = JazzHubEventsMediator.DefaultInstance;
        
        private JazzHubConnectionClient()
        {
            // Order matters: the cache and persistenceManager must exist before loading, because
            // each stored entry comes back through CreateJazzHubConnection, which adds to the
            // cache and calls persistenceManager.StoreRepository.
            jazzHubConnectionCache = new SimpleCache<string>();
            persistenceManager = new JazzHubConnectionPersistenceManager(this);
            persistenceManager.LoadJazzHubConnectionsFromPreferences();
        }
        
        public static JazzHubConnectionClient DefaultInstance
        {
            get
            {
                // Check and create both run under the lock, so concurrent first callers build one
                // client and load preferences once.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new JazzHubConnectionClient();
                    }
                }
                return instance;
            }
        }
        
        public ITeamRepository CreateNewJazzHubConnection(JazzHubConnectionInfo connectionInfo)
        {
            return CreateJazzHubConnection(connectionInfo);
        }

        private ITeamRepository CreateJazzHubConnection(JazzHubConnectionInfo connectionInfo)
        {
            // Exact, case-sensitive match on RepositoryURI against the cached connections.
            ITeamRepository jazzHubConnection = GetJazzHubConnnection(connectionInfo.RepositoryURI);
            if (jazzHubConnection == null)
            {
                ITeamRepository repo = new JazzHubConnection(connectionInfo);
                // The connection is cached and announced before it is written, so a failed write
                // leaves it usable in memory but absent from the file.
                AddJazzHubConnection(repo);

                try
		        {
			        persistenceManager.StoreRepository(repo);
		        }
		        catch (Exception e)
		        {
			        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("JazzHubConnectionClient::CreateJazzHubConnection: Exception writing jazzhub connection information to preferences file: {0}", e.ToString()));
		        }
                return repo;
            }
            else
            {
                //if the connection was already created, update it to make sure it has the latest connectioninfo
                //but don't create it again
                jazzHubConnection.Logout();
                ChangeJazzHubConnectionProperties(jazzHubConnection, connectionInfo);
                return jazzHubConnection;
            }
        }

        private void ChangeJazzHubConnectionProperties(ITeamRepository existingConnection, JazzHubConnectionInfo newConnectionInfo)
        {
            // Only a LoginDisplayName change raises the event. For example, "userA" to "userB"
            // gives true, while a new password with the same name gives false.
            bool hasIdChanged = ! existingConnection.ConnectionInfo.LoginDisplayName.Equals(newConnectionInfo.LoginDisplayName);
            // RepositoryURI is not copied because it is the key the connection was found by.
            existingConnection.ConnectionInfo.AuthType = newConnectionInfo.AuthType;
            existingConnection.ConnectionInfo.LoginDisplayName = newConnectionInfo.LoginDisplayName;
            existingConnection.ConnectionInfo.Password = newConnectionInfo.Password;
            existingConnection.ConnectionInfo.SavePassword = newConnectionInfo.SavePassword;
            existingConnection.ConnectionInfo.AutoLogin = newConnectionInfo.AutoLogin;

            if (hasIdChanged)
            {
                mediator.OnJazzHubConnectionPropertiesChanged(existingConnection);
            }

            try
            {
                persistenceManager.StoreRepository(existingConnection);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
            }    
        }

        private void AddJazzHubConnection(ITeamRepository jazzHubConnection)
        {
            try
            {
                lock (connectionLock)
                {
                    jazzHubConnectionCache.StoreObject(jazzHubConnection.ConnectionInfo.RepositoryURI, jazzHubConnection, true);
                }
                // Raised after the lock is released, so handlers don't run inside connectionLock.
                // A failure in the store or a handler is logged and swallowed, and the caller
                // still gets the connection.
                mediator.OnJazzHubConnectionAdded(jazzHubConnection);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionClient::AddJazzHubConnection: failed to add repository in cache:" + e);
            }
        }

        public ITeamRepository GetJazzHubConnnection(string jazzHubConnectionUri)
        {
            // Monitor locks are re-entrant, so the nested lock in GetJazzHubConnnections does not
            // block this thread.
            lock (connectionLock)
            {
                if (string.IsNullOrEmpty(jazzHubConnectionUri))
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "JazzHubConnectionClient::GetJazzHubConnnection: got a null connection URI");
                    return null;
                }
                // Linear scan of a snapshot that returns the first URI match, or null when nothing
                // matches.
                ITeamRepository[] allJazzHubConnections = GetJazzHubConnnections();
                foreach (ITeamRepository jazzHubConnection in allJazzHubConnections)
                {
                    if (System.String.Equals(jazzHubConnection.ConnectionInfo.RepositoryURI, jazzHubConnectionUri))
                        return jazzHubConnection;
                }
                return null;
            }
        }

        public ITeamRepository[] GetJazzHubConnnections()
        {
            ITeamRepository[] allJazzHubConnections;
            lock (connectionLock)
            {
                var allObjects = jazzHubConnectionCache.GetAllObjects();
                // Copies into a new array, so callers iterate after the lock is released without
                // seeing later changes.
                allJazzHubConnections = new ITeamRepository[allObjects.Count];
                int k = 0;
                foreach (var obj in allObjects)
                {
                    allJazzHubConnections[k++] = obj as ITeamRepository; ;
                }
            }
            return allJazzHubConnections;
        }
    }
    
}
