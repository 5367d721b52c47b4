/*
 * Keeps one process-wide registry of repository connections, keyed by normalized repository URI,
 * and keeps it in step with a preferences store, the shared Kerberos settings and the events the
 * transport and repository mediators raise. Lookups, additions and removals pass through
 * repositoryLock, and additions and removals raise events on the repository mediator. On add, and
 * when a repository's id changes, a duplicate-id check runs: other cached connections with the
 * same id are invalidated and logged out. Transport failures and network address changes change
 * the error state of logged-in repositories, and a separate map records the logged-in contributor
 * for each repository URI.
 */
using System.Collections.Generic;
using System;
using com.ibm.team.foundation.service.cachemanager;
using com.ibm.team.repository.common;
using System.Net.NetworkInformation;
using com.ibm.team.repository.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.events;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.client;
using System.Diagnostics;
namespace com.ibm.team.repository.client.internalimpl
{
    /// <summary>
    /// Get the shared instance through DefaultInstance. Its private constructor loads saved
    /// repositories and subscribes to mediator and network events. The internal constructor, which
    /// takes a preferences file name, only sets up the cache and a persistence manager for that
    /// file.
    /// </summary>
    public class TeamRepositoryClient : ITeamRepositoryClient
    {
        /// <summary>
        /// Used by GetTeamRepository when it builds an alternate cache key with the port written
        /// out explicitly, or with it left out.
        /// </summary>
        private const int DEFAULT_HTTPS_PORT = 443;
        private const String COLON = ":";    

        /// <summary>
        /// Guards every read and write of repositoryCache. Monitor locks are re-entrant, so methods
        /// holding it can still call GetTeamRepositories, which takes it again.
        /// </summary>
        private Object repositoryLock = new Object();        
           
        /// <summary>
        /// Cache to hold all the team repository instances, key is repository id
        /// </summary>
        private ICache<String> repositoryCache = null;

        /// <summary>
        /// Map of contributor vs repository
        /// </summary>
        private Dictionary<String, Contributor> contributors = null;

        /// <summary>
        /// The repository mediator
        /// </summary>
        private TeamRepositoryEventMediator mediator = (TeamRepositoryEventMediator)TeamPlatform.GetTeamRepositoryEventMediator();

        /// <summary>
        /// The transport error event mediator
        /// </summary>
        private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

        /// <summary>
        /// Persistence mgr
        /// </summary>
        private TeamRepositoryPersistenceManager persistenceManager = null;

        /// <summary>
        /// Security preference manager
        /// </summary>
        private SecurityPreferenceManager securityPersistenceManager = null;

        /// <summary>
        /// Reads and writes the Kerberos config file, KDC and realm that make up
        /// CurrentKerberosConfiguration.
        /// </summary>
        private KerberosPreferencesManager kerberosPreferencesManager = null;

        /// <summary>
        /// One object shared by reference by every Kerberos repository. ChangeKerberosConfiguration
        /// edits its fields in place, so repositories already holding it see the new values.
        /// </summary>
        private SharedKerberosConfiguration _currentKerberosConfiguration;
        public SharedKerberosConfiguration CurrentKerberosConfiguration
        {
            get 
            {
                return _currentKerberosConfiguration;
            }
            private set
            {
                _currentKerberosConfiguration = value;
            }
        }

        /// <summary>
        /// The server status client CAT instance
        /// </summary>
        private RepositoryServerStatusClient serverStatusClient = null;

        /// <summary>
        /// The license client CAT instance
        /// </summary>
        private LicenseAdminClient licenseAdminClient = null;
        
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static TeamRepositoryClient instance = null;

        /// <summary>
        /// Contributor client instance
        /// </summary>
        private ContributorClient contributorClient = null;
        
        /// <summary>
        /// Constructor
        /// </summary>
        private TeamRepositoryClient()
        {
            // Cache keys are RepositoryURI strings and the values are ITeamRepository instances;
            // GetTeamRepositories casts them back with 'as'.
            this.repositoryCache = new SimpleCache<String>();
            this.contributors = new Dictionary<String, Contributor>();

            this.contributorClient = new ContributorClient();


            // Wire up to the relevant error events from TransportErrorEventMediator
            this.transportMediator.IOError += new EventHandler<FailedRequestEventArgs>(this.transportMediator_IOError);
            // Authentication failures mark a logged-in repository without logging it out, unlike
            // IO and proxy failures; see the handlers below.
            this.transportMediator.AuthRequiredError += new EventHandler<FailedRequestEventArgs>(this.transportMediator_AuthRequiredError);
            this.transportMediator.ProxyAuthRequiredError += new EventHandler<FailedRequestEventArgs>(this.transportMediator_ProxyAuthRequiredError);

            // Wire up to the relevant events from TeamRepositoryEventMediator          
            this.mediator.RepositoryIdChanged += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryIdChanged);

            // The Kerberos configuration is built before the saved repositories are loaded, so the
            // loop after loading can hand it to them.
            this.kerberosPreferencesManager = new KerberosPreferencesManager();
            this.CurrentKerberosConfiguration = new SharedKerberosConfiguration();
            this.CurrentKerberosConfiguration.KerberosConfigFile = this.kerberosPreferencesManager.GetCurrentKerberosConfigFile();
            this.CurrentKerberosConfiguration.KerberosKDC = this.kerberosPreferencesManager.GetCurrentKerberosKDC();
            this.CurrentKerberosConfiguration.KerberosRealm = this.kerberosPreferencesManager.GetCurrentKerberosRealm();

            // The manager gets this client so that loaded repositories end up in this instance's
            // cache.
            this.persistenceManager = new TeamRepositoryPersistenceManager(this);
            this.persistenceManager.LoadRepositoriesFromPreferences();

            this.securityPersistenceManager = SecurityPreferenceManager.Instance;
           
            this.serverStatusClient = new RepositoryServerStatusClient();
            this.licenseAdminClient = new LicenseAdminClient();
            // set the current kerberos config on all the repositories created from preferences
            ITeamRepository[] allRepos = GetTeamRepositories();
            foreach (ITeamRepository repo in allRepos)
            {
                if (repo.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.KERBEROS)
                {
                    repo.ConnectionInfo.KerberosConfiguration = this.CurrentKerberosConfiguration;
                }
            }
            
            // A network address change triggers a refresh of server information for each logged-in
            // repository; see AddressChangedCallback.
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);
        }

        /// <summary>
        /// Loads only from the given preferences file. No mediator, transport or network events are
        /// subscribed, and no Kerberos, license or server-status clients are created.
        /// </summary>
        internal TeamRepositoryClient(String preferenceFileName)
        {
            this.repositoryCache = new SimpleCache<String>();         
            this.persistenceManager = new TeamRepositoryPersistenceManager(preferenceFileName, this);
            this.persistenceManager.LoadRepositoriesFromPreferences();
        }

        /// <summary>
        /// Created lazily under lockInstance, so concurrent first callers build it only once. The
        /// first access runs the full private constructor, including reading preferences.
        /// </summary>
        public static TeamRepositoryClient DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (TeamRepositoryClient.instance == null)
                    {
                        TeamRepositoryClient.instance = new TeamRepositoryClient();
                    }
                }
                return TeamRepositoryClient.instance;
            }
        }

        internal TeamRepositoryPersistenceManager PreferencePersistenceManager
        {
            get
            {
                return persistenceManager;
            }
        }

        #region ITeamRepositoryClient

        /// <summary>
        /// Returns the existing connection for the same URI, updated from connectionInfo, or a new
        /// one that is cached and saved to preferences.
        /// </summary>
        public ITeamRepository CreateNewRepositoryConnection(TeamRepositoryConnectionInfo connectionInfo)
        {
            return CreateSharedTeamRepository(connectionInfo);
        }

        /// <summary>
        /// Passes flags 4, so this overload only looks up and returns null on a miss; it never
        /// creates a repository.
        /// </summary>
        public ITeamRepository GetTeamRepository(String repositoryURI)
        {
            return GetTeamRepository(repositoryURI, 4);
        }

        /// <summary>
        /// Matches on RepositoryId, not URI, scanning a snapshot of the cache. Empty, unknown and
        /// renamed ids are refused outright, because several connections can carry those
        /// placeholder values.
        /// </summary>
        public ITeamRepository GetTeamRepositoryById(String repositoryId)
        {
            lock (repositoryLock)
            {
                if (String.IsNullOrEmpty(repositoryId) || repositoryId.Equals(TeamRepository.UNKNOWN_UUID) || repositoryId.Equals(TeamRepository.RENAMED_UUID))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository Id");
                    return null;
                }

                ITeamRepository[] allRepos = GetTeamRepositories();
                foreach (ITeamRepository repo in allRepos)
                {
                    if (String.Equals(repo.RepositoryId, repositoryId))
                    {
                        return repo;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Bit 4 of flags means "lookup only". Without it, a miss creates and caches a new
        /// repository for the normalized URI. The lookup happens under repositoryLock, but the
        /// creation happens after the lock is released.
        /// </summary>
        public ITeamRepository GetTeamRepository(String repositoryURI, int flags)
        {
            lock (repositoryLock)
            {
                if (String.IsNullOrEmpty(repositoryURI))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository URI");
                    return null;
                }
                

                // normalize in order to be consistent throughout
                if (!repositoryURI.EndsWith(ConnectionInformation.SLASH_SEPARATOR))
                {
                    // For example, an input ending in JAZZ without a trailing separator becomes
                    // the same key as the one stored with a separator, so both spellings hit one
                    // cache entry.
                    repositoryURI += ConnectionInformation.SLASH_SEPARATOR;
                }
                
                ITeamRepository repository = repositoryCache.GetObject(repositoryURI) as ITeamRepository;

                if (repository == null)
                {
                    //handle the case where user does not specify a port number, because in this case, ITC
                    //would internally add the port number as 443, so the repository URI would be as
                    //https://host:443/ccm. Since the default repository created by toolkit does not have
                    //port number, we would need to get that from the repository cache as well
                    String hostname;
                    int port;
                    // A port of -1 means none was given. The fallback key is then built with port
                    // 443. An explicit 443 tries the key without a port. Both fallback keys use
                    // the HTTPS prefix and the JAZZ path segment, whatever path the given URI had.
                    RepositoryUtils.ParseRepositoryURI(repositoryURI, out hostname, out port);
                    if (port == -1)
                    {
                        string modifiedRepoUri = RepositoryClientResources.HTTPS + hostname + TeamRepositoryClient.COLON + TeamRepositoryClient.DEFAULT_HTTPS_PORT + ConnectionInformation.SLASH_SEPARATOR + RepositoryClientResources.JAZZ + ConnectionInformation.SLASH_SEPARATOR;
                        repository = repositoryCache.GetObject(modifiedRepoUri) as ITeamRepository;
                    }
                    else if (port == TeamRepositoryClient.DEFAULT_HTTPS_PORT)
                    {
                        string modifiedRepoUri = RepositoryClientResources.HTTPS + hostname + ConnectionInformation.SLASH_SEPARATOR + RepositoryClientResources.JAZZ + ConnectionInformation.SLASH_SEPARATOR;
                        repository = repositoryCache.GetObject(modifiedRepoUri) as ITeamRepository;
                    }
                   
                }
                    

                if (repository != null)
                {
                    return repository;
                }
            }

            // check if repository does not exist, create a new shared instance for this repository
            if ((flags & 4) == 0)
            {
                return CreateSharedTeamRepository(repositoryURI);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first cached repository whose connection URI, or non-empty public URI, is a
        /// prefix of artifactUri. The comparison is an ordinal StartsWith in cache order. An empty
        /// or null artifactUri gives false with repository set to null.
        /// </summary>
        public bool DoesArtifactBelongToaManagedRepository(string artifactUri, out ITeamRepository repository)
        {
            repository = null;
            ITeamRepository[] repositories = GetTeamRepositories();
            if (!string.IsNullOrEmpty(artifactUri))
            {
                foreach (ITeamRepository storedRepo in repositories)
                {
                    if (artifactUri.StartsWith(storedRepo.ConnectionInfo.RepositoryURI))
                    {
                        repository = storedRepo;
                        return true;
                    }
                    else if (!string.IsNullOrEmpty(storedRepo.ServerInfo.PublicUri) && artifactUri.StartsWith(storedRepo.ServerInfo.PublicUri))
                    {
                        repository = storedRepo;
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Internal APIS

        public void AddTeamRepository(ITeamRepository repository)
        {
            AddTeamRepository(repository, true);
        }

        /// <summary>
        /// With updateRepository true, the duplicate-id check runs before the repository is stored,
        /// so a clash invalidates the older cached entries and marks this one
        /// DUPLICATE_REPOSITORY_ID. The cache key is the repository's current RepositoryURI. The
        /// added event is raised outside the lock. Any failure, including a null repository, is
        /// only traced, and the event is then not raised.
        /// </summary>
        public void AddTeamRepository(ITeamRepository repository, bool updateRepository)
        {
            try
            {
                lock (repositoryLock)
                {
                    if (updateRepository)
                    {
                        this.UpdateCacheWithRepositoryId(repository);
                    }

                    repositoryCache.StoreObject(repository.ConnectionInfo.RepositoryURI, repository, true);
                }

                this.mediator.OnRepositoryAdded(repository);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::AddTeamRepository: failed to add repository in cache:" + e);
            }
        }

        /// <summary>
        /// Removes the repository from the cache, then from preferences, then raises the removed
        /// event. If an earlier step throws, the later steps are skipped and the error is only
        /// traced.
        /// </summary>
        public void RemoveTeamRepository(ITeamRepository repository)
        {
            try
            {
                lock (repositoryLock)
                {
                    repositoryCache.RemoveObject(repository.ConnectionInfo.RepositoryURI);
                }

                this.persistenceManager.RemoveRepository(repository);

                this.mediator.OnRepositoryRemoved(repository);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::RemoveTeamRepository: Error removing repository " + e);
            }
        }

        /// <summary>
        /// Keyed by the repository's current RepositoryURI. Returns null when no contributor was
        /// recorded through AddContributorForRepository.
        /// </summary>
        public Contributor GetCurrentLoggedInContributor(ITeamRepository repository)
        {
            lock (contributors)
            {
                if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                {
                    return contributors[repository.ConnectionInfo.RepositoryURI];
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns a snapshot copy, so callers can iterate it while the cache changes. An empty
        /// cache gives an empty array, never null.
        /// </summary>
        public ITeamRepository[] GetTeamRepositories()
        {
            ITeamRepository[] repositories = null;
            lock (repositoryLock)
            {
                System.Collections.Generic.ICollection<object> repositoryCollection = repositoryCache.GetAllObjects();

                repositories = new ITeamRepository[repositoryCollection.Count];
                int index = 0;
                foreach (object repository in repositoryCollection)
                {
                    repositories[index++] = repository as ITeamRepository;
                }
            }

            return repositories;
        }

        /// <summary>
        /// A repository counts as connected only when it is LOGGED_IN and its ErrorState is NONE.
        /// For example, a logged-in repository marked IO_ERROR is left out.
        /// </summary>
        public ITeamRepository[] GetConnectedTeamRepositories()
        {
            ITeamRepository[] repositories = GetTeamRepositories();
            List<ITeamRepository> connectedRepos = new List<ITeamRepository>();
            lock (repositoryLock)
            {
                for (int i = 0; i < repositories.Length; i++)
                {
                    if (repositories[i].State == TeamRepositoryState.LOGGED_IN && repositories[i].ErrorState == TeamRepositoryErrorState.NONE)
                    {
                        connectedRepos.Add(repositories[i]);
                    }
                }
            }

            return connectedRepos.ToArray();
        }

        /// <summary>
        /// These four methods delegate directly to the license and server-status clients that the
        /// private constructor creates.
        /// </summary>
        public LicensesInfo2DTO GetServerLicenseInfo(ITeamRepository repository, IProgressMonitor monitor)
        {
            return this.licenseAdminClient.GetLicenseInfo(repository, monitor);
        }

        public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor)
        {
            return this.licenseAdminClient.GetAssignedUserLicenses(repository, monitor);
        }

        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            return this.serverStatusClient.GetServerInformation(repository, monitor);
        }

        /// <summary>
        /// Runs with a NullProgressMonitor, so no progress is reported to the caller.
        /// </summary>
        public void TerminateLeases(ITeamRepository repository)
        {
            this.licenseAdminClient.TerminateLeases(repository, new NullProgressMonitor());
        }

        #endregion

        #region Private APIS

        /// <summary>
        /// Used for repositories read from preferences. It passes false to AddTeamRepository, so
        /// loading does not run the duplicate-id check. A repository saved with the renamed id is
        /// still cached, but flagged REPOSITORY_RENAMED.
        /// </summary>
        internal ITeamRepository CreateSharedTeamRepositoryFromPreferences(String uuid, TeamRepositoryConnectionInfo connectionInfo)
        {
            ITeamRepository repository = new TeamRepository(uuid, connectionInfo);
            AddTeamRepository(repository, false);
            // renamed repository will not connect, will be removed from the list later
            if (string.Equals(uuid, TeamRepository.RENAMED_UUID))
            {
                repository.ErrorMessage = RepositoryClientResources.REPOSITORY_RENAMED;
                repository.ErrorState = TeamRepositoryErrorState.REPOSITORY_RENAMED;
            }
            
            return repository;
        }
        
        /// <summary>
        /// Create a new repository instance for the passed in repositoryURI and add it to the cache,
        /// if it does not already exist
        /// </summary>
        /// <param name="repositoryURI"></param>
        /// <returns></returns>
        private ITeamRepository CreateSharedTeamRepository(String repositoryURI)
        {
            // Always constructs a new instance and adds it with the duplicate-id check. Callers
            // have already established that no cached entry matches.
            ITeamRepository repository = new TeamRepository(repositoryURI);
            AddTeamRepository(repository);
            return repository;
        }

        private ITeamRepository CreateSharedTeamRepository(TeamRepositoryConnectionInfo connectionInfo)
        {
            // Uses the one-argument lookup, which never creates, so a miss here really does mean
            // no cached repository exists.
            ITeamRepository repositoryExists = GetTeamRepository(connectionInfo.RepositoryURI);
            if (repositoryExists == null)
            {
                ITeamRepository repository = new TeamRepository(connectionInfo);
                AddTeamRepository(repository);

                // store repository in pref store
                try
                {
                    persistenceManager.StoreRepository(repository);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("TeamRepositoryClient::CreateSharedTeamRepository: Exception writing repository information to preferences file: {0}", e.ToString()));
                }

                return repository;
            }
            else
            {
                // For RTCSETUP-55, if the shared repository exists we need to logout of the current server
                // else it will not validate new oauth tokens and keep using the old ones!
                repositoryExists.Logout();
                // The existing instance is kept, so references other code holds stay valid. Only
                // its connection properties are replaced, and they are saved to preferences.
                ChangeTeamRepositoryProperties(repositoryExists, connectionInfo);
                return repositoryExists;
            }
        }

        /// <summary>
        /// Called to forget the contributor for a repository's URI; missing keys are ignored.
        /// </summary>
        internal void RemoveContributorForRepository(ITeamRepository repository)
        {
            lock (contributors)
            {
                if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI))
                {
                    contributors.Remove(repository.ConnectionInfo.RepositoryURI);
                }
            }
        }

        /// <summary>
        /// Replaces any contributor already recorded for the URI, so each URI holds at most one
        /// contributor.
        /// </summary>
        internal void AddContributorForRepository(Contributor contributor, ITeamRepository repository)
        {
            // For RTCSETUP-34
            String url = repository.ConnectionInfo.RepositoryURI;

            lock (contributors)
            {
                if (contributors.ContainsKey(url))
                {
                    contributors.Remove(url);
                }

                contributors.Add(url, contributor);
            }
        }

        /// <summary>
        /// Change the kerberos configuration information stored with repository client
        /// </summary>
        /// <param name="configuration"></param>
        public void ChangeKerberosConfiguration(SharedKerberosConfiguration configuration)
        {
            try
            {
                this.CurrentKerberosConfiguration.KerberosConfigFile = configuration.KerberosConfigFile;
                this.CurrentKerberosConfiguration.KerberosKDC = configuration.KerberosKDC;
                this.CurrentKerberosConfiguration.KerberosRealm = configuration.KerberosRealm;

                // store in preferences
                kerberosPreferencesManager.StoreCurrentKerberosConfigFile(this.CurrentKerberosConfiguration.KerberosConfigFile);
                kerberosPreferencesManager.StoreCurrentKerberosKDC(this.CurrentKerberosConfiguration.KerberosKDC);
                kerberosPreferencesManager.StoreCurrentKerberosRealm(this.CurrentKerberosConfiguration.KerberosRealm);

                // set the current kerberos config on all the repositories created from preferences
                ITeamRepository[] allRepos = GetTeamRepositories();
                foreach (ITeamRepository repo in allRepos)
                {
                    if (repo.ConnectionInfo.AuthType == ConnectionInformation.AuthenticationType.KERBEROS)
                    {
                        repo.ConnectionInfo.KerberosConfiguration = this.CurrentKerberosConfiguration;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Change detection compares old and new values only when the auth type is unchanged. For
        /// example, FORM to FORM with a different LoginDisplayName sets userNameChanged, while a
        /// password-only change sets no flag. Afterward, the connection fields are always
        /// overwritten and the repository is always saved. The properties-changed event is raised
        /// only when a flag is set.
        /// </summary>
        public void ChangeTeamRepositoryProperties(ITeamRepository repository, ConnectionInformation newConnectionInfo)
        {
            // Once the auth type differs, the per-type checks are skipped, because the change
            // already requires the event.
            bool authTypeChanged = !repository.ConnectionInfo.AuthType.Equals(newConnectionInfo.AuthType);
            bool userNameChanged = false;
            bool certificateLocationChanged = false;
            bool smartCardStatusChanged = false;

            if (!authTypeChanged)
            {
                // check if user name/cert and password have changed
                switch (newConnectionInfo.AuthType)
                {
                    case ConnectionInformation.AuthenticationType.FORM:
                        if (!repository.ConnectionInfo.LoginDisplayName.Equals(newConnectionInfo.LoginDisplayName))
                        {
                            userNameChanged = true;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.CERTIFICATE:
                        if (!repository.ConnectionInfo.CertificateLocation.Equals(newConnectionInfo.CertificateLocation))
                        {
                            certificateLocationChanged = true;
                        }
                        break;
                    case ConnectionInformation.AuthenticationType.SMART_CARD:
                        // A smart card counts as changed if its info differs from the new info, or
                        // if info is now provided where none was before.
                        if (repository.ConnectionInfo.IsSmartCardInfoProvided())
                        {
                            if (!repository.ConnectionInfo.ConnectionSmartCardInfo.Equals(newConnectionInfo.ConnectionSmartCardInfo))
                            {
                                smartCardStatusChanged = true;
                            }
                        }
                        else if (newConnectionInfo.IsSmartCardInfoProvided())
                        {
                            // new info is provided while the current one was not
                            smartCardStatusChanged = true;
                        }
                        break;
                    // Kerberos falls through to default, because it has no credential data to
                    // compare.
                    case ConnectionInformation.AuthenticationType.KERBEROS:
                        // no password related data
                    default:
                        break;
                }
            }

            bool serverAliasChanged = false;
            // check if server's alias name has changed and hence the repo URI
            if (!string.IsNullOrEmpty(repository.ConnectionInfo.Name))
            {
                if (!repository.ConnectionInfo.Name.Equals(newConnectionInfo.Name))
                {
                    serverAliasChanged = true;
                }
            }
            else if (!string.IsNullOrEmpty(newConnectionInfo.Name))
            {
                // new alias is provided while the current one did not have it
                serverAliasChanged = true;
            }
            // RepositoryURI and the Kerberos configuration are not copied, so the cache key and
            // the shared Kerberos object stay as they were.
            repository.ConnectionInfo.AuthType = newConnectionInfo.AuthType;
            repository.ConnectionInfo.LoginDisplayName = newConnectionInfo.LoginDisplayName;
            repository.ConnectionInfo.Password = newConnectionInfo.Password;
            repository.ConnectionInfo.CertificateLocation = newConnectionInfo.CertificateLocation;
            repository.ConnectionInfo.CertificatePassword = newConnectionInfo.CertificatePassword;
            repository.ConnectionInfo.ConnectionSmartCardInfo = newConnectionInfo.ConnectionSmartCardInfo;
            repository.ConnectionInfo.SavePassword = newConnectionInfo.SavePassword;
            repository.ConnectionInfo.AutoLogin = newConnectionInfo.AutoLogin;
            repository.ConnectionInfo.Name = newConnectionInfo.Name;
            repository.ConnectionInfo.ConnectionTimeout = newConnectionInfo.ConnectionTimeout;

            if (authTypeChanged || userNameChanged || certificateLocationChanged || smartCardStatusChanged || serverAliasChanged)
            {
                mediator.OnRepositoryConnectionPropertiesChanged(repository);
            }

            // save it in the preferences
            try
            {
                persistenceManager.StoreRepository(repository);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Saves the repository's current state. A write failure is traced and not rethrown.
        /// </summary>
        public void StoreTeamRepositoryPreferences(ITeamRepository repository)
        {
            try
            {
                persistenceManager.StoreRepository(repository);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, String.Format("Exception writing repository information to preferences file: {0}", e.ToString()));
            }
        }
        #endregion

        // synchronize creation of instance
        private static Object lockInstance = new Object();

        /// <summary>
        /// Repository mediator call when repository id changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mediator_RepositoryIdChanged(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null)
            {
                // update repsoitory id in cache
                UpdateCacheWithRepositoryId(e.repository);

                if (!string.IsNullOrEmpty(e.repository.RepositoryId)
                    && !string.Equals(e.repository.RepositoryId, TeamRepository.UNKNOWN_UUID)
                    && !string.Equals(e.repository.RepositoryId, TeamRepository.RENAMED_UUID))
                {
                    // update preferences
                    persistenceManager.StoreRepository(e.repository);
                }
            }
        }

        /// <summary>
        /// For each other cached repository with the same real id, the older one is invalidated,
        /// logged out and saved. The repository passed in is marked DUPLICATE_REPOSITORY_ID.
        /// Repositories flagged as renamed, and the one RepositoryComparer considers equal to the
        /// argument, are skipped. For example, if A at uri1 has id X and B at uri2 gains id X, A is
        /// invalidated and B is marked.
        /// </summary>
        private void UpdateCacheWithRepositoryId(ITeamRepository repository)
        {
            ITeamRepository[] allRepositories = GetTeamRepositories();
            if (!string.IsNullOrEmpty(repository.RepositoryId)
                    && !repository.RepositoryId.Equals(TeamRepository.UNKNOWN_UUID)
                    && !repository.RepositoryId.Equals(TeamRepository.RENAMED_UUID))
            {
                foreach (ITeamRepository repo in allRepositories)
                {
                    if (repo.RepositoryId.Equals(repository.RepositoryId) && repo.ErrorState != TeamRepositoryErrorState.REPOSITORY_RENAMED
                        && !new RepositoryComparer().Equals(repo, repository))
                    {
                        // invalidate this repository 
                        repo.InvalidateRepository();
                        // logout of the invalidated one
                        repo.Logout();
                        // store it preferences
                        persistenceManager.StoreRepository(repo); 
                        // set error state of new repo to DUPLICATE_REPOSITORY_ID
                        repository.ErrorState = TeamRepositoryErrorState.DUPLICATE_REPOSITORY_ID;
                    }
                }
            }
        }

         /// <summary>
         /// Acts only on repositories that are still LOGGED_IN. It records IO_ERROR and the inner
         /// exception's message, then logs out. Any exception inside the handler is traced rather
         /// than thrown back into the mediator.
         /// </summary>
         private void transportMediator_IOError(object sender, FailedRequestEventArgs e)
         {
             if (e.repository != null)
             {
                 try
                 {
                     // set the repository status to disconnect if not already
                     if (e.repository.State == TeamRepositoryState.LOGGED_IN)
                     {
                         e.repository.ErrorState = TeamRepositoryErrorState.IO_ERROR;
                         if(e.innerException != null)
                         {
                             e.repository.ErrorMessage = e.innerException.Message;
                         }
                         e.repository.Logout();
                     }

                 }
                 catch (Exception exc)
                 {
                     RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_Error: exception handling IO errors " + exc);
                 }
             }
         }

         /// <summary>
         /// Same pattern as the IO handler, with PROXY_AUTH_FAILURE as the recorded state.
         /// </summary>
         private void transportMediator_ProxyAuthRequiredError(object sender, FailedRequestEventArgs e)
         {
             if (e.repository != null)
             {
                 try
                 {
                     // set the repository status to disconnect if not already
                     if (e.repository.State == TeamRepositoryState.LOGGED_IN)
                     {
                         e.repository.ErrorState = TeamRepositoryErrorState.PROXY_AUTH_FAILURE;
                         if (e.innerException != null)
                         {
                             e.repository.ErrorMessage = e.innerException.Message;
                         }
                         e.repository.Logout();
                     }

                 }
                 catch (Exception exc)
                 {
                     RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_Error: exception handling proxy authentication " + exc);
                 }
             }
         }

         /// <summary>
         /// Unlike the other two transport handlers, this one leaves the repository logged in. It
         /// sets AUTH_REQUIRED and clears the message when there is no inner exception, so a stale
         /// message from an earlier error is not shown.
         /// </summary>
         private void transportMediator_AuthRequiredError(object sender, FailedRequestEventArgs e)
         {
             if (e.repository != null)
             {
                 try
                 {
                     // set the repository status to disconnect if not already
                     if (e.repository.State == TeamRepositoryState.LOGGED_IN)
                     {
                         e.repository.ErrorState = TeamRepositoryErrorState.AUTH_REQUIRED;
                         if (e.innerException != null)
                         {
                             e.repository.ErrorMessage = e.innerException.Message;
                         }
                         else
                         {
                             e.repository.ErrorMessage = string.Empty;
                         }
                     }
                 }
                 catch (Exception exc)
                 {
                     RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_AuthRequiredError: exception handling AuthRequired errors " + exc);
                 }
             }
         }

        /// <summary>
        /// Each repository has its own try block, so a failure fetching server information for one
        /// does not stop the refresh of the rest. Only logged-in repositories are queried.
        /// </summary>
        private void AddressChangedCallback(object sender, EventArgs e)
        {
            // refresh all repository system info
            ITeamRepository[] allRepos = GetTeamRepositories();
            foreach (ITeamRepository repo in allRepos)
            {
                try
                {
                    if (repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        com.ibm.team.repository.common.ServerInformation status = serverStatusClient.GetServerInformation(repo);
                        repo.ServerInfo = status;
                        bool dbAvailable = status.IsDatabaseAvailable;
                        // An unavailable database is reported as AUTH_REQUIRED, so the repository
                        // stays logged in but is marked as needing attention.
                        if (!dbAvailable)
                        {
                            // the repo cannot access the database
                            repo.ErrorState = TeamRepositoryErrorState.AUTH_REQUIRED;
                        }
                    }
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::AddressChangCallback: exception handling address change " + exc);
                }
            }
        }

        /// <summary>
        /// True when some cached repository is flagged REPOSITORY_RENAMED and is not LOGGED_OUT.
        /// </summary>
        internal bool AreThereRenamedRepositories()
        {
            ITeamRepository[] repositories = GetTeamRepositories();
            if (repositories != null && repositories.Length > 0)
            {
                foreach (ITeamRepository repo in repositories)
                {
                    if (repo.ErrorState == TeamRepositoryErrorState.REPOSITORY_RENAMED
                        && repo.State != TeamRepositoryState.LOGGED_OUT)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Scans the recorded contributors by ItemId rather than by URI, returning the first match
        /// or null. It reads contributors without taking its lock, unlike the other contributor
        /// methods.
        /// </summary>
        public Contributor GetContributor(String contributorId)
        {
            foreach (Contributor c in contributors.Values)
            {
                if (c.ItemId.Equals(contributorId))
                {
                    return c;
                }
            }
            return null;
        }
    }
}
